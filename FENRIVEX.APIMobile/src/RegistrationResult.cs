/*
 * Returns a token together with the licensed LicenseFeature flags.
 */
namespace FENRIVEX.APIMobile
{
    public class RegistrationResult
    {
        public string Token { get; set; }
        public LicenseFeature LicenseFeature { get; set; }
    }
}
