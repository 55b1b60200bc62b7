/*
 * Declares per-controller operations on Salto card maps in blocking and Async forms. They list map
 * entries, update an entry by external user ID, and fetch a separate list of int IDs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface ISaltoCardMaps
{
    /// <summary>
    /// FullControllerDownload is a nullable bool, so it carries three states.
    /// </summary>
    IList<SaltoCardMap> SaltoCardMap_GetList(int ControllerID, bool? FullControllerDownload = null);
    Task<IList<SaltoCardMap>> SaltoCardMap_GetListAsync(int ControllerID, bool? FullControllerDownload = null, CancellationToken ct = default);

    /// <summary>
    /// Both ControllerID and ExtUserID are required.
    /// </summary>
    void SaltoCardMap_Update(int ControllerID, int ExtUserID);
    Task SaltoCardMap_UpdateAsync(int ControllerID, int ExtUserID, CancellationToken ct = default);

    /// <summary>
    /// Returns plain int values for a required controller.
    /// </summary>
    IList<int> SaltoCardMap_GetDeleteList(int ControllerID);
    Task<IList<int>> SaltoCardMap_GetDeleteListAsync(int ControllerID, CancellationToken ct = default);
}
