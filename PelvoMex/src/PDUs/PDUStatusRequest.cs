/*
 * Holds the status a DIU reports and prints it on one line.
 */
namespace PelvoMex.PDUs;

public class PDUStatusRequest : PDU
{
    public Status Status { get; set; }

    public override string ToString()
    {
        return $"{PDUID}  | DIU Status..: {this.Status}";
    }
}
