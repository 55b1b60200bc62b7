/*
 * Fills a DevExpress bar item collection for one event message; IsHistoricalLog defaults to false,
 * and a bool is returned.
 */
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;

using DevExpress.Xpf.Bars;

namespace GalleLin.Ultra.Interfaces
{
    public interface IEventMonitorContentMenuBuilder
    {
        bool Build(CommonBarItemCollection menuItems, EventMessage message, bool IsHistoricalLog = false);
    }
}
