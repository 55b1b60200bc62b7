/*
 * Picks HTTP (0) or HTTPS (1); the default value is Http.
 */
namespace GalleLin.Common
{
    public enum CctvProtocolType
    {
        Http = 0,Https = 1
    }
}
