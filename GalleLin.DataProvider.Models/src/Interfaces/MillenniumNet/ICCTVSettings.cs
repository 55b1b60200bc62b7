using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The CCTV settings interface.
    /// </summary>
    public interface ICCTVSettings
    {
        /// <summary>
        /// Gets the CCTV settings list.
        /// </summary>
        /// <param name="option">CCTV option name.</param>
        /// <returns><see cref="IList{CCTVSetting}"/> container.</returns>
        IList<Models.MillenniumNet.CCTVSetting> CCTVSettings_GetList(
            GalleLin.Common.CCTVOption? option = null);

        /// <summary>
        /// Gets the CCTV settings list.
        /// </summary>
        /// <param name="option">CCTV option name.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CCTVSetting}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CCTVSetting>> CCTVSettings_GetListAsync(
            GalleLin.Common.CCTVOption? option = null,
            CancellationToken ct = default);

        /// <summary>
        /// Updates the specified setting.
        /// </summary>
        /// <param name="setting">The cctv setting to update.</param>
        void CCTVSettings_Update(
            Models.MillenniumNet.CCTVSetting setting);

        /// <summary>
        /// Updates the specified setting.
        /// </summary>
        /// <param name="setting">The cctv setting to update.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CCTVSettings_UpdateAsync(
            Models.MillenniumNet.CCTVSetting setting,
            CancellationToken ct = default);
    }
}
