using System;

namespace GalleLin.Common
{
    /// <summary>
    /// Progress of a long operation one operator started for a company. An operation has failed
    /// once it carries an error, and succeeded once it reaches 100 percent without one.
    /// </summary>
    [Serializable]
    public class LongOperationInfo
    {
        public enum LongOperationType
        {
            HistoricalLog,
            HistoricalLogByObject,
            CardHolderImport,
            CardHolderExport,
            CardHolderDelete,
            DeleteInActiveCards,
            Import,
            SiteLicenseInfo,
            RunHistoricalLogOperation,
            RunHistoricalLogReportOperation,
            Freeware,
        }

        public LongOperationType OperationType { get; set; }
        public int CompanyID { get; set; }
        public int OperatorID { get; set; }
        public int Percent { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// What the operation leaves behind, such as the name of the file it wrote.
        /// </summary>
        public string Context { get; set; }

        public bool Failed => !string.IsNullOrEmpty(Error);
        public bool Success => Percent >= 100 && !Failed;
        public bool Completed => Success || Failed;
    }
}
