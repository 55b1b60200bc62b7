/*
 * Cancellable asynchronous client for alarm acknowledgement messages, shaped like
 * IAcknowledgementTemplates. Get lists the messages, Add returns an AlarmAckMessage, Update
 * returns nothing, and CheckForDelete returns a string for the ID that Delete takes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition
{
    public interface IAlarmAckMessages
    {
        Task<IEnumerable<AlarmAckMessage>> Get(CancellationToken token = default);
        Task<AlarmAckMessage> Add(AlarmAckMessage message, CancellationToken token = default);
        Task Update(AlarmAckMessage message, CancellationToken token = default);
        Task<string> CheckForDelete(int ID, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
    }
}
