/*
 * Tracks the progress of long-running operations, keyed by operation type, company and operator.
 * Entries are added, updated with a percent, error text and optional context, read back, and
 * removed.
 */
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ILongOperation
    {
        Task<Common.LongOperationInfo> GetStatusInfo(Common.LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID);
        Task UpdateStatusInfo(Common.LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID, int Percent, string Error, string context = null);
        Task AddStatusInfo(Common.LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID);
        Task RemoveInfo(Common.LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID);
    }
}
