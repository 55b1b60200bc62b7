using System.Collections.Generic;
using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Scope of one report run: database, company, operator and tenants
    /// </summary>
    public class ReportConfiguration
    {
        /// <summary>
        /// DatabaseName
        /// </summary>
        public string DatabaseName { get; set; }
        /// <summary>
        /// LogDatabaseName
        /// </summary>
        public string LogDatabaseName { get; set; }
        /// <summary>
        /// CompanyID
        /// </summary>
        public int CompanyID { get; set; }
        /// <summary>
        /// OperatorID
        /// </summary>
        public int OperatorID { get; set; }
        /// <summary>
        /// Tenants of the operator
        /// </summary>
        public List<int> Tenants { get; set; } = new List<int>();
        /// <summary>
        /// HistoricalLogsPath
        /// </summary>
        public string HistoricalLogsPath { get; set; }
        /// <summary>
        /// Audit value of the report run
        /// </summary>
        public EventStateValue.AuditState.ValueIDs ExecutionType { get; set; }
    }
}
