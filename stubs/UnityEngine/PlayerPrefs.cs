// Stands in for UnityEngine.PlayerPrefs: values in memory, read from <persistentDataPath>/playerprefs.json
// on first use and written back by Save (and when the application quits).
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static JObject values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static JObject Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JToken value = Values[key];
            return value != null && value.Type == JTokenType.Integer ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JToken value = Values[key];
            return value != null && value.Type == JTokenType.String ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, Values.ToString());
        }

        internal static void Reset()
        {
            values = null;
        }
    }
}
