/*
 * Holds an alarm acknowledgement or comment message. Every setter goes through BaseClass.Set: an
 * equal value is ignored, a new one raises PropertyChanged, and after BeginEdit it also sets
 * HasChanges.
 */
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


    private string description;
    public string Description
    {
        get { return description; }
        set { Set(ref description, value); }
    }

    private GalleLin.Common.HardwareType hardwareTypeID;
    public GalleLin.Common.HardwareType HardwareTypeID
    {
        get { return hardwareTypeID; }
        set { Set(ref hardwareTypeID, value); }
    }

    /// <summary>
    /// Only HasChanges itself is exempt from marking the object changed, so setting IsNew or
    /// IsSaved during an edit also sets HasChanges.
    /// </summary>
    private bool isNew;
    public bool IsNew
    {
        get { return isNew; }
        set { Set(ref isNew, value); }
    }

    private bool isSaved;
    public bool IsSaved
    {
        get { return isSaved; }
        set { Set(ref isSaved, value); }
    }

    /// <summary>
    /// Setting Message from "A" to "B" after BeginEdit raises PropertyChanged for Message and sets
    /// HasChanges to true; setting "B" again returns false and raises nothing.
    /// </summary>
    private string messageField;
    public string Message
    {
        get { return messageField; }
        set { Set(ref messageField, value); }
    }

    private System.Guid objectGuid;
    public System.Guid ObjectGuid
    {
        get { return objectGuid; }
        set { Set(ref objectGuid, value); }
    }

    private GalleLin.Common.ObjectType objectTypeID;
    public GalleLin.Common.ObjectType ObjectTypeID
    {
        get { return objectTypeID; }
        set { Set(ref objectTypeID, value); }
    }

    private int originatorID;
    public int OriginatorID
    {
        get { return originatorID; }
        set { Set(ref originatorID, value); }
    }

    private object source;
    public object Source
    {
        get { return source; }
        set { Set(ref source, value); }
    }
}
