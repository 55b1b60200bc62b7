using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.CardholdersImport.Services
{
    /// <summary>
    /// The module has no long-operation tracker (no operator waits for an auto import): the shared
    /// import task's status reports go nowhere.
    /// </summary>
    public class NullLongOperation : ILongOperation
    {
        public Task<LongOperationInfo> GetStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID) => Task.FromResult<LongOperationInfo>(null);
        public Task UpdateStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID, int Percent, string Error, string context = null) => Task.CompletedTask;
        public Task AddStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID) => Task.CompletedTask;
        public Task RemoveInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID) => Task.CompletedTask;
    }
}
