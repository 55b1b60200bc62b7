/*
 * Unlike its siblings, GetMessages requires a CancellationToken, while WriteEventMessage and
 * DeleteAlarm take none; DeleteAlarm's AlarmID defaults to 0 when left out.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.EventMonitor
{
    public interface IEventMonitor
    {
        Task<EventMonitorMessage> GetMessages(GetMessagesParam param, CancellationToken token);
        Task WriteEventMessage(string message);
        Task DeleteAlarm(int AlarmID = 0);
    }
}
