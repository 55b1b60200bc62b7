/*
 * Holds the session values that every TableauHelper call after sign-in reads; Logout resets all
 * five fields to empty strings.
 */
namespace GalleLin.ExTasks.Tableau.Models
{
    public class AuthenticationData
    {
        public string SecurityToken { get; set; } = String.Empty;
        public string SiteID { get; set; } = String.Empty;
        public string UserID { get; set; } = String.Empty;
        public string SiteContentUrl { get; set; } = string.Empty;
        public string ServerAddress { get; set; } = string.Empty;
    }
}
