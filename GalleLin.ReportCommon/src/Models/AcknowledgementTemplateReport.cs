using System;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// AcknowledgementTemplateReport
    /// </summary>
    public class AcknowledgementTemplateReport
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Priority
        /// </summary>
        public byte Priority { get; set; }

        /// <summary>
        /// Acknowledgements
        /// </summary>
        public byte Acknowledgements { get; set; }

        /// <summary>
        /// PrimaryTime
        /// </summary>
        public DateTime PrimaryTime { get; set; }

        /// <summary>
        /// SecondaryTime
        /// </summary>
        public DateTime SecondaryTime { get; set; }

        /// <summary>
        /// ActiveAlarmClear
        /// </summary>
        public bool ActiveAlarmClear { get; set; }

        /// <summary>
        /// AutoAlarmClear
        /// </summary>
        public bool AutoAlarmClear { get; set; }

        /// <summary>
        /// CommentRequired
        /// </summary>
        public bool CommentRequired { get; set; }

        /// <summary>
        /// ActionMessage
        /// </summary>
        public string ActionMessage { get; set; }
    }
}
