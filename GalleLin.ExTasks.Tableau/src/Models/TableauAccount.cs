namespace GalleLin.ExTasks.Tableau.Common
{
    /// <summary>
    /// A Tableau server account: the customer's options, or the account sent with a command.
    /// </summary>
    public class TableauAccount
    {
        public string ServerAddress { get; set; } = string.Empty;
        public string SiteName { get; set; } = string.Empty;
        public string Login { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string ProjectName { get; set; } = string.Empty;
    }
}
