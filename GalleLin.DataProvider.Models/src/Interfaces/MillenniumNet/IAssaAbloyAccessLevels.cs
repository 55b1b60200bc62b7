/*
 * Holds read-only queries, each scoped to one controller: access levels, their cards, access
 * levels to download and cards to download. ControllerID is required in every method. Each
 * blocking query has a Task version that takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyAccessLevels
  {
    /// <summary>
    /// ControllerID is a plain int with no default, so these reads have no unfiltered form.
    /// </summary>
    IList<AssaAbloyAccessLevel> AssaAbloyAccessLevel_GetList(int ControllerID);
    IList<AssaAbloyAccessLevelCard> AssaAbloyAccessLevel_GetCards(int ControllerID);
    IList<AssaAbloyAccessLevelDownload> AssaAbloyAccessLevel_GetToDownload(int ControllerID);
    /// <summary>
    /// Carries the AssaAbloyCard prefix and returns AssaAbloyCard items. This is a different type
    /// from the AssaAbloyAccessLevelDownload list that AssaAbloyAccessLevel_GetToDownload returns.
    /// </summary>
    IList<AssaAbloyCard> AssaAbloyCard_GetToDownloadList(int ControllerID);

    Task<IList<AssaAbloyAccessLevel>> AssaAbloyAccessLevel_GetListAsync(int ControllerID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyAccessLevelCard>> AssaAbloyAccessLevel_GetCardsAsync(int ControllerID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyAccessLevelDownload>> AssaAbloyAccessLevel_GetToDownloadAsync(int ControllerID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyCard>> AssaAbloyCard_GetToDownloadListAsync(int ControllerID, System.Threading.CancellationToken ct = default);
  }
}
