/*
 * Error fields plus token data named as in an OAuth 2.0 token response, where expires_in counts
 * seconds, alongside uid and openid.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.OAuth
{
    public class GetTokenResponse: ErrorModel
    {
        public int uid { get; set; }
        public int openid { get; set; }
        public string? access_token { get; set; }
        public int expires_in { get; set; }
        public string? refresh_token { get; set; }
        public string? scope { get; set; }
        public string? token_type { get; set; }
    }
}
