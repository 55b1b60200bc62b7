/*
 * Holds the FENRIVEX-tagged doors. Replacing Doors goes through Set and notifies, while adding or
 * removing doors raises only the collection's own events.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// The doors with FENRIVEX tags.
/// </summary>
public class FENRIVEXDoors : BaseHardwareClass
{
    private ObservableCollection<FENRIVEXDoor> doors = new();
    public ObservableCollection<FENRIVEXDoor> Doors
    {
        get { return doors; }
        set { Set(ref doors, value); }
    }

}
