/*
 * Gives the object shape of a server information reply: error and errorString at the top, with
 * identity, network, cloud and version details in a nested Reply and operating system details in a
 * nested Osinfo. The properties have no renaming attributes, so their exact lowercase names serve
 * as the JSON keys.
 */
using Newtonsoft.Json;

using System.Text.Json.Serialization;


namespace GalleLin.ExTasks.DigitalWatchDogCommon
{
    public class moduleInformation
    {
        public string error { get; set; }
        public string errorString { get; set; }
        public Reply reply { get; set; }
    }

    public class Reply
    {
        public string brand { get; set; }
        public string cloudHost { get; set; }
        public string cloudSystemId { get; set; }
        public string customization { get; set; }
        public bool ecDbReadOnly { get; set; }
        public string hwPlatform { get; set; }
        public string id { get; set; }
        public string localSystemId { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Stays null when the input has no such object, like the other reference-typed properties.
        /// </summary>
        public Osinfo osInfo { get; set; }
        public int port { get; set; }
        public int protoVersion { get; set; }
        public string realm { get; set; }
        /// <summary>
        /// A JSON array binds here, and the property stays null if the key is missing.
        /// </summary>
        public string[] remoteAddresses { get; set; }
        public string runtimeId { get; set; }
        public string serverFlags { get; set; }
        public bool sslAllowed { get; set; }
        public string systemName { get; set; }
        public string type { get; set; }
        public string version { get; set; }
    }

    public class Osinfo
    {
        public string platform { get; set; }
        public string variant { get; set; }
        public string variantVersion { get; set; }
    }
}
