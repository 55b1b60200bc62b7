using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;

/// <summary>
/// An acknowledgement template of the alarm definitions: the message offered when an alarm is acknowledged.
/// </summary>
public class AcknowledgementTemplate : BaseHardwareClass
{
    private int alarmAckMessagesID;
    public int AlarmAckMessagesID
    {
        get { return alarmAckMessagesID; }
        set { Set(ref alarmAckMessagesID, value); }
    }

}
