/*
 * A model holding the list of commands run on alarms. The parameterless constructor starts with an
 * empty list; the other takes the caller's collection as it is, so changes through either
 * reference are shared.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.ObjectModel;

namespace GalleLin.Ultra.ViewModels.AlarmEventDefinition;

/// <summary>
/// The hot commands run when alarms are raised.
/// </summary>
public class AlarmExternalCommandSettings : BaseClass
{
    /// <summary>
    /// Keeps the field initializer's empty collection.
    /// </summary>
    public AlarmExternalCommandSettings()
    {
    }

    public AlarmExternalCommandSettings(ObservableCollection<AlarmExternalCommand> alarmExternalCommands)
    {
        // Replaces the initial empty collection with the given instance itself.
        this.alarmExternalCommands = alarmExternalCommands;
    }

    private ObservableCollection<AlarmExternalCommand> alarmExternalCommands = new();
    public ObservableCollection<AlarmExternalCommand> AlarmExternalCommands
    {
        get { return alarmExternalCommands; }
        // Set is used so a replaced collection goes through BaseClass's change handling.
        set { Set(ref alarmExternalCommands, value); }
    }

}
