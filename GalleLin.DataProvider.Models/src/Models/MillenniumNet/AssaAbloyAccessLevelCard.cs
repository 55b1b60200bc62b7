namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Card entry of an access level as it is downloaded to an AssaAbloy controller.
    /// </summary>
    public class AssaAbloyAccessLevelCard
    {
        public int AccessLevelID { get; set; }
        /// <summary>
        /// Raw value of GalleLin.Common.AssaAbloy.AccessLevelType.
        /// </summary>
        public byte Type { get; set; }
        public int TimePeriodID { get; set; }
        public int CardID { get; set; }
    }
}
