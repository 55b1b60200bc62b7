/*
 * Asynchronous get and update of one MobileLockOneConfiguration object, plus a Synchronize call
 * that takes no arguments and returns no value.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne;

public interface IMobileLockOneConfiguration
{
    Task<MobileLockOneConfiguration> Get(CancellationToken token = default);
    Task Update(MobileLockOneConfiguration config, CancellationToken token = default);
    Task Synchronize(CancellationToken token = default);
}
