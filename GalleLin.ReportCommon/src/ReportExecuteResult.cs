using System;

namespace GalleLin.ReportCommon
{
    [Serializable]
    public class ReportExecuteResult
    {

        /// <summary>
        /// ReportExecuteResult primary key
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Report ID
        /// </summary>
        public int ReportID { get; set; }
        
        /// <summary>
        /// Report Name
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Schedule Task ID
        /// </summary>
        public int? ScheduledTaskID { get; set; }

        /// <summary>
        /// Operator ID
        /// </summary>
        public int OperatorID { get; set; }

        /// <summary>
        /// Operator Name
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// Final path to created report
        /// </summary>
        public string ReportResult { get; set; } = string.Empty;


        /// <summary>
        /// Error message if report was not created
        /// </summary>
        public string Error { get; set; } = string.Empty;

        /// <summary>
        /// Report status
        /// </summary>
        public string Status
        {
            // Error takes priority over a finished result, so a run that recorded both shows only
            // the error text.
            get
            {
                if (!string.IsNullOrEmpty(Error))
                    return Error;

                // A finished result shows the label and RenderEnd in the general "G" format of the
                // current culture; with neither result nor error the status is empty.
                if(!string.IsNullOrEmpty(ReportResult))
                    return StatusLocalization + " " + RenderEnd.ToString("G");
                return string.Empty;
            }
        }

        /// <summary>
        /// Report sending email result
        /// </summary>
        public string EmailResult { get; set; } = string.Empty;

        /// <summary>
        /// Text shown before the finish time in the status
        /// </summary>
        public string StatusLocalization { get; set; } = "Report was finished at";

        /// <summary>
        /// RenderStart and RenderEnd both default to local creation time, so an unset RenderEnd
        /// reports the moment this object was built.
        /// </summary>
        public DateTime RenderStart { get; set; } = DateTime.Now;

        /// <summary>
        /// Date when report creation is finished
        /// </summary>
        public DateTime RenderEnd { get; set; } = DateTime.Now;


        /// <summary>
        /// Date added
        /// </summary>
        public DateTime DateAdded { get; set; }

        public override string ToString()
        {
            // Produces "[task]:[report]" with "NULL" when no schedule task is set, for example
            // "[NULL]:[12]" followed by the result and error when present.
            string log = "[" + (ScheduledTaskID.HasValue ? ScheduledTaskID.Value.ToString() : "NULL") + "]:[" + ReportID.ToString() + "]";
            if(!string.IsNullOrEmpty(ReportResult))
                log += " - " + ReportResult;
            if (!string.IsNullOrEmpty(Error))
                log += " - " + Error;

            return log;
        }
    }
}
