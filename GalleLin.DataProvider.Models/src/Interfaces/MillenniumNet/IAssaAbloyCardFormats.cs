/*
 * Lists card formats, optionally a single one by CardFormatID, and writes them through one Modify
 * call. There is no separate add or delete. Both calls have Task forms.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyCardFormats
  {
    IList<AssaAbloyCardFormat> AssaAbloyCardFormats_GetList(int? CardFormatID = null);
    /// <summary>
    /// The only write here: it takes the whole card format and returns nothing.
    /// </summary>
    void AssaAbloyCardFormats_Modify(AssaAbloyCardFormat cardFormat);

    Task<IList<AssaAbloyCardFormat>> AssaAbloyCardFormats_GetListAsync(int? CardFormatID = null, System.Threading.CancellationToken ct = default);
    Task AssaAbloyCardFormats_ModifyAsync(AssaAbloyCardFormat cardFormat, System.Threading.CancellationToken ct = default);
  }
}
