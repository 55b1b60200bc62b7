/*
 * Holds one query for the time periods to download to a given controller, in a blocking form and a
 * cancellable Task form.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyTimePeriod
  {
    /// <summary>
    /// ControllerID is required and has no default.
    /// </summary>
    IList<AssaAbloyTimePeriod> AssaAbloyTimePeriod_GetToDownload(int ControllerID);

    Task<IList<AssaAbloyTimePeriod>> AssaAbloyTimePeriod_GetToDownloadAsync(int ControllerID, System.Threading.CancellationToken ct = default);
  }
}
