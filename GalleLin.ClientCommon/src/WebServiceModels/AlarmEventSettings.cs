using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// What the alarms do on this client: which pop up, with live video, and which play a sound.
/// </summary>
public class AlarmEventSettings
{
    public List<int> ShowPopup { get; set; } = new();
    public List<int> PopupLiveVideo { get; set; } = new();
    public List<AlarmAction> PlaySound { get; set; } = new();
}

/// <summary>
/// The sound an alarm definition plays.
/// </summary>
public class AlarmAction
{
    public int DefinitionID { get; set; }
    public int SoundID { get; set; }
}
