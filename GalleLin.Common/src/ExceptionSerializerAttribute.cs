/*
 * Attribute recording a serializer Type, which is set at construction and read-only afterward.
 */
using System;

namespace GalleLin.Common {
    public class ExceptionSerializerAttribute : Attribute {
        public Type SerializerType { get; }

        public ExceptionSerializerAttribute(Type serializerType) {
            this.SerializerType = serializerType;
        }
    }
}
