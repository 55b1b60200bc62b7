/*
 * Builds historical log output for a company and operator between two times.
 * GetHistoricalLogInternal takes two readers as delegates, one querying the log database and one
 * parsing an XmlReader, each filtered by a set of integers. This lets the caller decide where rows
 * come from. rpt_OperatorHistoryByDate covers a given list of operators.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using GalleLin.Common.HistoricalLog;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumLog;
using static GalleLin.Common.LongOperationInfo;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IGetHistoricalLogBackground
    {
        Task GetHistoricalLogInternal(int CompanyID, int OperatorID, DateTime StartTime, DateTime EndTime, string FileName,
            Func<IMillenniumLog, IEnumerable<int>, Task<IList<GalleLin.DataProvider.Models.MillenniumLog.HistoricalLog>>> GetFromDb,
            Func<XmlReader, IEnumerable<int>, IEnumerable<GalleLin.Common.HistoricalLog.HistoricalLogRow>> GetFromFile,
            string WebBasePath, LongOperationType OperationType);

        Task rpt_OperatorHistoryByDate(int CompanyID, int OperatorID, DateTime StartTime, DateTime EndTime, IEnumerable<int> Operators, string webBasePath);
    }
}
