/*
 * Singleton that opens and closes a callback endpoint for each controller through one shared
 * DsrCallbackWrapper. It passes the controller ID, the configured binding address and host name,
 * and the communicator's ProcessEvent and ProcessNotify handlers, so incoming callbacks reach
 * AssaAbloyCommunicator.Instance.
 */
using System.ServiceModel;
using GalleLin.AssaAbloyWrapper;
using GalleLin.Common;
using GalleLin.DataProvider.Models;
using GalleLin.Logging;

namespace GalleLin.Communicators.AssaAbloyCommunicator;

internal class CallBackHost
{
    private DsrCallbackWrapper? _dsrCallbackWrapper = new DsrCallbackWrapper();

    protected CallBackHost()
    {
    }

    public static CallBackHost Instance { get; } = new CallBackHost();

    public void Open(Dsr dsr)
    {
        _dsrCallbackWrapper!.Open(
            dsr.ID,
            Settings.CallbackBindingAddress,
            Settings.CallbackHostName,
            AssaAbloyCommunicator.Instance.ProcessEvent,
            AssaAbloyCommunicator.Instance.ProcessNotify);
    }

    public void Close(Dsr dsr)
    {
        _dsrCallbackWrapper?.Close(dsr.ID);
    }
}
