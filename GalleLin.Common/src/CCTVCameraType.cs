/*
 * Names CCTV camera makes; only MarchNetworkCCTV carries a Description text.
 */
using System.ComponentModel;

namespace GalleLin.Common
{
    public enum CCTVCameraType
    {
        Undefined = 0,
        [Description("March Networks")]
        MarchNetworkCCTV = 1,
    }
}
