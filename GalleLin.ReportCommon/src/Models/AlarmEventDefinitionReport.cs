using System;

using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// AlarmEventDefinitionReport
    /// </summary>
    public class AlarmEventDefinitionReport
    {
        public string MessageEvent { get; set; }
        public HardwareType HardwareType { get; set; }
        public DateTime SiteTime { get; set; }
        public DateTime StationTime { get; set; }
        public string ObjectIdName { get; set; }
        public string HardwareIdName { get; set; }
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// IsAlarm
        /// </summary>
        public bool IsAlarm { get; set; }

        /// <summary>
        /// AlarmTriggerDelay
        /// </summary>
        public int? AlarmTriggerDelay { get; set; }

        /// <summary>
        /// AlarmTriggerDelayTimeSpan
        /// </summary>
        public TimeSpan AlarmTriggerDelayTimeSpan { get => AlarmTriggerDelay == null ? TimeSpan.Zero : TimeSpan.FromSeconds((int)AlarmTriggerDelay); set { } }

        /// <summary>
        /// AcknoledgementTemplate
        /// </summary>
        public string AcknowledgementTemplate { get; set; }

        /// <summary>
        /// TimePeriod
        /// </summary>
        public string TimePeriod { get; set; }

        /// <summary>
        /// OutputName
        /// </summary>
        public string OutputName { get; set; }

        /// <summary>
        /// OutputCommandID
        /// </summary>
        public HardwareCommands OutputCommandID { get; set; }

        /// <summary>
        /// OutputCommand
        /// </summary>
        public string OutputCommand { get => AttributeHelper.GetDescriptionAttribute(OutputCommandID); set { } }

        /// <summary>
        /// OutputTimePeriod
        /// </summary>
        public string OutputTimePeriod { get; set; }

        /// <summary>
        /// InputObjectTypeID
        /// </summary>
        public ObjectType InputObjectTypeID { get; set; }

        /// <summary>
        /// IsInputGroup
        /// </summary>
        public bool IsInputGroup { get => InputObjectTypeID == ObjectType.InputGroup; set { } }

        /// <summary>
        /// InputName
        /// </summary>
        public string InputName { get; set; }

        /// <summary>
        /// InputCommand
        /// </summary>
        public string InputCommand { get => AttributeHelper.GetDescriptionAttribute(InputCommandID); set { } }

        /// <summary>
        /// InputCommandID
        /// </summary>
        public HardwareCommands InputCommandID { get; set; }

        /// <summary>
        /// InputTimePeriod
        /// </summary>
        public string InputTimePeriod { get; set; }

        /// <summary>
        /// InputDurationTime
        /// </summary>
        public int InputDurationTime { get; set; }

        /// <summary>
        /// InputDurationTimeTimeSpan
        /// </summary>
        public TimeSpan InputDurationTimeTimeSpan { get => TimeSpan.FromSeconds(InputDurationTime); }

        /// <summary>
        /// RoutingTemplate
        /// </summary>
        public string RoutingTemplate { get; set; }

        /// <summary>
        /// Camera
        /// </summary>
        public int Camera { get; set; }

        /// <summary>
        /// Intercom
        /// </summary>
        public int Intercom { get; set; }

        /// <summary>
        /// HotCommand
        /// </summary>
        public string HotCommand { get; set; }

        /// <summary>
        /// PlaySound
        /// </summary>
        public bool PlaySound { get; set; }
    }
}
