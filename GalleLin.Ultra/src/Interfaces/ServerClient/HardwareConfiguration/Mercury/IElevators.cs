/*
 * Asynchronous add, delete, list and update of MercuryElevator records. Add and Update both return
 * a MercuryElevator, while Delete returns nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Mercury;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;

public interface IElevators
{
    Task<MercuryElevator> Add(MercuryElevator Elevator, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<MercuryElevator>> GetList(CancellationToken token = default);
    Task<MercuryElevator> Update(MercuryElevator Elevator, CancellationToken token = default);
}
