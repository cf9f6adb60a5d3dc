// Stand-in for UnityEngine's JsonUtility (the engine is not here): Newtonsoft.Json with the engine's field rules.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        private static readonly UnityJsonContractResolver s_resolver = new UnityJsonContractResolver();

        private static JsonSerializer CreateSerializer()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = s_resolver,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                NullValueHandling = NullValueHandling.Include,
                TypeNameHandling = TypeNameHandling.None,
                // The "$type" written for [SerializeReference] fields is read back (the contract
                // resolver turns type names on for those fields only).
                MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
                FloatParseHandling = FloatParseHandling.Double,
                DateParseHandling = DateParseHandling.None,
                Culture = CultureInfo.InvariantCulture,
                MaxDepth = 128,
            };
            return JsonSerializer.Create(settings);
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj is Object unityObject && unityObject == null) return "";
            if (!UnityJsonContractResolver.CanBeRoot(obj.GetType())) return "{}";

            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            int savedDepth = UnityFieldValueProvider.Depth;
            UnityFieldValueProvider.Depth = 0;
            try
            {
                using (JsonTextWriter writer = new JsonTextWriter(sw))
                {
                    writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                    writer.Indentation = 4;
                    writer.IndentChar = ' ';
                    CreateSerializer().Serialize(writer, obj, obj.GetType());
                }
            }
            finally
            {
                UnityFieldValueProvider.Depth = savedDepth;
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            if (result == null) return default(T);
            return (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException("type");
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException(type.Name + " is an engine object: JSON can only overwrite one that exists (FromJsonOverwrite), not create it.");
            if (!UnityJsonContractResolver.CanBeRoot(type))
                throw new ArgumentException("JSON cannot be read into a " + type.FullName + ".");

            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    object result = CreateSerializer().Deserialize(reader, type);
                    if (result == null && type.IsValueType) result = Activator.CreateInstance(type);
                    if (result == null) result = UnityJsonContractResolver.CreateDefault(type);
                    return result;
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("The JSON could not be read: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
            if (objectToOverwrite is Object unityObject && unityObject == null)
                throw new ArgumentNullException("objectToOverwrite");
            if (objectToOverwrite.GetType().IsValueType)
                throw new ArgumentException("FromJsonOverwrite needs an object of a class, not a struct.");

            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    CreateSerializer().Populate(reader, objectToOverwrite);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("The JSON could not be read: " + e.Message, e);
            }
        }
    }
}
