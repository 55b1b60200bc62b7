using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Contract for Mercury module options. GetList returns only the chosen MercuryOption, or every
    /// option when the argument is null. Update only changes the value of an option that already
    /// exists and does not create new ones.
    /// </summary>
    public interface IMercurySetting
    {
        #region MercurySettings_GetList
        /// <summary>
        /// Read setting property for the Mercury module
        /// </summary>
        /// <param name="option">Option to select, leave null to return all options</param>
        /// <returns>The selected or all Mercury options with values defined</returns>
        IList<MercurySetting> MercurySettings_GetList(MercuryOption? option = default);

        /// <summary>
        /// Asynchronously read setting property for the Mercury module
        /// </summary>
        /// <param name="option">Option to select, leave null to return all options</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The selected or all Mercury options with values defined</returns>
        Task<IList<MercurySetting>> MercurySettings_GetListAsync(MercuryOption? option = default, CancellationToken ct = default);
        #endregion

        #region MercurySettings_Update
        /// <summary>
        /// Synchronous version of MercurySettings_UpdateAsync()
        /// Change existing options to new value, must exist before
        /// </summary>
        /// <param name="setting">Setting to update</param>
        void MercurySettings_Update(MercurySetting setting);

        /// <summary>
        /// Asynchronously Change existing options to new value, must exist before
        /// </summary>
        /// <param name="setting">Setting to update</param>
        /// <param name="ct">Cancellation token</param>
        Task MercurySettings_UpdateAsync(MercurySetting setting, CancellationToken ct = default);
        #endregion
    }
}
