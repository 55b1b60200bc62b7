/*
 * Fetches AlarmEventSettings; SessionID defaults to null, so callers may omit it, and the token is
 * optional.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition
{
    public interface IAlarmEventSettings
    {
        Task<AlarmEventSettings> Get(string SessionID = null, CancellationToken token = default);
    }
}
