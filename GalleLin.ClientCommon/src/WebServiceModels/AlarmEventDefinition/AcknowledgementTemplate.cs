/*
 * Holds the fields of an alarm acknowledgement template. Every property writes its backing field
 * through Set, the change-notifying setter of the base models, so each field can be bound and
 * tracked like the other alarm definitions.
 */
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


    private GalleLin.Common.HardwareType hardwareTypeID;
    public GalleLin.Common.HardwareType HardwareTypeID
    {
        get { return hardwareTypeID; }
        set { Set(ref hardwareTypeID, value); }
    }

    /// <summary>
    /// IsNew and IsSaved go through Set like the data fields, so toggling either one during an open
    /// edit counts as a change too.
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

    private string setStateName;
    public string SetStateName
    {
        get { return setStateName; }
        set { Set(ref setStateName, value); }
    }

    /// <summary>
    /// Set compares with Equals, so assigning the same object again raises no notice unless that
    /// type's Equals says otherwise.
    /// </summary>
    private object source;
    public object Source
    {
        get { return source; }
        set { Set(ref source, value); }
    }
}
