using System.Collections.Concurrent;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml.Serialization;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Operation behavior that caches XmlSerializer instances so they are created only once.
    /// </summary>
    public class PreGeneratedSerializerOperationBehavior : DataContractSerializerOperationBehavior
    {
        /// <summary>
        /// Static, so the cache is shared by every behavior instance and lives for the whole
        /// process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, XmlSerializer> _serializerCache = new();

        public PreGeneratedSerializerOperationBehavior(OperationDescription operation)
            : base(operation)
        {
        }

        public PreGeneratedSerializerOperationBehavior(OperationDescription operation, DataContractFormatAttribute dataContractFormatAttribute)
            : base(operation, dataContractFormatAttribute)
        {
        }

        /// <summary>
        /// Gets a cached XmlSerializer for the type, root name and namespace, creating it on first use.
        /// </summary>
        public XmlSerializer GetXmlSerializer(Type type, string name, string ns)
        {
            // Type, root name and namespace together form the key, so the same type under another
            // root or namespace gets its own serializer.
            var key = $"{type.FullName}|{name}|{ns}";
            
            // Under contention the factory may run more than once, but only one serializer is
            // stored and returned for each key.
            return _serializerCache.GetOrAdd(key, k =>
            {
                // With no root name and no namespace the type's default root is used.
                if (string.IsNullOrEmpty(ns) && string.IsNullOrEmpty(name))
                {
                    return new XmlSerializer(type);
                }
                
                var root = new XmlRootAttribute(name) { Namespace = ns };
                return new XmlSerializer(type, root);
            });
        }

        /// <summary>
        /// Clears the serializer cache.
        /// </summary>
        public static void ClearCache()
        {
            _serializerCache.Clear();
        }

        /// <summary>
        /// Gets the number of cached serializers.
        /// </summary>
        public static int CacheCount => _serializerCache.Count;
    }
}
