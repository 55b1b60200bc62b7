/*
 * Holds a magnetic card field layout as plain auto-properties, with no change notices.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

/// <summary>
/// A field of the AssaAbloy magnetic card layout.
/// </summary>
public class AssaAbloyMagCardField : BaseHardwareClass
{

    public bool ComIsFree { get; set; }
    public bool IsBindingEnabled { get; set; }
    public bool IsRegisterEnabled { get; set; }
    /// <summary>
    /// Mc1Enabled to Mc8Enabled are eight separate flags, and nothing here ties one to another.
    /// </summary>
    public bool Mc1Enabled { get; set; }
    public bool Mc2Enabled { get; set; }
    public bool Mc3Enabled { get; set; }
    public bool Mc4Enabled { get; set; }
    public bool Mc5Enabled { get; set; }
    public bool Mc6Enabled { get; set; }
    public bool Mc7Enabled { get; set; }
    public bool Mc8Enabled { get; set; }
    public string ObjectName { get; set; }
    public int Zone { get; set; }
}
