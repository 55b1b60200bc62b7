/*
 * Asynchronous add, delete, list and update of MobileLockOneLock records. Add yields an int.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne;

public interface IMobileLockOneLocks
{
    /// <summary>
    /// The @ prefix lets the C# keyword lock serve as a parameter name.
    /// </summary>
    Task<int> Add(MobileLockOneLock @lock, CancellationToken token = default);
    Task Delete(int id, CancellationToken token = default);
    Task<IEnumerable<MobileLockOneLock>> GetList(CancellationToken token = default);
    Task Update(MobileLockOneLock @lock, CancellationToken token = default);
}
