using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common.DCD.AutoConfig;

namespace GalleLin.Ultra.ViewModels.DCD;

/// <summary>
/// A DCD site board found by the server's auto-config search, with the configuration read from it.
/// </summary>
public class DCDSiteReadConfig : BaseClass
{
    public DCDSiteReadConfig()
    {
    }

    public DCDSiteReadConfig(SiteReadConfig config)
    {
        Config = config;
        Port = config.Port;
        BoardAddress = config.BoardAddress;
        BoardMode = config.BoardMode;
        DoorA_Address = config.DoorA_Address ?? -1;
        DoorB_Address = config.DoorB_Address ?? -1;
        Name = $"{config.IPAddress}:{config.Port} [{config.MacAddress}]";
    }

    /// <summary>
    /// Everything the board reported.
    /// </summary>
    public SiteReadConfig Config { get; set; }
    public int Port { get; set; }
    public int BoardAddress { get; set; }
    public BoardModeEnum BoardMode { get; set; }
    /// <summary>
    /// -1 when the board has no door A (B).
    /// </summary>
    public int DoorA_Address { get; set; }
    public int DoorB_Address { get; set; }
}
