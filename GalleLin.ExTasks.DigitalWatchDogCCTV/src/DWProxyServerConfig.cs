/*
 * Proxy settings type for this module; it adds nothing to ProxyServerConfig.
 */
using GalleLin.ServerCommon.Models;

namespace GalleLin.ExTasks.DigitalWatchDogCCTV
{
    public class DWProxyServerConfig: ProxyServerConfig
    {
    }
}
