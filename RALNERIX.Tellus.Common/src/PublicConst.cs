/*
 * Shared constants: a fixed UDP port number and a command string.
 */
namespace RALNERIX.Tellus.Common
{
    public static class PublicConst
    {
        public const int UdpPort = 9732;

        public const string CloseServerCommand = "quit";
    }
}
