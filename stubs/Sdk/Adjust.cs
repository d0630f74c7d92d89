// Stand-in for the Adjust SDK (com.adjust.sdk): events are printed as one line each through
// Headless.Log ("[adjust] <token> {partner parameters}"), and the SDK's JSON helpers work on Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.adjust.sdk
{
    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            string line = "[adjust] " + adjustEvent.eventToken + " {"
                + string.Join(", ", adjustEvent.partnerParameters.Select(parameter => parameter.Key + "=" + parameter.Value)) + "}";
            if (adjustEvent.currency != null)
            {
                line += " revenue " + adjustEvent.revenue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + adjustEvent.currency;
            }
            Headless.Log(line);
        }
    }

    public class AdjustEvent
    {
        internal readonly string eventToken;
        internal readonly List<KeyValuePair<string, string>> partnerParameters = new List<KeyValuePair<string, string>>();
        internal double revenue;
        internal string currency;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void addPartnerParameter(string key, string value)
        {
            partnerParameters.Add(new KeyValuePair<string, string>(key, value));
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public static class AdjustUtils
    {
        /// <summary>Copies the object's members into `output`: objects as dictionaries, other values as their text.</summary>
        public static void WriteJsonResponseDictionary(JSONClass jsonObject, Dictionary<string, object> output)
        {
            foreach (KeyValuePair<string, JToken> member in (JObject)jsonObject.token)
            {
                if (member.Value is JObject)
                {
                    var child = new Dictionary<string, object>();
                    WriteJsonResponseDictionary(new JSONClass(member.Value), child);
                    output.Add(member.Key, child);
                }
                else
                {
                    output.Add(member.Key, member.Value.ToString());
                }
            }
        }

        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
        {
            return JsonConvert.SerializeObject(dictionary);
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JToken.Parse(aJSON));
        }
    }

    public class JSONNode
    {
        internal readonly JToken token;

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        /// <summary>The node as an object; null when it is another kind of value.</summary>
        public JSONClass AsObject
        {
            get { return token is JObject ? new JSONClass(token) : null; }
        }
    }

    public class JSONClass : JSONNode
    {
        internal JSONClass(JToken token) : base(token)
        {
        }
    }
}
