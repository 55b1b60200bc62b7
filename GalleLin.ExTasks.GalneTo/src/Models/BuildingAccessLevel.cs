/*
 * Plain mutable record of one access level's ID, tenant, building and name, as stored in
 * IBuildingSettings's string-keyed map.
 */
using System.Text.Json;
namespace GalleLin.ExTasks.GalneTo.Models
{
    public class BuildingAccessLevel
    {
        public int AccessLevelID { get; set; }
        public int TenantID { get; set; }
        /// <summary>
        /// Text fields start empty, so they are non-null until set to null.
        /// </summary>
        public string Building { get; set; } = string.Empty;
        public string AccessLevelName { get; set; } = string.Empty;

    }
}
