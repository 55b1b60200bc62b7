/*
 * Asynchronous add, list, update and delete of AssaAbloyMagCardField records. Add yields an int
 * and Delete takes an int ID.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;

public interface IMagCardFields
{
    Task<int> Add(AssaAbloyMagCardField MagCardField, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<AssaAbloyMagCardField>> GetList(CancellationToken token = default);
    Task Update(AssaAbloyMagCardField MagCardField, CancellationToken token = default);
}
