/*
 * Asynchronous reading and updating of a collection of Intercom2NCardholderFloor entries. Update
 * takes the whole sequence in one call rather than one item at a time.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface IIntercom2NCardholderFloors
{
    Task<IEnumerable<Intercom2NCardholderFloor>> Get(CancellationToken token = default);
    Task Update(IEnumerable<Intercom2NCardholderFloor> settings, CancellationToken token = default);
}
