using GalleLin.Common.AssaAbloy;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Access level row as AccessLevels_GetList returns it and AccessLevels_Add/Update take it.
    /// </summary>
    public class AccessLevel
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TenantID { get; set; }
        public AccessLevelType AssaAbloyAccessLevelTypeID { get; set; }
        public int CardholdersCount { get; set; }
    }
}
