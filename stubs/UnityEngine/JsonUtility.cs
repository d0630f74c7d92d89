// Stands in for UnityEngine.JsonUtility, with Newtonsoft.Json behind it under Unity's rules: serialized
// fields only (no properties), [Serializable] nested classes, lists and arrays, no constructor needed,
// ISerializationCallbackReceiver honoured, FromJson("") gives null. Engine objects are written in asset
// files as their Resources path.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Lists in the JSON replace the ones a constructor made, as Unity does.
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        internal static void Populate(JObject json, object target)
        {
            JsonSerializer.Create(settings).Populate(json.CreateReader(), target);
        }

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serialized.Fields(objectType).ConvertAll(field => (MemberInfo)field);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => Serialized.Create(objectType);
                contract.DefaultCreatorNonPublic = false;
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((obj, context) => ((ISerializationCallbackReceiver)obj).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((obj, context) => ((ISerializationCallbackReceiver)obj).OnAfterDeserialize());
                }
                return contract;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract contract = base.CreateContract(objectType);
                // Here every engine-object type, the top-level value included, goes through this
                // converter, so ToJson of a MonoBehaviour or ScriptableObject gives "null", where
                // Unity writes its serialized fields; a field that holds an engine object is also
                // written as null, where Unity writes its instanceID.
                if (typeof(Object).IsAssignableFrom(objectType))
                {
                    contract.Converter = new AssetPathConverter();
                }
                return contract;
            }
        }

        private sealed class AssetPathConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String)
                {
                    return Resources.Load((string)reader.Value, objectType);
                }
                reader.Skip();
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteNull();
            }
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
