/*
 * Keeps an in-memory list of progress records for long-running operations, one record per
 * combination of company, operator and operation type, guarded by a ReaderWriterLock.
 * AddStatusInfo registers a record or resets an existing one, and UpdateStatusInfo sets percent,
 * error and context, creating the record if needed. GetStatusInfo reads a record and RemoveInfo
 * drops it. Every method does its work synchronously and returns an already completed task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler
{
    public class LongOperationHolder : ILongOperation
    {
        /// <summary>
        /// Lookups scan this list linearly by company, operation type and operator. Both methods
        /// that add records look for a match first, so each key has at most one entry.
        /// </summary>
        private List<LongOperationInfo> activeTasks;
        private ReaderWriterLock locker;

        public LongOperationHolder()
        {
            this.activeTasks = new List<LongOperationInfo>();
            this.locker = new ReaderWriterLock();
        }

        /// <summary>
        /// Creates the record when it is absent, so an update works even without a prior
        /// AddStatusInfo. Context defaults to null and overwrites any earlier context.
        /// </summary>
        public Task UpdateStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID, int Percent, string Error, string context = null)
        {
            locker.AcquireWriterLock(Timeout.Infinite);
            var info = this.activeTasks.FirstOrDefault(x => x.CompanyID == CompanyID && x.OperationType == OperationType && x.OperatorID == OperatorID);
            if (info == null)
            {
                info = new LongOperationInfo()
                {
                    CompanyID = CompanyID,
                    OperatorID = OperatorID,
                    OperationType = OperationType
                };
                this.activeTasks.Add(info);
            }
            info.Error = Error;
            info.Percent = Percent;
            info.Context = context;


            locker.ReleaseWriterLock();
            return Task.CompletedTask;
        }

        public Task<LongOperationInfo> GetStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID)
        {
            // Site license status is looked up under operator 0 whichever operator asks, so every
            // operator of a company sees the same record. It is found only if it was stored with
            // OperatorID 0.
            if (OperationType == LongOperationInfo.LongOperationType.SiteLicenseInfo)
            {
                OperatorID = 0;
            }
            locker.AcquireReaderLock(Timeout.Infinite);
            var info = this.activeTasks.FirstOrDefault(x => x.CompanyID == CompanyID && x.OperationType == OperationType && x.OperatorID == OperatorID);
            locker.ReleaseReaderLock();
            // Returns null in a completed task when no record matches. Otherwise it returns the
            // shared list instance itself, not a copy.
            return Task.FromResult(info);
        }

        public Task AddStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID)
        {
            locker.AcquireWriterLock(Timeout.Infinite);
            var info = this.activeTasks.FirstOrDefault(x => x.CompanyID == CompanyID && x.OperationType == OperationType && x.OperatorID == OperatorID);
            if (info == null)
            {
                this.activeTasks.Add(
                    new LongOperationInfo()
                    {
                        CompanyID = CompanyID,
                        OperatorID = OperatorID,
                        OperationType = OperationType,
                        Error = string.Empty
                    }
                );
            }
            else
            {
                // ReaderWriterLock lets the thread that holds the writer lock acquire it again, so
                // this nested call does not block. It resets percent to 0, error to empty and
                // context to null.
                this.UpdateStatusInfo(OperationType, CompanyID, OperatorID, 0, string.Empty);
            }

            locker.ReleaseWriterLock();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removing a key that has no record does nothing.
        /// </summary>
        public Task RemoveInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID)
        {
            locker.AcquireWriterLock(Timeout.Infinite);
            var info = this.activeTasks.FirstOrDefault(x => x.CompanyID == CompanyID && x.OperationType == OperationType && x.OperatorID == OperatorID);
            if (info != null)
            {
                this.activeTasks.Remove(info);
            }
            locker.ReleaseWriterLock();
            return Task.CompletedTask;
        }
    }
}
