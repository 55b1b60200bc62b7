using Newtonsoft.Json;

namespace GalleLin.ExTasks.Intercom2N.Models
{
    /// <summary>
    /// Users on 2N Helios IP
    /// The request returns a complete list of the users configured on the device and the keys assigned to them.
    /// This method is available for the viewing user account.
    /// 
    /// "result": { "00000000-0d00-279f-0140-001e94700000": "eid_user1"}
    /// </summary>
    public class UsersResponse : _2NResponse
    {
        /// <summary>
        /// Keys must parse as Guid, as in the sample above. Any other key makes deserialization
        /// fail.
        /// </summary>
        [JsonProperty("result")]
        public Dictionary<Guid, string> Result { get; set; } = new();
    }
}
