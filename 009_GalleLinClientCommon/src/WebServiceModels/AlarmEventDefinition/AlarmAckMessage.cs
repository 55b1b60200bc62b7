using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;

/// <summary>
/// A message an operator picks when acknowledging (IsAlarm) or commenting an alarm.
/// </summary>
public class AlarmAckMessage : BaseClass
{
    private bool isAlarm;
    public bool IsAlarm
    {
        get { return isAlarm; }
        set { Set(ref isAlarm, value); }
    }

}
