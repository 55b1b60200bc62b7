using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A hardware command prepared for an object: sent from the hot command screens and schedules.
/// </summary>
public class HotCommand : BaseHardwareClass
{
    private int objectID;
    public int ObjectID
    {
        get { return objectID; }
        set { Set(ref objectID, value); }
    }

    private GlobalHardwareType globalHardwareTypeID;
    public GlobalHardwareType GlobalHardwareTypeID
    {
        get { return globalHardwareTypeID; }
        set { Set(ref globalHardwareTypeID, value); }
    }

    private int groupID;
    public int GroupID
    {
        get { return groupID; }
        set { Set(ref groupID, value); }
    }

    private HardwareCommands commandID;
    public HardwareCommands CommandID
    {
        get { return commandID; }
        set { Set(ref commandID, value); }
    }

}
