/*
 * Asynchronous get and update of one LanlatoConfiguration object, plus a Synchronize call that
 * takes no arguments and returns no value.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;

public interface ILanlatoConfiguration
{
    Task<LanlatoConfiguration> Get(CancellationToken token = default);
    Task Update(LanlatoConfiguration config, CancellationToken token = default);
    Task Synchronize(CancellationToken token = default);
}
