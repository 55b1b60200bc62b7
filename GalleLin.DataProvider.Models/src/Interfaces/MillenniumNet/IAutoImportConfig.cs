/*
 * Manages auto import configuration entries: list them all, add one, or delete. Delete takes no
 * arguments and Add returns nothing. Each has a Task form.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAutoImportConfig
  {
    IList<AutoImportConfig> AutoImportConfig_GetList();
    void AutoImportConfig_Add(AutoImportConfig config);
    /// <summary>
    /// Takes no key, so this call cannot name a single entry to remove.
    /// </summary>
    void AutoImportConfig_Delete();

    Task<IList<AutoImportConfig>> AutoImportConfig_GetListAsync(System.Threading.CancellationToken ct = default);
    Task AutoImportConfig_AddAsync(AutoImportConfig config, System.Threading.CancellationToken ct = default);
    Task AutoImportConfig_DeleteAsync(System.Threading.CancellationToken ct = default);
  }
}
