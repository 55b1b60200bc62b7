using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The commands run at a threat level.
/// </summary>
public class ThreatLevelSettings : BaseClass
{
    private ObservableCollection<HotCommand> commands = new();
    public ObservableCollection<HotCommand> Commands
    {
        get { return commands; }
        set { Set(ref commands, value); }
    }

}
