/*
 * Reads and saves alarm external commands as a sequence: GetList returns them, and Save takes a
 * collection, with no per-item add or delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition
{
    public interface IAlarmExternalCommands
    {
        Task<IEnumerable<AlarmExternalCommand>> GetList(CancellationToken token = default);
        Task Save(IEnumerable<AlarmExternalCommand> commands, CancellationToken token = default);
    }
}
