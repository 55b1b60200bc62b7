/*
 * Two site modes numbered from 1, so the zero default matches neither mode.
 */
namespace GalleLin.Common
{
    public enum MarchNetworkSiteMode
    {
        Server = 1,
        Recorder
    }
}
