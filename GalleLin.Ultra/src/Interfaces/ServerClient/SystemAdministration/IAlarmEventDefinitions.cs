/*
 * Asynchronous contract to list, add, update and delete alarm event definitions, and to list
 * AlarmEventType items. Add returns an int, while Update returns nothing.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;


namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{
    using AlarmEventDefinition = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.AlarmEventDefinition;

    public interface IAlarmEventDefinitions
    {
        Task<IEnumerable<AlarmEventDefinition>> GetList(CancellationToken token = default);

        Task<IEnumerable<AlarmEventType>> GetEvents(CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

        Task<int> Add(AlarmEventDefinition definition, CancellationToken token = default);

        Task Update(AlarmEventDefinition definition, CancellationToken token = default);
    }


}
