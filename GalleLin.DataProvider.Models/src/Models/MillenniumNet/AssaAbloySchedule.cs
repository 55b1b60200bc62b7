/*
 * Holds one AssaAbloy schedule of a controller as plain properties: naming, priority, type and
 * sleep period, the weekdays it runs on, and four contact times that each have their own enabled
 * flag.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// AssaAbloy schedule of a controller; a null UserName is stored as the Name, a null OperatorID as
    /// the current operator.
    /// </summary>
    public class AssaAbloySchedule
    {
        public int ID { get; set; }
        public int ControllerID { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string Description { get; set; }
        public int DeviceNumber { get; set; }
        public bool Enabled { get; set; }
        public int? OperatorID { get; set; }
        public int Priority { get; set; }
        public bool EnableAssaAbloyAdvanceSM1 { get; set; }
        public bool EnableAssaAbloyAdvanceSM2 { get; set; }
        public bool EnableAssaAbloyAdvanceSM3 { get; set; }
        public bool EnableAssaAbloyAdvanceSM4 { get; set; }
        /// <summary>
        /// Written with the full namespace, as the file has no using for GalleLin.Common.AssaAbloy.
        /// </summary>
        public GalleLin.Common.AssaAbloy.ScheduleType ScheduleType { get; set; }
        public int SleepPeriod { get; set; }
        /// <summary>
        /// One flag per weekday, Sunday first, each set on its own rather than as a bit set.
        /// </summary>
        public bool Sunday { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        /// <summary>
        /// Each ContactTimeN pairs with ContactTimeNEnabled below; the time is nullable and the
        /// flag is separate, so each is set on its own.
        /// </summary>
        public DateTime? ContactTime1 { get; set; }
        public DateTime? ContactTime2 { get; set; }
        public DateTime? ContactTime3 { get; set; }
        public DateTime? ContactTime4 { get; set; }
        public bool ContactTime1Enabled { get; set; }
        public bool ContactTime2Enabled { get; set; }
        public bool ContactTime3Enabled { get; set; }
        public bool ContactTime4Enabled { get; set; }
    }
}
