/*
 * Holds one alarm event definition as a flat set of values: which object and event source trigger
 * it, the input and output objects it involves, its time periods, delays and templates, and how
 * the alarm is shown to the operator. Every property has a private backing field, and its setter
 * passes that field by reference to the inherited Set helper, so a setter does nothing beyond what
 * Set does. No code here ties one property to another, so nothing checks that they agree.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// Which event of which object raises an alarm, and what the alarm then does.
/// </summary>
public class AlarmEventDefinition : BaseHardwareClass
{
    /// <summary>
    /// ObjectID, EventSourceID and EventID are plain ints that default to 0, and nothing here
    /// checks that they refer to existing records.
    /// </summary>
    private int objectID;
    public int ObjectID
    {
        get { return objectID; }
        set { Set(ref objectID, value); }
    }

    private GlobalHardwareType groupType;
    public GlobalHardwareType GroupType
    {
        get { return groupType; }
        set { Set(ref groupType, value); }
    }

    private int eventSourceID;
    public int EventSourceID
    {
        get { return eventSourceID; }
        set { Set(ref eventSourceID, value); }
    }

    private ObjectType eventSourceObjectType;
    public ObjectType EventSourceObjectType
    {
        get { return eventSourceObjectType; }
        set { Set(ref eventSourceObjectType, value); }
    }

    /// <summary>
    /// InputObject holds the object itself and InputObjectType is stored separately; the class
    /// never compares the two, so changing one leaves the other as it was.
    /// </summary>
    private BaseHardwareClass inputObject;
    public BaseHardwareClass InputObject
    {
        get { return inputObject; }
        set { Set(ref inputObject, value); }
    }

    private ObjectType inputObjectType;
    public ObjectType InputObjectType
    {
        get { return inputObjectType; }
        set { Set(ref inputObjectType, value); }
    }

    /// <summary>
    /// The output side is paired the same way: OutputObject and OutputObjectType are set
    /// independently, and OutputObjectType is declared further down with the fully qualified
    /// members.
    /// </summary>
    private BaseHardwareClass outputObject;
    public BaseHardwareClass OutputObject
    {
        get { return outputObject; }
        set { Set(ref outputObject, value); }
    }

    private int eventID;
    public int EventID
    {
        get { return eventID; }
        set { Set(ref eventID, value); }
    }

    /// <summary>
    /// AlarmDelay and InputDuration are stored exactly as given, with no unit conversion or range
    /// check, so a negative value is kept.
    /// </summary>
    private int alarmDelay;
    public int AlarmDelay
    {
        get { return alarmDelay; }
        set { Set(ref alarmDelay, value); }
    }

    /// <summary>
    /// There are three separate time period IDs, one general and one each for the input and output
    /// sides; all default to 0 and none is derived from another.
    /// </summary>
    private int timePeriodID;
    public int TimePeriodID
    {
        get { return timePeriodID; }
        set { Set(ref timePeriodID, value); }
    }

    private int outputTimePeriodID;
    public int OutputTimePeriodID
    {
        get { return outputTimePeriodID; }
        set { Set(ref outputTimePeriodID, value); }
    }

    private int inputTimePeriodID;
    public int InputTimePeriodID
    {
        get { return inputTimePeriodID; }
        set { Set(ref inputTimePeriodID, value); }
    }

    private int inputDuration;
    public int InputDuration
    {
        get { return inputDuration; }
        set { Set(ref inputDuration, value); }
    }

    private int intercomID;
    public int IntercomID
    {
        get { return intercomID; }
        set { Set(ref intercomID, value); }
    }

    private int hotCommandID;
    public int HotCommandID
    {
        get { return hotCommandID; }
        set { Set(ref hotCommandID, value); }
    }

    private bool isAlarm;
    public bool IsAlarm
    {
        get { return isAlarm; }
        set { Set(ref isAlarm, value); }
    }

    private int cameraID;
    public int CameraID
    {
        get { return cameraID; }
        set { Set(ref cameraID, value); }
    }

    /// <summary>
    /// PlaySoundID is the only int field here with a non-zero initial value: a new definition reads
    /// -1 until a sound ID is assigned, while every other int starts at 0.
    /// </summary>
    private int playSoundID = -1;
    public int PlaySoundID
    {
        get { return playSoundID; }
        set { Set(ref playSoundID, value); }
    }

    /// <summary>
    /// ShowPopUp and PopupLiveVideo are independent flags, so setting PopupLiveVideo does not turn
    /// on ShowPopUp.
    /// </summary>
    private bool showPopUp;
    public bool ShowPopUp
    {
        get { return showPopUp; }
        set { Set(ref showPopUp, value); }
    }

    private bool popupLiveVideo;
    public bool PopupLiveVideo
    {
        get { return popupLiveVideo; }
        set { Set(ref popupLiveVideo, value); }
    }

    private string sourceName;
    public string SourceName
    {
        get { return sourceName; }
        set { Set(ref sourceName, value); }
    }

    private int acknowledgementTemplateID;
    public int AcknowledgementTemplateID
    {
        get { return acknowledgementTemplateID; }
        set { Set(ref acknowledgementTemplateID, value); }
    }

    private int routingTemplateID;
    public int RoutingTemplateID
    {
        get { return routingTemplateID; }
        set { Set(ref routingTemplateID, value); }
    }


    private string cardFavoriteDevice;
    public string CardFavoriteDevice
    {
        get { return cardFavoriteDevice; }
        set { Set(ref cardFavoriteDevice, value); }
    }

    private string cardSchedule;
    public string CardSchedule
    {
        get { return cardSchedule; }
        set { Set(ref cardSchedule, value); }
    }

    /// <summary>
    /// Category is typed as object, so it accepts any value and callers must cast it when they read
    /// it.
    /// </summary>
    private object category;
    public object Category
    {
        get { return category; }
        set { Set(ref category, value); }
    }

    private GalleLin.ClientCommon.EventNamesHelper.EventType eventType;
    public GalleLin.ClientCommon.EventNamesHelper.EventType EventType
    {
        get { return eventType; }
        set { Set(ref eventType, value); }
    }

    private string firstLetter;
    public string FirstLetter
    {
        get { return firstLetter; }
        set { Set(ref firstLetter, value); }
    }

    /// <summary>
    /// HardwareTypeID and ObjectTypeID sit beside GroupType and EventSourceObjectType but use
    /// different enum types, and none of them is derived from another.
    /// </summary>
    private GalleLin.Common.HardwareType hardwareTypeID;
    public GalleLin.Common.HardwareType HardwareTypeID
    {
        get { return hardwareTypeID; }
        set { Set(ref hardwareTypeID, value); }
    }

    private int inputCommand;
    public int InputCommand
    {
        get { return inputCommand; }
        set { Set(ref inputCommand, value); }
    }

    /// <summary>
    /// IsNew and IsSaved are separate booleans that nothing in this class updates; both start
    /// false.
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

    private GalleLin.ClientCommon.WebServiceModels.Settings.AlarmEventKey key;
    public GalleLin.ClientCommon.WebServiceModels.Settings.AlarmEventKey Key
    {
        get { return key; }
        set { Set(ref key, value); }
    }

    /// <summary>
    /// ObjectGuid starts as Guid.Empty until it is assigned.
    /// </summary>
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

    private int outputCommand;
    public int OutputCommand
    {
        get { return outputCommand; }
        set { Set(ref outputCommand, value); }
    }

    private GalleLin.Common.ObjectType outputObjectType;
    public GalleLin.Common.ObjectType OutputObjectType
    {
        get { return outputObjectType; }
        set { Set(ref outputObjectType, value); }
    }
}
