/*
 * Holds the version a DIU reports in its hello and prints it.
 */
namespace PelvoMex.PDUs;

public class PDUHelloRequest : PDU
{
    public Version Version { get; set; }

    public override string ToString()
    {
        return $"{PDUID}  | DIU AADP version..: {Version}";
    }
}
