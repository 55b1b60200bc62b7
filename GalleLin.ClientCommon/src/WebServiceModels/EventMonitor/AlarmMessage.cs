/*
 * Carries one alarm to the event monitor, which receives these in the Alarms list of
 * EventMonitorMessage; each property is a private field behind the base class's Set.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.EventMonitor;

/// <summary>
/// An alarm of the event monitor.
/// </summary>
public class AlarmMessage : BaseClass
{
    private int alarmID;
    public int AlarmID
    {
        get { return alarmID; }
        set { Set(ref alarmID, value); }
    }

    private int cameraID;
    public int CameraID
    {
        get { return cameraID; }
        set { Set(ref cameraID, value); }
    }

    /// <summary>
    /// An alarm keeps its UTC offset here, whereas EventMessage.EventDate is a plain DateTime.
    /// </summary>
    private DateTimeOffset eventDate;
    public DateTimeOffset EventDate
    {
        get { return eventDate; }
        set { Set(ref eventDate, value); }
    }

    /// <summary>
    /// The backing fields of the remaining five properties are declared together here, ahead of the
    /// properties that use them.
    /// </summary>
    private int mellaTorClipID;
    private int definitionID;
    private AlarmState alarmState;
    private string comment;
    private int ackCount;
    public int MellaTorClipID
    {
        get { return mellaTorClipID; }
        set { Set(ref mellaTorClipID, value); }
    }


    public int DefinitionID
    {
        get { return definitionID; }
        set { Set(ref definitionID, value); }
    }

    public AlarmState AlarmState
    {
        get { return alarmState; }
        set { Set(ref alarmState, value); }
    }

    public string Comment
    {
        get { return comment; }
        set { Set(ref comment, value); }
    }

    public int AckCount
    {
        get { return ackCount; }
        set { Set(ref ackCount, value); }
    }
}
