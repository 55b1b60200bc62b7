using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods to handle key exchanges between MillenniumNet and keyfree applications
/// </summary>
public interface IMobileLockOneEKeyMap
{
    /// <summary>
    /// Delete EKeyMap based on lock
    /// </summary>
    /// <param name="lockID">Lock identification</param>
    /// <param name="lockEKeyID">EKey identification, if specified remove EKeyMap <paramref name="lockID"/>,
    /// <paramref name="lockEKeyID"/> pair, otherwise remove all pair occurences containing <paramref name="lockID"/></param>
    void MobileLockOneEKeyMap_Delete(int lockID, int? lockEKeyID = null);

    /// <inheritdoc cref="MobileLockOneEKeyMap_Delete(int, int?)"/>
    /// <returns>TASK</returns>
    Task MobileLockOneEKeyMap_DeleteAsync(int lockID, int? lockEKeyID = null, CancellationToken ct = default);

    /// <summary>
    /// Return EKeyMaps for associated <paramref name="lockID"/>
    /// </summary>
    /// <param name="lockID">Lock identification</param>
    /// <returns>Matched EKeyMaps</returns>
    IList<MobileLockOneEKeyMapItem> MobileLockOneEKeyMap_GetList(int lockID);

    /// <inheritdoc cref="MobileLockOneEKeyMap_GetList(int)"/>
    /// <returns>TASK</returns>
    Task<IList<MobileLockOneEKeyMapItem>> MobileLockOneEKeyMap_GetListAsync(int lockID,
        CancellationToken ct = default);

    /// <summary>
    /// Update EKeyMap, free points only
    /// </summary>
    /// <param name="lockID">Lock identification</param>
    /// <param name="cardID">Card identification</param>
    /// <param name="lockEKeyID">EKey identification</param>
    void MobileLockOneEKeyMap_Update(int lockID, int cardID, int lockEKeyID);

    /// <inheritdoc cref="MobileLockOneEKeyMap_Update(int, int, int)"/>
    /// <returns>TASK</returns>
    Task MobileLockOneEKeyMap_UpdateAsync(int lockID, int cardID, int lockEKeyID,
        CancellationToken ct = default);
}
