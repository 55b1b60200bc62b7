/*
 * Carries one event to the event monitor, which receives these in the Events list of
 * EventMonitorMessage: when it happened, its category and ID, the instance and origin it came
 * from, card data and the hardware objects above it. Every property is a private field behind the
 * base class's Set.
 */
using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.EventMonitor;

/// <summary>
/// An event of the event monitor.
/// </summary>
public class EventMessage : BaseClass
{
    private DateTime eventDate;
    public DateTime EventDate
    {
        get { return eventDate; }
        set { Set(ref eventDate, value); }
    }

    /// <summary>
    /// EventCategoryID and EventID have the same types as EventColor's category and event type ID,
    /// and as the key and arrays of ImageVerificationSettings.Events.
    /// </summary>
    private EventStateIDs eventCategoryID;
    public EventStateIDs EventCategoryID
    {
        get { return eventCategoryID; }
        set { Set(ref eventCategoryID, value); }
    }

    private short eventID;
    public short EventID
    {
        get { return eventID; }
        set { Set(ref eventID, value); }
    }

    private int instanceID;
    public int InstanceID
    {
        get { return instanceID; }
        set { Set(ref instanceID, value); }
    }

    private string instanceName;
    public string InstanceName
    {
        get { return instanceName; }
        set { Set(ref instanceName, value); }
    }

    private int originID;
    public int OriginID
    {
        get { return originID; }
        set { Set(ref originID, value); }
    }

    private ObjectType originType;
    public ObjectType OriginType
    {
        get { return originType; }
        set { Set(ref originType, value); }
    }

    private long encodedCardNumber;
    public long EncodedCardNumber
    {
        get { return encodedCardNumber; }
        set { Set(ref encodedCardNumber, value); }
    }

    private int facilityCode;
    public int FacilityCode
    {
        get { return facilityCode; }
        set { Set(ref facilityCode, value); }
    }

    private string additionalInfo;
    public string AdditionalInfo
    {
        get { return additionalInfo; }
        set { Set(ref additionalInfo, value); }
    }

    /// <summary>
    /// Starts as an empty list, not null, so a message with no parents can be walked without a
    /// check.
    /// </summary>
    private List<BaseHardwareClass> parentObjects = new();
    public List<BaseHardwareClass> ParentObjects
    {
        get { return parentObjects; }
        set { Set(ref parentObjects, value); }
    }

}
