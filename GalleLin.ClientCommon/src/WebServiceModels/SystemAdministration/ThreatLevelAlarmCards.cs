using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The cards that raise an alarm at a threat level.
/// </summary>
public class ThreatLevelAlarmCards : BaseClass
{
    private List<int> alarmCards = new();
    public List<int> AlarmCards
    {
        get { return alarmCards; }
        set { Set(ref alarmCards, value); }
    }

}
