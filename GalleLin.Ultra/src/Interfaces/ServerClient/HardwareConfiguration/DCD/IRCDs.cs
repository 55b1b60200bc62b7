/*
 * Asynchronous add, list, update and delete of DCDRcd records. Add yields an int and Delete takes
 * an int ID.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

public interface IRCDs
{
    Task<int> Add(DCDRcd rcd, CancellationToken token = default);
    Task<IEnumerable<DCDRcd>> GetList(CancellationToken token = default);
    Task Update(DCDRcd rcd, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
}
