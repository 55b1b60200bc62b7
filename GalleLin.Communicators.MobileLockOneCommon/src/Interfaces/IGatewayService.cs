using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Gateways;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    /// <summary>
    /// The gateway is an accessory, used for controlling locks remotely (via the cloud server)
    /// </summary>
    public interface IGatewayService
    {
        /// <summary>
        /// Returns a list of all your gateways.
        /// </summary>
        /// <param name="pageNo">The page of results to retrieve (default value is 1)</param>
        /// <param name="pageSize">Number of entries per page (max 100; default value is 100)</param>
        Task<GatewayListResponse> GetGateways(string accessToken, int pageNo = 1, int pageSize = 100);
    }
}
