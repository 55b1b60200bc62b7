using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The auto import fields config interface.
    /// </summary>
    public interface IAutoImportFieldsConfig
    {
        /// <summary>
        /// Gets the list of automatically imported fields configs.
        /// </summary>
        /// <returns>A <see cref="IList{AutoImportFieldsConfig}"/> with automatically imported fields configs.</returns>
        IList<Models.MillenniumNet.AutoImportFieldsConfig> AutoImportFieldsConfig_GetList();

        /// <summary>
        /// Gets the list of automatically imported fields configs.
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{AutoImportFieldsConfig}"/> with automatically imported fields configs.</returns>
        Task<IList<Models.MillenniumNet.AutoImportFieldsConfig>> AutoImportFieldsConfig_GetListAsync(CancellationToken ct = default);

        /// <summary>
        /// Adds an automatically imported fields config.
        /// </summary>
        /// <param name="config">An instance of <see cref="Models.MillenniumNet.AutoImportFieldsConfig"/> to be added.</param>
        void AutoImportFieldsConfig_Add(Models.MillenniumNet.AutoImportFieldsConfig config);

        /// <summary>
        /// Adds an automatically imported fields config.
        /// </summary>
        /// <param name="config">An instance of <see cref="Models.MillenniumNet.AutoImportFieldsConfig"/> to be added.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task AutoImportFieldsConfig_AddAsync(Models.MillenniumNet.AutoImportFieldsConfig config, CancellationToken ct = default);

        /// <summary>
        /// Deletes auto import fields configuration. 
        /// </summary>
        void AutoImportFieldsConfig_Delete();

        /// <summary>
        /// Deletes auto import fields configuration. 
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task AutoImportFieldsConfig_DeleteAsync(CancellationToken ct = default);
    }
}
