/*
 * Sign-in body that LoginAsync fills from an account's login, password and site name; nested
 * objects start non-null, so their fields can be set directly.
 */
namespace GalleLin.ExTasks.Tableau.Models.API
{
    public class LoginRequest
    {
        public Credentials credentials { get; set; } = new();
        public class Credentials
        {
            public string name { get; set; } = string.Empty;
            public string password { get; set; } = string.Empty;
            public Site site { get; set; } = new();
        }

        public class Site
        {
            public string contentUrl { get; set; } = string.Empty;
        }
    }
}
