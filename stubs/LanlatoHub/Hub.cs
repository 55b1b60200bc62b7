// Stands in for an ACU hub on the network: connects to the Lanlato communicator over TLS on loopback
// (server certificate not checked), says hello, announces its one lock (device group) and sends a
// status request (the server answers it after handling the announcement), then answers
// what GalleLin.Communicators.LanlatoCommunicator's ClientHolder asks: a door opening command gets a door opening result followed by one
// door state notification (OPEN); a device list command gets its devices (itself as the gateway and
// its locks, each a 12-byte device id holding the device group id). Every PDU received is recorded
// as PelvoMex's PDU.ReadPDU returns it.
using System.Collections.Concurrent;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using PelvoMex;
using PelvoMex.PDUs;

namespace LanlatoHub;

public sealed class Hub : IAsyncDisposable
{
    private readonly TcpClient _Tcp = new();
    private SslStream? _Ssl;
    private readonly CancellationTokenSource _Cts = new();
    private Task? _Loop;

    /// <summary>Device group id the hub announces (hex, at least 6 characters as DeviceGroupID.Parse wants).</summary>
    public string DeviceGroupID { get; }

    /// <summary>Every PDU received from the server, in order.</summary>
    public BlockingCollection<PDU> Received { get; } = new();

    private readonly TaskCompletionSource _Announced = new(TaskCreationOptions.RunContinuationsAsynchronously);
    /// <summary>Completes when the server has answered the status request sent after the announcement.</summary>
    public Task Announced => _Announced.Task;

    /// <summary>Device group id of the hub itself in its device list.</summary>
    public string HubGroupID { get; }

    /// <summary>Device group ids of the locks in its device list (its one lock unless changed).</summary>
    public List<string> Locks { get; } = new();

    public Hub(int deviceGroupID, int hubGroupID = 1)
    {
        DeviceGroupID = PelvoMex.DeviceGroupID.ToHex(deviceGroupID);
        HubGroupID = PelvoMex.DeviceGroupID.ToHex(hubGroupID);
        Locks.Add(DeviceGroupID);
    }

    /// <summary>The 24 hex digits of a device's id: MAC part, device group id (digits 10-15), rest.</summary>
    public static string DeviceIdentity(string deviceGroupID) => "0A0B0C0D0E" + deviceGroupID + "00000000";

    public async Task ConnectAsync(int port)
    {
        await _Tcp.ConnectAsync("127.0.0.1", port);
        _Ssl = new SslStream(_Tcp.GetStream(), false, (_, _, _, _) => true);
        await _Ssl.AuthenticateAsClientAsync(new SslClientAuthenticationOptions
        {
            TargetHost = "localhost",
            EnabledSslProtocols = SslProtocols.Tls12,
        });
        new HubHelloRequest().SendPDU(_Ssl);
        new HubDeviceGroupInfoNotification { DeviceGroupID = DeviceGroupID, Name = "Stand-in lock" }.SendPDU(_Ssl);
        new HubStatusRequest().SendPDU(_Ssl);
        _Loop = Task.Run(() => _ReadLoop(_Cts.Token));
    }

    private async Task _ReadLoop(CancellationToken ct)
    {
        try
        {
            while (!ct.IsCancellationRequested)
            {
                PDU? pdu = await PDU.ReadPDU(_Ssl!, ct);
                if (pdu == null) return;
                Received.Add(pdu);
                if (pdu.PDUID == PDUID.StatusResponse)
                    _Announced.TrySetResult();
                if (pdu.PDUID == PDUID.GetDeviceListCommand)
                {
                    var hub = DeviceIdentity(HubGroupID);
                    var devices = new List<DeviceDefinition> { new() { DeviceIdentity = hub, Host = hub, DeviceType = ProductClass.GATEWAY } };
                    devices.AddRange(Locks.Select(l => new DeviceDefinition { DeviceIdentity = DeviceIdentity(l), Host = hub, DeviceType = ProductClass.LOCK }));
                    new HubDeviceListResult { Devices = devices }.SendPDU(_Ssl!);
                }
                if (pdu.PDUID == PDUID.DoorOpeningCommand)
                {
                    string id = ReadDoorOpeningDeviceGroupID(pdu);
                    new HubDoorOpeningResult { DeviceGroupID = id, Result = Status.OK }.SendPDU(_Ssl!);
                    new HubDoorStateNotification { DeviceGroupID = id, State = LanlatoDoorState.OPEN }.SendPDU(_Ssl!);
                }
            }
        }
        catch (Exception) when (ct.IsCancellationRequested) { }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }

    /// <summary>Device group id of a door opening command (PDUDoorOpeningCommand.Build: UINTVAR length, ASCII id, ...).</summary>
    public static string ReadDoorOpeningDeviceGroupID(PDU pdu)
    {
        int len = pdu.Data[3];
        return System.Text.Encoding.ASCII.GetString(pdu.Data, 4, len);
    }

    public async ValueTask DisposeAsync()
    {
        _Cts.Cancel();
        _Ssl?.Dispose();
        _Tcp.Dispose();
        if (_Loop != null) { try { await _Loop; } catch { } }
        _Cts.Dispose();
    }
}
