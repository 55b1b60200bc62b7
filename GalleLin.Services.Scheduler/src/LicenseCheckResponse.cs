/*
 * Holds a license check reply: site key, error flag, error message and stack trace.
 */
namespace GalleLin.Services.Scheduler
{
    public class LicenseCheckResponse
    {
        public string sitekey { get; set; }
        public bool isError { get; set; }
        public string error { get; set; }
        public string stackTrace { get; set; }
    }
}
