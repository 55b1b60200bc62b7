using System.Collections.ObjectModel;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

namespace GalleLin.Ultra.ViewModels.ExternalSystems;

/// <summary>
/// The whole cardholder-floor list of the 2N intercom screen, saved as one record.
/// </summary>
public class Intercom2NCardholderFloorViewModel : GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass
{
    public ObservableCollection<Intercom2NCardholderFloor> CardholderFloors { get; } = new();

    /// <summary>
    /// Opens the edit once the list is filled: adding or removing an entry afterwards marks the
    /// record changed.
    /// </summary>
    public void InitManually()
    {
        BeginEdit();
        CardholderFloors.CollectionChanged += (s, e) => HasChanges = true;
    }
}
