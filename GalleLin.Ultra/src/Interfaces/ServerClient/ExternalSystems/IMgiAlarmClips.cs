/*
 * One asynchronous lookup that turns an alarm ID into an int.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface IMgiAlarmClips
{
    Task<int> Get(int AlarmID, CancellationToken token = default);
}
