/*
 * Declares the kinds of system schedule and the client an operator logged in from; each client
 * value carries a Description attribute with readable text.
 */
using System.ComponentModel;

namespace GalleLin.ServerCommon
{
    public enum SystemSchedules
    {
        HistoricalLogArchiving = 1
    }

    public enum OperatorLoggedFrom
    {
        [Description("Using desktop client")]
        DesktopClient = 0,
        [Description("Using web client")]
        WebClient,
        [Description("Using mobile client")]
        MobileClient,
        [Description("Using web API")]
        API
    }
}
