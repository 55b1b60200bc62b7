/*
 * Asynchronous add, list, update, delete and single get by int ID of DCDElevator records.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

public interface IElevators
{
    /// <summary>
    /// Add and Update both return a DCDElevator, unlike Delete, which returns no value.
    /// </summary>
    Task<DCDElevator> Add(DCDElevator elevator, CancellationToken token = default);
    Task<IEnumerable<DCDElevator>> GetList(CancellationToken token = default);
    Task<DCDElevator> Update(DCDElevator elevator, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<DCDElevator> Get(int ID, CancellationToken token = default);
}
