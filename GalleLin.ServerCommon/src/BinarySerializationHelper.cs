using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace GalleLin.ServerCommon
{
    /// <summary>
    /// Turns a value of any type into bytes and back, for the gRPC messages' additional parameters and
    /// the persisted queues. .NET has no BinaryFormatter any more, so the bytes are UTF-8 JSON holding
    /// the value with its type name; values typed object inside it (dictionary entries, array items,
    /// properties) keep their types the same way, so an int comes back an int and a byte[] a byte[].
    /// Only for the services' own data: type names are read from the bytes.
    /// </summary>
    public static class BinarySerializationHelper
    {
        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new TypedObjectContractResolver(),
            // Members declared as a base type keep the type of the value they hold.
            TypeNameHandling = TypeNameHandling.Auto
        });

        public static byte[] ObjectToByteArray(object? obj)
        {
            using var text = new StringWriter();
            using (var writer = new JsonTextWriter(text))
            {
                TypedObjectConverter.Instance.WriteJson(writer, obj, serializer);
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        public static object? ByteArrayToObject(byte[] arrBytes)
        {
            using var reader = new JsonTextReader(new StringReader(Encoding.UTF8.GetString(arrBytes)));
            reader.Read();
            return TypedObjectConverter.Instance.ReadJson(reader, typeof(object), null, serializer);
        }

        /// <summary>
        /// Writes {"Type": assembly-qualified name, "Value": value}, or null.
        /// </summary>
        private class TypedObjectConverter : JsonConverter
        {
            public static readonly TypedObjectConverter Instance = new TypedObjectConverter();

            public override bool CanConvert(Type objectType) => true;

            public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
            {
                if (value == null)
                {
                    writer.WriteNull();
                    return;
                }
                writer.WriteStartObject();
                writer.WritePropertyName("Type");
                writer.WriteValue(value.GetType().AssemblyQualifiedName);
                writer.WritePropertyName("Value");
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }

            public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
            {
                var token = JToken.ReadFrom(reader);
                if (token.Type == JTokenType.Null)
                {
                    return null;
                }
                var type = Type.GetType((string)token["Type"]!, throwOnError: true)!;
                return token["Value"]!.ToObject(type, serializer);
            }
        }

        private class TypedObjectContractResolver : DefaultContractResolver
        {
            protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
            {
                var contract = base.CreateDictionaryContract(objectType);
                if (contract.DictionaryValueType == typeof(object))
                {
                    contract.ItemConverter = TypedObjectConverter.Instance;
                }
                return contract;
            }

            protected override JsonArrayContract CreateArrayContract(Type objectType)
            {
                var contract = base.CreateArrayContract(objectType);
                if (contract.CollectionItemType == typeof(object))
                {
                    contract.ItemConverter = TypedObjectConverter.Instance;
                }
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (property.PropertyType == typeof(object))
                {
                    property.Converter = TypedObjectConverter.Instance;
                }
                return property;
            }
        }
    }
}
