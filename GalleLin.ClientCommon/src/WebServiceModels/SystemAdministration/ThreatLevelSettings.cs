using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The commands run at a threat level.
/// </summary>
public class ThreatLevelSettings : BaseClass
{
    private ObservableCollection<ThreatLevelCommand> commands = new();
    public ObservableCollection<ThreatLevelCommand> Commands
    {
        get { return commands; }
        set { Set(ref commands, value); }
    }

}
