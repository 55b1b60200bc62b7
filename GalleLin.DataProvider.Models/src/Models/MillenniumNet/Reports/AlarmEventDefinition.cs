using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Row of the alarm/event definitions report: the linked objects, templates and periods come as
    /// names. AlarmTriggerDelay and InputDurationTime are in seconds.
    /// </summary>
    public class AlarmEventDefinition
    {
        public string Name { get; set; }
        public bool IsAlarm { get; set; }
        public int? AlarmTriggerDelay { get; set; }
        public string AcknowledgementTemplate { get; set; }
        public string TimePeriod { get; set; }
        public string OutputName { get; set; }
        public HardwareCommands OutputCommandID { get; set; }
        public string OutputTimePeriod { get; set; }
        public ObjectType InputObjectTypeID { get; set; }
        public string InputName { get; set; }
        public HardwareCommands InputCommandID { get; set; }
        public string InputTimePeriod { get; set; }
        public int InputDurationTime { get; set; }
        public string RoutingTemplate { get; set; }
        public int Camera { get; set; }
        public int Intercom { get; set; }
        public string HotCommand { get; set; }
        public bool PlaySound { get; set; }
    }
}
