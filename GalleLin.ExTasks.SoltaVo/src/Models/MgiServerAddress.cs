/*
 * Fixed implementation of IServerAddress: each property returns a constant base URL for one API
 * version, V2 to V6. All of them use the same host and differ only in the trailing version
 * segment.
 */
using GalleLin.ExTasks.SoltaVo.Interfaces;

namespace GalleLin.ExTasks.SoltaVo.Models;

public class MgiServerAddress : IServerAddress
{
    public string BaseUrlV2 => "https://web.mellator.cctv.mgiaccess.com/api/v2";
    public string BaseUrlV3 => "https://web.mellator.cctv.mgiaccess.com/api/v3";
    public string BaseUrlV4 => "https://web.mellator.cctv.mgiaccess.com/api/v4";
    public string BaseUrlV5 => "https://web.mellator.cctv.mgiaccess.com/api/v5";
    public string BaseUrlV6 => "https://web.mellator.cctv.mgiaccess.com/api/v6";
}
