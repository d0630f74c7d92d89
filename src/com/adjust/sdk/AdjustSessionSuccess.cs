/*
 * Holds the data of a successful session report. It has the failure report's fields except the
 * retry flag, and it builds and serializes JsonResponse the same way.
 */
using System.Collections.Generic;

namespace com.adjust.sdk {
    public class AdjustSessionSuccess {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }
            
        public AdjustSessionSuccess () {}
            
        public void BuildJsonResponseFromString(string jsonResponseString) {
            var parsedData = JSON.Parse(jsonResponseString);
            // A null parse leaves JsonResponse unchanged.
            if (parsedData == null) {
                return;
            }
            // Each successful parse starts a new dictionary rather than adding to the previous
            // one.
            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(parsedData.AsObject,
                                                    this.JsonResponse);
        }

        public string GetJsonResponse() {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }
}
