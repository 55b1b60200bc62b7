/*
 * Holds the data for one camera; DBId is ignored by both Newtonsoft.Json and System.Text.Json, so
 * neither serializer writes or reads it.
 */
using Newtonsoft.Json;

using System.Text.Json.Serialization;

namespace GalleLin.ExTasks.DigitalWatchDogCommon
{
    public class Camera
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IPAddress { get; set; }  // IP Based devices
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public int DBId { get; set; }
        public long TimeZoneOffset { get; set; }
    }
}
