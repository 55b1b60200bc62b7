/*
 * Holds an exception's type and its serialized bytes. The JsonConstructor attribute lets Json.NET
 * fill these get-only properties through the constructor.
 */
using Newtonsoft.Json;
using System;

namespace GalleLin.Common {
    public class CapturedExceptionMeta {
        [JsonConstructor]
        public CapturedExceptionMeta(Type exceptionType, byte[] serialized) {
            this.ExceptionType = exceptionType;
            this.Serialized = serialized;
        }

        [JsonProperty("ExceptionType")]
        public Type ExceptionType { get; }

        [JsonProperty("Serialized")]
        public byte[] Serialized { get; }
    }
}
