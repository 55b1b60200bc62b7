using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Event template: which event (category and type) on which object raises an alarm, and the
    /// output, input, routing, camera, hot command and sound it triggers. Null IDs mean "not used".
    /// </summary>
    public class AlarmEventDefinition
    {
        public int ID { get; set; }
        public EventStateIDs EventCategoryID { get; set; }
        public short EventTypeID { get; set; }
        public int ObjectID { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public GlobalHardwareType GlobalObjectTypeID { get; set; }
        public GlobalHardwareType GlobalHardwareTypeID { get; set; }
        public int TenantID { get; set; }
        public int AcknowledgementTemplateID { get; set; }
        public int EventSourceID { get; set; }
        public ObjectType EventSourceObjectTypeID { get; set; }
        public bool IsAlarm { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Seconds; null means the alarm fires at once.
        /// </summary>
        public int? AlarmTriggerDelay { get; set; }
        public int? TimePeriodID { get; set; }
        public int? OutputID { get; set; }
        public ObjectType OutputObjectTypeID { get; set; }
        public HardwareCommands OutputCommandID { get; set; }
        public int? OutputTimePeriodID { get; set; }
        public int? InputID { get; set; }
        public ObjectType InputObjectTypeID { get; set; }
        public HardwareCommands InputCommandID { get; set; }
        public int? InputTimePeriodID { get; set; }
        public int? InputDurationTime { get; set; }
        public int? RoutingTemplateID { get; set; }
        public int? CameraID { get; set; }
        public int? IntercomID { get; set; }
        public int HotCommandID { get; set; }
        public int? PlaySoundID { get; set; }
        public bool ShowPopUp { get; set; }
        public bool IsDisplayedInEventsList { get; set; }
    }
}
