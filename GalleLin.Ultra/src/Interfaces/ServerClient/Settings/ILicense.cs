/*
 * Asynchronous contract to read license information, save a site key, fetch the site code and run
 * an online license check.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface ILicense
    {
        Task<LicenseInfo> Get(CancellationToken token = default);

        /// <summary>
        /// Returns a LicenseInfo, so the caller gets license data back from the same call that
        /// saves the key.
        /// </summary>
        Task<LicenseInfo> Save(string SiteKey, CancellationToken token = default);

        Task<string> GetSiteCode(CancellationToken token = default);

        Task<LicenseCheck> CheckOnline(bool ApplyNewLicense, CancellationToken token = default);
    }


}
