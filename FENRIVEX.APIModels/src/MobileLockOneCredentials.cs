/*
 * Username and password pair with no validation attributes.
 */
namespace FENRIVEX.APIModels
{
    public class MobileLockOneCredentials
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
