namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Door entry of an access level as it is downloaded to an AssaAbloy controller.
    /// </summary>
    public class AssaAbloyAccessLevel
    {
        public int AccessLevelID { get; set; }
        /// <summary>
        /// Raw value of GalleLin.Common.AssaAbloy.AccessLevelType.
        /// </summary>
        public byte Type { get; set; }
        public int TimePeriodID { get; set; }
        public int DoorID { get; set; }
    }
}
