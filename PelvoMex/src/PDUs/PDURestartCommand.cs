/*
 * A restart request whose Build adds no payload bytes, leaving only what the base Build writes.
 */
namespace PelvoMex.PDUs;

public class PDURestartCommand : PDU
{
    public PDURestartCommand()
    {
        this.PDUID = PDUID.RestartCommand;
    }

    public override void Build()
    {
        base.Build((x) => { });
    }

    public override string ToString()
    {
        return $"{PDUID}";
    }
}
