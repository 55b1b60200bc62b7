namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Door reached through more than one access level, with the level and its period by name.
    /// </summary>
    public class DoorsWithOverlappedAccessLevels
    {
        public string DoorName { get; set; }
        public string AccessLevelName { get; set; }
        public string TimePeriodName { get; set; }
    }
}
