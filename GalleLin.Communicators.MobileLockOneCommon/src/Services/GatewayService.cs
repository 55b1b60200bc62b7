/*
 * Fetches one page of gateways for an access token. The request carries the stored client id, the
 * token, the page values and the current UTC time in Unix milliseconds as "date", and goes through
 * _GetRequest.
 */
using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Gateways;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    /// <inheritdoc/>
    internal class GatewayService : BaseService, IGatewayService
    {
        string _ClientId;

        public GatewayService(string url, string clientId) : base(url)
        {
            _ClientId = clientId;
        }

        public async Task<GatewayListResponse> GetGateways(string accessToken, int pageNo, int pageSize)
        {
            var request = new RequestBuilder("v3/gateway/list");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            // Page values and the date are turned into strings here, while most other services
            // pass the numbers straight to AddUrlParam.
            request.AddUrlParam("pageNo", pageNo.ToString());
            request.AddUrlParam("pageSize", pageSize.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());

            return await this._GetRequest<GatewayListResponse>(request);
        }
    }
}
