/*
 * Accepts cardholder export, import and delete requests and hands each one to a background queue
 * instead of running it on the caller's thread. Each method follows the same sequence: log the
 * call, read the long-operation status for its own operation type keyed by company and operator,
 * and return false if an unfinished status exists. Otherwise it registers a new status, queues a
 * work item that calls the matching background task, and returns true. The status store in
 * ILongOperation is the only shared state. The three operation types are tracked separately, so an
 * export and an import for the same operator are not blocked by each other.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;

using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.Services.Scheduler
{
    public class CardholderImportExportHolder: ICardholderImportExport
    {
        /// <summary>
        /// Status store that is read and then written on each request; it limits each company and
        /// operator to one unfinished job per operation type.
        /// </summary>
        private readonly ILongOperation longOperation;
        private readonly ILoggerAdapter<CardholderImportExportHolder> logger;
        /// <summary>
        /// Work items queued here run after the method has returned; the queued lambdas ignore the
        /// cancellation token they are given.
        /// </summary>
        private readonly IBackgroundTaskQueue queue;
        
        /// <summary>
        /// The three background tasks do the actual work; this class only forwards the request
        /// arguments to them.
        /// </summary>
        private readonly ICardholderExportBackgroundTask backgroundExport;
        private readonly ICardholderImportBackgroundTask backgroundImport;
        private readonly ICardholdersDeleteBackgroundTask backgroundDelete;

        public CardholderImportExportHolder(ILongOperation longOperation,
            ILoggerAdapter<CardholderImportExportHolder> logger,
            IBackgroundTaskQueue queue,
            ICardholderExportBackgroundTask backgroundExport, 
            ICardholderImportBackgroundTask backgroundImport,
            ICardholdersDeleteBackgroundTask backgroundDelete
        )
        {
            this.longOperation = longOperation;
            this.logger = logger;
            this.queue = queue;
            this.backgroundExport = backgroundExport;
            this.backgroundImport = backgroundImport;
            this.backgroundDelete = backgroundDelete;
        }

        /// <summary>
        /// Returns an already completed task. True means the export was queued, not that it
        /// finished; false means an export for this company and operator is still unfinished.
        /// </summary>
        public Task<bool> CardholdersExport(int CompanyID, int OperatorID, ExportFileFormat ExportFormat, List<CardholderFieldMap> Fields,
            List<int> Cards, List<int> Tenants, bool IncudeImages, int[] IDs)
        {
            logger.LogInformation(
            $"{Helpers.GetMethodFullName(this, nameof(CardholdersExport))}({CompanyID},{OperatorID}, {ExportFormat}, {Fields.ToJson()}, {Cards.ToJson()}, {Tenants.ToJson()}, {IncudeImages}, {IDs.ToJson()}); called");
            // Blocks on the status lookup through Result; a null task or a null status both mean
            // no earlier export is on record, and the request proceeds.
            LongOperationInfo status = longOperation.GetStatusInfo(LongOperationInfo.LongOperationType.CardHolderExport,
                    CompanyID, OperatorID)?.Result;
            if (status is not null && !status.Completed)
            {
                logger.LogInformation(
                    $"{Helpers.GetMethodFullName(this, nameof(CardholdersExport))}(); not finished task found.");
                return Task.FromResult(false);
            }

            // Registered before queuing, so a second call that arrives after this line sees an
            // unfinished status and is refused.
            longOperation.AddStatusInfo(LongOperationInfo.LongOperationType.CardHolderExport, CompanyID, OperatorID);

            // The lambda captures the request arguments, including the Fields, Cards and Tenants
            // lists, so the background export reads them when it runs.
            queue.QueueBackgroundWorkItem(token =>
                backgroundExport.CardholderExportStart(CompanyID, OperatorID, ExportFormat, Fields, Cards, Tenants,
                    IncudeImages, IDs));
            return Task.FromResult(true);
        }

        /// <summary>
        /// Uses the same gate as the export but keyed on the import operation type, so an import is
        /// refused only by an unfinished import.
        /// </summary>
        public Task<bool> CardholderImport(int CompanyID, int OperatorID, ExportFileFormat ImportFormat, ImportRules ImportRules, bool HeaderIncluded, string FilePath, List<CardholderFieldMap> Fields, bool ImportNewDropDownEntries, bool DontReplaceAccessLevel)
        {
            logger.LogInformation(
            $"{Helpers.GetMethodFullName(this, nameof(CardholderImport))}({CompanyID},{ImportFormat}, {ImportRules}, {HeaderIncluded}, {FilePath}, {Fields.ToJson()}, {ImportNewDropDownEntries}, {DontReplaceAccessLevel}); called");

            LongOperationInfo status = longOperation.GetStatusInfo(LongOperationInfo.LongOperationType.CardHolderImport,
                CompanyID, OperatorID)?.Result;
            if (status is not null && !status.Completed)
            {
                logger.LogInformation(
                    $"{Helpers.GetMethodFullName(this, nameof(CardholderImport))}(); not finished task found.");
                return Task.FromResult(false);
            }

            longOperation.AddStatusInfo(LongOperationInfo.LongOperationType.CardHolderImport, CompanyID, OperatorID);

            // The trailing null, null, empty string and false are fixed values for the background
            // task's extra parameters; callers of this method cannot set them.
            queue.QueueBackgroundWorkItem(token => backgroundImport.CardholderImportStart(CompanyID, OperatorID, ImportFormat, ImportRules, HeaderIncluded,
                FilePath, Fields, ImportNewDropDownEntries, DontReplaceAccessLevel ,null, null, "", false ));
            return Task.FromResult(true);
        }

        /// <summary>
        /// Guarded by its own delete status; returns true once the work item is queued and false
        /// while an earlier delete for this company and operator is unfinished.
        /// </summary>
        public Task<bool> CardholdersDelete(int CompanyID, int OperatorID, ExportFileFormat FileFormat, bool HeaderIncluded,
            string FilePath, List<CardholderFieldMap> Fields)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(CardholdersDelete))}({CompanyID},{FileFormat}, {HeaderIncluded}, {FilePath}, {Fields.ToJson()}); called");

            LongOperationInfo status = longOperation.GetStatusInfo(LongOperationInfo.LongOperationType.CardHolderDelete,
                CompanyID, OperatorID)?.Result;
            if (status is not null && !status.Completed)
            {
                logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(CardholdersDelete))}(); not finished task found.");
                return Task.FromResult(false);
            }

            longOperation.AddStatusInfo(LongOperationInfo.LongOperationType.CardHolderDelete, CompanyID, OperatorID);

            // The two trailing nulls are fixed arguments to the background delete, and the queue's
            // token is not forwarded.
            queue.QueueBackgroundWorkItem(token =>
                backgroundDelete.CardholdersDeleteStart(CompanyID, OperatorID, FileFormat, HeaderIncluded, FilePath, Fields, null, null));

            return Task.FromResult(true);
        }
    }
}
