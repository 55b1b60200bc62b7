/*
 * Starts historical log searches as queued background jobs, allowing one unfinished job per
 * company, operator and operation type. Each public method checks and registers a long-operation
 * status, then queues a call into IGetHistoricalLogBackground. For the searches, that call
 * receives delegates that run the database search and filter the rows it returns. GetHistoricalLog
 * turns the selected filter categories into object type ids and the free text into search terms
 * with PrepareStringFilter, and FilterHelper matches rows against those terms. The by-object
 * search and the operator history report share one status type, so a pending job of either kind
 * blocks both.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.HistoricalLog;

using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.ServerCommon.Interfaces;
using ObjectType = GalleLin.Common.ObjectType;

namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// Holds no state apart from the injected services; all per-request values are captured in the
    /// queued lambdas.
    /// </summary>
    public class HistoricalLog : IHistoricalLog
    {
        private readonly ILongOperation longOperation;
        private readonly IFilesHelper filesHelper;
        private readonly ILoggerAdapter<HistoricalLog> logger;
        private readonly IBackgroundTaskQueue queue;

        /// <summary>
        /// Receives the search and row-filter delegates and the output file name, and does the work
        /// off the request thread.
        /// </summary>
        private readonly IGetHistoricalLogBackground background;

        public HistoricalLog(ILongOperation longOperation, 
            IFilesHelper filesHelper, 
            ILoggerAdapter<HistoricalLog> logger,
            IBackgroundTaskQueue queue,
            IGetHistoricalLogBackground background
            )
        {
            this.longOperation = longOperation;
            this.filesHelper = filesHelper;
            this.logger = logger;
            this.queue = queue;
            this.background = background;
        }

        /// <summary>
        /// Starts Getting Historical log for Operator in background.
        /// Only one task could be active per operator; returns false if an unfinished task is found.
        /// </summary>
        public Task<bool> GetHistoricalLog(int CompanyID, int OperatorID, DateTime StartTime, DateTime EndTime,
            ViewHistoricalLogRecordsType ViewRecordsType, string TextFilter, List<FilterCategory> SelectedCategories, string WebBasePath)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(GetHistoricalLog))}({CompanyID}, {OperatorID}, {StartTime}, {EndTime}, {ViewRecordsType}, {TextFilter}, {SelectedCategories.ToJson()}, {WebBasePath}) called");
            // The status is read synchronously; null means no earlier historical log job is on
            // record for this company and operator.
            LongOperationInfo status = longOperation.GetStatusInfo(LongOperationInfo.LongOperationType.HistoricalLog, CompanyID, OperatorID)?.Result;
            if (status is not null && !status.Completed)
                return Task.FromResult(false);

            // Registered before the work item is queued; from here on, a repeat call returns false
            // until the stored status reports Completed.
            longOperation.AddStatusInfo(LongOperationInfo.LongOperationType.HistoricalLog, CompanyID, OperatorID);
            // Output path in a temp directory from IFilesHelper, with a file name built from the
            // company and operator ids.
            string FileName = Path.Combine(filesHelper.CreateTempDirectory(), $"UltraHisLog_{CompanyID}_{OperatorID}.xml");

            List<int> CategoriesFilter = new List<int>();
            // NoFilter takes precedence: if it is selected, only its object types are used and any
            // other selected categories are ignored. Otherwise the object types of every selected
            // category are appended, which can repeat ids, and an empty selection leaves the list
            // empty.
            if (SelectedCategories.Contains(FilterCategory.NoFilter))
            {
                foreach (ObjectType objT in FilterCategoryHelper.GetObjectsByFilterCategory(FilterCategory.NoFilter))
                    CategoriesFilter.Add((int)objT);
            }
            else
            {
                foreach (FilterCategory filterCateg in SelectedCategories)
                    foreach (ObjectType objT in FilterCategoryHelper.GetObjectsByFilterCategory(filterCateg))
                        CategoriesFilter.Add((int)objT);
            }
            // A null filter becomes empty so Trim and ToLower below cannot throw; the database
            // search later receives this untrimmed text, while the row filter uses the parsed
            // terms.
            TextFilter = string.IsNullOrEmpty(TextFilter) ? string.Empty : TextFilter;
            // Terms are parsed once here and captured by the row filter. Example: ab "door 1" x
            // gives the terms door 1, ab and x.
            var strFilterA = PrepareStringFilter(TextFilter.Trim().ToLower());

            // The second delegate filters parsed rows again in memory. A row is kept when DateAdd
            // is in [StartTime, EndTime), it shares at least one tenant with the list the
            // background task supplies, and its object type is in CategoriesFilter or that list is
            // empty. Its alarm flag must also match ViewRecordsType, and when there are search
            // terms FilterHelper must match one of them.
            queue.QueueBackgroundWorkItem(
                token => background.GetHistoricalLogInternal(
                    CompanyID, OperatorID,
                    StartTime, EndTime, FileName,
                    (millenniumLog, tenants) =>
                    {
                        // Categories and tenants go to the search as comma-separated ids, and an
                        // empty category list becomes an empty string. The record type maps to a
                        // nullable flag: null for All, true for Alarms, and false for any other
                        // value such as Events.
                        return millenniumLog.HistoricalLog_SearchAsync(StartTime, EndTime, TextFilter, String.Join(",", CategoriesFilter),
                            String.Join(",", tenants), ViewRecordsType == ViewHistoricalLogRecordsType.All ? null : ViewRecordsType == ViewHistoricalLogRecordsType.Alarms
                            );
                    },
                    (reader, tenants) => HistoricalLogRowParcer.HistoricalLogRow(reader).Where(u =>
                                    (u.DateAdd >= StartTime) && (u.DateAdd < EndTime) &&
                                    (tenants.Intersect(u.Tenants)).Any() &&
                                    ((CategoriesFilter.Count == 0 || CategoriesFilter.Contains((int)u.ObjectTypeID))) &&
                                    (ViewRecordsType == ViewHistoricalLogRecordsType.All || (ViewRecordsType == ViewHistoricalLogRecordsType.Events && !u.IsAlarm) ||
                                    (ViewRecordsType == ViewHistoricalLogRecordsType.Alarms && u.IsAlarm)) &&
                                    (strFilterA.Count() == 0 ? true : FilterHelper(u, strFilterA))
                                    ),
                    WebBasePath,
                    LongOperationInfo.LongOperationType.HistoricalLog
                    )
                );
            // True only means the job was queued; the background job produces the results later.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Splits the filter into terms: each double-quoted phrase becomes one term, and the
        /// remaining text is split on spaces. Quoted phrases come first in the result, followed by
        /// the loose words.
        /// </summary>
        private string[] PrepareStringFilter(string strFilter)
        {
            strFilter = strFilter.Replace("'", "\"").Replace("%", ""); //change ' into " and % out for a time beeing (psoibly we will need % support in the future, but we should thinh twice :-) )
            List<string> searchSubstr = new List<string>();
            int indStart = -1;
            int indStop = -1;
            indStart = strFilter.IndexOf('\"');
            // When no quote exists, indStart is -1, so this search starts at index 0 and also
            // returns -1.
            indStop = strFilter.IndexOf('\"', indStart + 1);
            // Example: for ab "door 1" x, indStart is 3 and indStop is 10, so door 1 is added and
            // Remove(3, 8) leaves ab  x, which has no more quotes. A lone unmatched quote stops
            // the loop and stays in the text, so it ends up inside one of the space-split words.
            while (indStart >= 0 && indStop > 0) //there are cases when there is only one " is in the string; that's why we are checking both indStart and indStop
            {
                // Content shorter than two characters between the quotes, such as "" or "a", is
                // not added, though the quotes and that content are still removed on the next
                // line.
                if (indStart + 1 < indStop - 1)
                {
                    searchSubstr.Add(strFilter.Substring(indStart + 1, indStop - indStart - 1).Trim());
                }
                strFilter = strFilter.Remove(indStart, indStop - indStart + 1).Trim();
                indStart = strFilter.IndexOf('\"');
                indStop = strFilter.IndexOf('\"', indStart + 1);
            }
            if (indStart > 0 && indStop > 0)
                strFilter = strFilter.Remove(indStart, indStop - indStart + 1).Trim();
            // RemoveEmptyEntries drops the runs of spaces left where phrases were removed, so only
            // real words become terms.
            if (strFilter.Length > 0)
            {
                searchSubstr.AddRange(strFilter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0));
            }
            return searchSubstr.ToArray();
        }

        /// <summary>
        /// Returns true when any term occurs in any of the five row fields, so the terms are
        /// combined with OR. Text fields are lowercased to match the lowercased terms, and the card
        /// number is compared in its ToString form.
        /// </summary>
        private Boolean FilterHelper(HistoricalLogRow row, string[] filterArray)
        {
            foreach (string filterString in filterArray)
            {
                if (row.EncodedCardNumber.ToString().Contains(filterString))
                    return true;
                if (row.ObjectName.ToLower().Contains(filterString))
                    return true;
                if (row.EventName.ToLower().Contains(filterString))
                    return true;
                if (row.AdditionalInfo.ToLower().Contains(filterString))
                    return true;
                if (row.OriginName.ToLower().Contains(filterString))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Queues a search for one object's records. The database search gets no text or category
        /// filter and is narrowed by ObjectID and ObjectTypeID instead.
        /// </summary>
        public Task<bool> GetHistoricalByObjectLog(int CompanyID, int OperatorID, DateTime StartTime, DateTime EndTime, ObjectType ObjectTypeID, int ObjectID, string WebBasePath)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(GetHistoricalByObjectLog))}({CompanyID}, {OperatorID}, {StartTime}, {EndTime}, {ObjectTypeID}, {ObjectID}, {WebBasePath}) called");
            // Uses the HistoricalLogByObject status type, which rpt_OperatorHistoryByDate also
            // uses.
            LongOperationInfo status = longOperation.GetStatusInfo(LongOperationInfo.LongOperationType.HistoricalLogByObject,
                CompanyID, OperatorID)?.Result;
            if (status is not null && !status.Completed)
                return Task.FromResult(false);

            longOperation.AddStatusInfo(LongOperationInfo.LongOperationType.HistoricalLogByObject, CompanyID, OperatorID);

            // File name built from the company and operator ids, distinct from the name
            // GetHistoricalLog uses.
            string FileName = Path.Combine(filesHelper.CreateTempDirectory(), $"RALNERIXHisLogByObject_{CompanyID}_{OperatorID}.xml");

            // The row filter here drops alarms, requires a matching object id and type, and treats
            // StartTime as exclusive (DateAdd > StartTime), unlike the >= in GetHistoricalLog.
            queue.QueueBackgroundWorkItem(
                token => background.GetHistoricalLogInternal(
                    CompanyID, OperatorID,
                    StartTime, EndTime, FileName,
                    (millenniumLog, tenants) =>
                        millenniumLog.HistoricalLog_SearchAsync(StartTime, EndTime, null, null, String.Join(",", tenants), null, ObjectID, ObjectTypeID),
                    ( reader, tenants) => HistoricalLogRowParcer.HistoricalLogRow(reader)
                    .Where(u => (u.DateAdd > StartTime) && (u.DateAdd < EndTime) && (tenants.Intersect(u.Tenants)).Any() 
                               && !u.IsAlarm && u.ObjectID == ObjectID && u.ObjectTypeID == ObjectTypeID),
                    WebBasePath,
                    LongOperationInfo.LongOperationType.HistoricalLogByObject
                )
            );

            return Task.FromResult(true);
        }

        /// <summary>
        /// Queues the operator history report, passing the dates, the operator list and the base
        /// path directly to the background method without any delegates from this class.
        /// </summary>
        public Task<bool> rpt_OperatorHistoryByDate(int CompanyID, int OperatorID, DateTime StartTime, DateTime EndTime, IEnumerable<int> Operators, string webBasePath)
        {
            // string.Join enumerates Operators for the log line, and the same sequence is then
            // captured for the background call.
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(rpt_OperatorHistoryByDate))}({CompanyID}, {OperatorID}, {StartTime}, {EndTime}, {string.Join(',',Operators)}, {webBasePath}) called");
            // Shares the HistoricalLogByObject status with GetHistoricalByObjectLog, so an
            // unfinished by-object search refuses this report, and an unfinished report refuses
            // that search.
            LongOperationInfo status = longOperation.GetStatusInfo(LongOperationInfo.LongOperationType.HistoricalLogByObject, CompanyID, OperatorID)?.Result;
            if (status is not null && !status.Completed)
                return Task.FromResult(false);

            longOperation.AddStatusInfo(LongOperationInfo.LongOperationType.HistoricalLogByObject, CompanyID, OperatorID);
            queue.QueueBackgroundWorkItem(
                token => background.rpt_OperatorHistoryByDate(CompanyID, OperatorID, StartTime, EndTime, Operators, webBasePath)
            );

            return Task.FromResult(true);
        }
    }
}
