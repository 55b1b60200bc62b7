/*
 * Shape of the sign-in reply: credentials carries the token, site id and user id, which correspond
 * to AuthenticationData's SecurityToken, SiteID and UserID, plus the site's contentUrl.
 */
namespace GalleLin.ExTasks.Tableau.Models.API
{
    public class LoginResponse
    {
        public Credentials credentials { get; set; } = default!;
        public class Credentials
        {
            public Site site { get; set; } = default!;
            public string token { get; set; } = string.Empty;
            public User user { get; set; } = default!;
        }
        public class Site
        {
            public string id { get; set; } = string.Empty;
            public string contentUrl { get; set; } = string.Empty;
        }
        public class User
        {
            public string id { get; set; } = string.Empty;
        }
    }
}
