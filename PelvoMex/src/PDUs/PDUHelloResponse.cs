namespace PelvoMex.PDUs;

public class PDUHelloResponse : PDU
{
    public Version Version { get; set; } = new Version(1, 5, 0);

    public int PingInterval { get; set; } = 300;

    public PDUHelloResponse()
    {
        this.PDUID = PDUID.HelloResponse;
    }

    public override void Build()
    {
        base.Build((r) =>
        {
            // Each version part is truncated to one byte, so any part above 255 wraps; the
            // revision part is not sent.
            r.AddRange(new byte[] { (byte)this.Version.Major, (byte)this.Version.Minor, (byte)this.Version.Build });
            // The ping interval is sent as a UINTVAR, so the default 300 goes out as 0x82 0x2C.
            r.AddRange(this._WriteUintVar(this.PingInterval));
        });
    }

    public override string ToString()
    {
        return $"{PDUID} | ACU AADP version..: {Version}";
    }
}
