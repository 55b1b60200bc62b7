/*
 * Fetches the GalleLin.Common.LongOperationInfo for a given nested LongOperationType; the token is
 * optional.
 */
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ClientCommon;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface ILongOperations
    {
        Task<GalleLin.Common.LongOperationInfo> Get(GalleLin.Common.LongOperationInfo.LongOperationType OperationType, CancellationToken token = default);
    }
}
