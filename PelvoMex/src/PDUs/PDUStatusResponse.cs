/*
 * Replies with a status that defaults to OK. Build writes it as a single byte cast from the Status
 * value.
 */
namespace PelvoMex.PDUs;

public class PDUStatusResponse : PDU
{
    public Status Status { get; set; } = Status.OK;

    public PDUStatusResponse()
    {
        this.PDUID = PDUID.StatusResponse;
    }

    public override void Build()
    {
        base.Build((r) =>
        {
            r.Add((byte)this.Status);
        });
    }

    public override string ToString()
    {
        return $"{PDUID} | ACU Status..: {this.Status}";
    }
}
