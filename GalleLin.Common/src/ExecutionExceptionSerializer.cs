/*
 * Round-trips an ExecutionException through a stream as JSON that holds only its message and
 * user-visibility flag, using the private BaseMessage shape.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace GalleLin.Common {
    public class ExecutionExceptionSerializer : IExceptionSerializer {
        private class BaseMessage {
            public bool IsVisibleToUser { get; set; }

            public string Message { get; set; }
        }

        public ExecutionException Deserialize(Stream stream) {
            // Rewinds first so that a stream just written by Serialize is read from its start.
            // This needs a seekable stream.
            stream.Seek(0, SeekOrigin.Begin);
            var reader = new StreamReader(stream);
            string text = reader.ReadToEnd();
            var deserialized = JsonConvert.DeserializeObject<BaseMessage>(text);

            return new ExecutionException(deserialized.Message, deserialized.IsVisibleToUser);
        }

        public void Serialize(Exception exception, Stream stream) {

            // Any exception type other than ExecutionException fails this cast with
            // InvalidCastException.
            var deserialized = (ExecutionException)exception;

            var serialized = new BaseMessage {
                IsVisibleToUser = deserialized.IsVisibleToUser,
                Message = deserialized.Message
            };

            var text = JsonConvert.SerializeObject(serialized);

            var writer = new StreamWriter(stream);

            writer.Write(text);
            // Flush pushes the buffered text into the stream. The writer is not disposed, so the
            // caller's stream stays open.
            writer.Flush();
        }
    }
}
