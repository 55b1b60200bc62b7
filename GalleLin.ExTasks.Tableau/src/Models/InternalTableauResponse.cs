/*
 * Adds a local creation time that both System.Text.Json and Newtonsoft leave out of serialized
 * output.
 */
using Newtonsoft.Json;
using GalleLin.ExTasks.Tableau.Common;

namespace GalleLin.ExTasks.Tableau.Models
{
    internal class InternalTableauResponse : TableauResponse
    {
        [System.Text.Json.Serialization.JsonIgnore]
        [JsonIgnore]
        public DateTime LastUpdate { get; set; } = DateTime.Now;
    }
}
