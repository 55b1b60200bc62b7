/*
 * Holds a reader schedule as plain auto-properties, one flag per day, with no change notices.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

/// <summary>
/// An AssaAbloy reader schedule.
/// </summary>
public class AssaAbloySchedule : BaseHardwareClass
{

    public bool ComIsFree { get; set; }
    public bool Friday { get; set; }
    /// <summary>
    /// Holiday is a separate flag alongside the seven day flags.
    /// </summary>
    public bool Holiday { get; set; }
    public bool Monday { get; set; }
    public string ObjectName { get; set; }
    public bool Saturday { get; set; }
    public bool Sunday { get; set; }
    public bool Thursday { get; set; }
    public bool Tuesday { get; set; }
    public bool Wednesday { get; set; }
}
