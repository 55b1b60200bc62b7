/*
 * Orders favorite devices for a non-generic sort, first by the hardware type their object type
 * converts to, then by name within the same hardware type.
 */
using System.Collections;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.SystemAdministration;

internal class CustomSorter : IComparer
{
    public int Compare(object x, object y)
    {
        // A null on either side compares as equal to anything.
        if (x == null || y == null)
        {
            return 0;
        }

        FavoriteDevice favoriteDeviceX = (FavoriteDevice)x;
        FavoriteDevice favoriteDeviceY = (FavoriteDevice)y;
        GlobalHardwareType globalHardwareTypeX = Converter.ObjectType2GlobalHardwareType(favoriteDeviceX.ObjectType);
        GlobalHardwareType globalHardwareTypeY = Converter.ObjectType2GlobalHardwareType(favoriteDeviceY.ObjectType);

        if (globalHardwareTypeX == globalHardwareTypeY)
        {
            // string.CompareTo orders names by the current culture.
            return favoriteDeviceX.Name.CompareTo(favoriteDeviceY.Name);
        }

        return globalHardwareTypeX.CompareTo(globalHardwareTypeY);
    }
}
