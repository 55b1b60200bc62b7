namespace GalleLin.ServerCommon.Models
{
    /// <summary>
    /// The answer of an online licence check (UserSession.CheckLicense).
    /// </summary>
    public class LicenseCheck
    {
        public bool SuccessfullyUpdated { get; set; }
        public bool NewLicensePresent { get; set; }
        public string Error { get; set; }
    }
}
