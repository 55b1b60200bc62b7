using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A command sent to a group of doors or floors when a threat level is switched on.
/// </summary>
public class ThreatLevelCommand : BaseClass
{
    private HardwareCommands commandID;
    public HardwareCommands CommandID
    {
        get { return commandID; }
        set { Set(ref commandID, value); }
    }

    private int groupID;
    public int GroupID
    {
        get { return groupID; }
        set { Set(ref groupID, value); }
    }

    /// <summary>
    /// Also takes the command and group of the edited copy (the screen edits a derived view model,
    /// which the base Update skips as another type).
    /// </summary>
    public override void Update(BaseClass source)
    {
        base.Update(source);
        if (source is ThreatLevelCommand command)
        {
            CommandID = command.CommandID;
            GroupID = command.GroupID;
        }
    }
}
