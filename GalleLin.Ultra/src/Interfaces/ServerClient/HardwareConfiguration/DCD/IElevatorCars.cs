/*
 * Asynchronous add, list, update, delete and single get by int ID of DCDElevatorCar records, each
 * with an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

public interface IElevatorCars
{
    /// <summary>
    /// Add yields an int, whereas Get returns a full DCDElevatorCar.
    /// </summary>
    Task<int> Add(DCDElevatorCar ElevatorCar, CancellationToken token = default);
    Task<IEnumerable<DCDElevatorCar>> GetList(CancellationToken token = default);
    Task Update(DCDElevatorCar ElevatorCar, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<DCDElevatorCar> Get(int ID, CancellationToken token = default);
}
