/*
 * Runs one accepted and already authenticated TLS connection from a Lanlato gateway. Each
 * ProcessPDU call reads one PDU and routes it by PDUID to a handler. A handler may log it, answer
 * on the same stream, update the map of announced device groups, pass a device list to
 * LanlatoSynchronizer, or turn a state report into an EventSender call keyed by the integer
 * device-group id. The public send methods write outgoing commands on that same SslStream.
 * _Devices is written by the reading path and read by IsClientDevice, so every access locks on it.
 * Close releases stream and socket and nulls both fields.
 */
using System.Net.Security;
using System.Net.Sockets;
using PelvoMex;
using PelvoMex.PDUs;
using Serilog;
using static GalleLin.Common.EventStateValue.LanlatoLock;
using GalleLin.Communicators.LanlatoCommunicator.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.LanlatoCommunicator;

/// <summary>
/// Holds one established TLS connection to a single Lanlato gateway device.
/// Responsible for reading/writing PDUs, keeping track of the device list and
/// forwarding lock events to the event sender.
/// </summary>
internal partial class ClientHolder
{
    /// <summary>
    /// Close nulls both references, and IsConnected and the send methods read them afterwards, so
    /// they are declared nullable.
    /// </summary>
    private TcpClient? _Client;
    private SslStream? _SslStream;

    /// <summary> Timestamp of when the holder was created (connection accepted). </summary>
    public DateTime CreatedAt { get; private set; }

    /// <summary> How long the connection holder has been alive. </summary>
    public TimeSpan Age => DateTime.UtcNow - CreatedAt;

    /// <summary>
    /// Filled on the first RemoteAddr read and then kept, so log lines written after Close nulls
    /// _Client still show the address if it was read before. If the first read happens with no
    /// endpoint, the empty string is cached, because ??= treats it as non-null.
    /// </summary>
    private string? _RemoteAddr;
    /// <summary> Remote endpoint (IP:Port) of the TCP connection. </summary>
    public string RemoteAddr => _RemoteAddr ??= _Client?.Client?.RemoteEndPoint?.ToString() ?? string.Empty;

    /// <summary> Unique identifier of this connection holder instance. </summary>
    public Guid Guid { get; private set; }

    /// <summary> Logical name of this client. </summary>
    public string Name { get; private set; } = string.Empty;

    /// <summary>
    /// Maps the integer device-group ID to the Origin string parsed from the announcement. The PDU
    /// handlers write it and IsClientDevice reads it, so the dictionary itself serves as the lock
    /// object around every access.
    /// </summary>
    private Dictionary<int, string> _Devices = new();

    /// <summary>
    /// CTOR
    /// </summary>
    /// <param name="client">Established TCP client of the incoming connection.</param>
    /// <param name="sslStream">Already authenticated TLS stream wrapping the TCP client.</param>
    public ClientHolder(TcpClient client, SslStream sslStream)
    {
        // A fresh Guid per holder tells apart two connections from the same address in ToString
        // and logs.
        Guid = Guid.NewGuid();

        _Client = client;
        _SslStream = sslStream;

        // Stored in UTC because Age subtracts it from DateTime.UtcNow; mixing in local time would
        // skew Age by the zone offset.
        CreatedAt = DateTime.UtcNow;
    }

    /// <summary>
    /// Returns true when the given device-group (lock/reader) id has been announced
    /// by this gateway via a DeviceGroupInfo notification and not stopped since.
    /// </summary>
    /// <param name="id">Device group id (integer representation).</param>
    public bool IsClientDevice(int id)
    {
        // Dictionary is not thread-safe, and the DeviceGroupInfo handler may be adding or removing
        // entries while this reads.
        lock(_Devices)
            return _Devices.ContainsKey(id);
    }

    /// <summary>
    /// Event raised when the underlying TCP connection has been closed.
    /// </summary>
    public event EventHandler<OnClosedEventArgs>? OnClosed;

    /// <summary>
    /// Reads the next complete PDU from the stream (blocking with cancellation)
    /// and dispatches it to <see cref="_ProcessPDU"/>.
    /// </summary>
    public async Task ProcessPDU(CancellationToken ct)
    {
        // One call handles exactly one PDU, so the caller has to call it repeatedly to keep
        // reading. An IOException ends the call quietly. Any other exception is logged with the
        // customer id and not rethrown.
        try
        {
            // A null result means there is nothing to dispatch, and the call returns.
            PDU? pdu = await PDU.ReadPDU(_SslStream, ct);
            if (pdu == null)
                return;

            // The raw PDU is logged at Verbose before parsing; each handler logs its parsed form
            // at Debug.
            CompanyLog.Instance.Log.Verbose($"{RemoteAddr} | {pdu}");

            await _ProcessPDU(pdu, ct);
        }
        catch (System.IO.IOException)
        {
            // connection dropped - no logging needed
        }
        catch (Exception exception)
        {
            CommonLog.Instance.WriteError($"Lanlato[CID={LanlatoCommunicator.Instance?.CustomerID}] Exception ReadPdu", exception);
        }
    }

    /// <summary>
    /// Central PDU-dispatcher. Each supported PDU type gets its own handler which
    /// updates database state, forwards events to <see cref="EventSender"/> or
    /// answers requests.
    /// </summary>
    private async Task _ProcessPDU(PDU pdu, CancellationToken ct)
    {
        // Each Result/Notification pair goes to one handler, which parses both into the same PDU
        // type. The notification ones pass true as the second argument.
        switch (pdu.PDUID)
        {
            case PDUID.HelloRequest:
                _ProcessHelloRequest(pdu);
                break;
            case PDUID.DeviceGroupInfoNotification:
                await _ProcessDeviceGroupInfoNotification(pdu);
                break;
            case PDUID.CredentialNotification:
                await _ProcessCredentialNotification(pdu);
                break;
            case PDUID.KeypadNotification:
                await _ProcessKeypadNotification(pdu);
                break;
            case PDUID.IndicationResult:
                _ProcessIndicationResult(pdu);
                break;
            case PDUID.GetSupportedDoorModesResult:
                _ProcessGetSupportedDoorModesResult(pdu);
                break;
            case PDUID.DoorOpeningResult:
                await _ProcessDoorOpeningResult(pdu);
                break;
            case PDUID.StatusRequest:
                _ProcessStatusRequest(pdu);
                break;
            case PDUID.DtcNotification:
                _ProcessDtcNotification(pdu);
                break;
            case PDUID.GetDeviceListResult:
                await _ProcessGetDeviceListResult(pdu);
                break;
            case PDUID.GetAuditTrailResult:
                _ProcessGetAuditTrailResult(pdu);
                break;
            case PDUID.AuditTrailNotification:
                _ProcessAuditTrailNotification(pdu);
                break;
            case PDUID.TimeNotification:
                _ProcessTimeNotification(pdu);
                break;
            case PDUID.GetTimeResult:
                _ProcessGetTimeResult(pdu);
                break;
            case PDUID.DeviceParameterNotification:
                _ProcessDeviceParameterNotification(pdu);
                break;
            case PDUID.DoorStateResult:
                await _ProcessDoorState(pdu);
                break;
            case PDUID.DoorStateNotification:
                await _ProcessDoorState(pdu, true);
                break;
            case PDUID.LockStateResult:
                await _ProcessLockState(pdu);
                break;
            case PDUID.LockStateNotification:
                await _ProcessLockState(pdu, true);
                break;
            case PDUID.KeyCylinderStateResult:
                await _ProcessKeyCylinderState(pdu);
                break;
            case PDUID.KeyCylinderStateNotification:
                await _ProcessKeyCylinderState(pdu, true);
                break;
            case PDUID.HandleStateResult:
                await _ProcessHandleState(pdu);
                break;
            case PDUID.HandleStateNotification:
                await _ProcessHandleState(pdu, true);
                break;
            case PDUID.TamperStateResult:
                await _ProcessTamperState(pdu);
                break;
            case PDUID.TamperStateNotification:
                await _ProcessTamperState(pdu, true);
                break;
            case PDUID.ActivatorStateResult:
                await _ProcessActivatorState(pdu);
                break;
            case PDUID.ActivatorStateNotification:
                await _ProcessActivatorState(pdu, true);
                break;
            case PDUID.GetDoorModeResult:
                await _ProcessDoorMode(pdu);
                break;
            case PDUID.DoorModeNotification:
                await _ProcessDoorMode(pdu, true);
                break;
            // An unknown PDUID is only logged, and the connection keeps being read.
            default:
                CompanyLog.Instance.Log.Warning($"{RemoteAddr} | Unknown PDU received: {pdu.PDUID}");
                break;
        }
    }

    private void _ProcessHelloRequest(PDU pdu)
    {
        // Every handler follows this pattern: if Parse returns null or an object of another type,
        // the PDU is dropped without a log line.
        if (PDUFactory.Instance.Parse(pdu) is not PDUHelloRequest request)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {request}");

        // The reply is written on the same stream before this handler returns. That means it goes
        // out ahead of anything the next ProcessPDU call sends.
        PDUHelloResponse response = PDUFactory.Instance.CreateHelloResponse(300);
        response.SendPDU(_SslStream);
        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {response}");
    }
    private async Task _ProcessDeviceGroupInfoNotification(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUDeviceGroupInfoNotification notification)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {notification}");

        // Splits the notification's device-group string into the integer ID used as the key and
        // the Origin stored as the value.
        DeviceGroupID DevGroupID = DeviceGroupID.Parse(notification.DeviceGroupID);

        switch (notification.Type)
        {
            // EXISTING and ADDED both upsert. The indexer overwrites, so a repeated announcement
            // for the same ID replaces its Origin instead of throwing as Add would. Type values
            // not listed here leave the map unchanged.
            case DeviceGroupInfoNotificationType.EXISTING :
            case DeviceGroupInfoNotificationType.ADDED :          // Device (Deviece Group ) is added to Device (Node) or device (Node) restarted
                lock (_Devices)
                    _Devices[DevGroupID.ID] = DevGroupID.Origin;    // original device address from device list
                break;
            // Removing an ID that was never announced just returns false; nothing is thrown.
            case DeviceGroupInfoNotificationType.REMOVED :          // Device (Device Group) is deleted in Device (Node)
                lock (_Devices)
                    _Devices.Remove(DevGroupID.ID);
                break;
        }

        // Lets the method keep the awaited Task shape that the dispatcher uses for its other
        // handlers.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Looks up the locks of a device group in SQL and sends a GetTime command to the first one's
    /// DeviceID. The reply comes back through ProcessPDU as GetTimeResult, and
    /// _ProcessGetTimeResult decides whether to set the time.
    /// </summary>
    private async Task _SyncTimeRequest(int deviceGroupID)
    {
        try
        {
            IList<LanlatoLock>? lockList = await LanlatoCommunicator.Instance!.SqlAccess!.LanlatoLocks_GetListAsync(deviceGroupID);
            // A null or empty lock list sends nothing.
            if (lockList == null || !lockList.Any())
                return;

            // Only the first lock's DeviceID is used. A null entry or an empty DeviceID sends
            // nothing.
            string device = lockList.First()?.DeviceID ?? string.Empty;
            if (string.IsNullOrEmpty(device))
                return;

            PDU pdu = PDUFactory.Instance.CreateGetTimeCommand(device);
            pdu.SendPDU(_SslStream);
            CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {pdu}");

        }
        catch (System.Exception e)
        {
            // Any failure, including the SQL lookup, is logged with the group id and not rethrown.
            CommonLog.Instance.WriteError($"Lanlato[CID={LanlatoCommunicator.Instance?.CustomerID}] SyncTimeRequest({deviceGroupID})", e);
        }
    }

    private async Task _ProcessKeypadNotification(PDU pdu)
    {
        await Task.CompletedTask;
    }
    /// <summary>
    /// Indication results are only logged; nothing else reacts to them.
    /// </summary>
    private void _ProcessIndicationResult(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUIndicationResult result)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {result}");
    }
    private void _ProcessGetSupportedDoorModesResult(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUGetSupportedDoorModesResult result)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {result}");
    }
    private async Task _ProcessDoorOpeningResult(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUDoorOpeningResult result)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {result}");

        DeviceGroupID devGroupID = DeviceGroupID.Parse(result.DeviceGroupID);
        // The raw Result is cast to the enum with no range check, so an undefined code is
        // forwarded as its bare number.
        DoorOpeningStatus.ValueIDs status = (DoorOpeningStatus.ValueIDs)result.Result;

        // Only the integer ID is forwarded; the Origin part of the parsed id is dropped.
        await LanlatoCommunicator.Instance!.EventSender!.DoorOpeningStatus(status, devGroupID.ID);
    }
    private void _ProcessStatusRequest(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUStatusRequest statusRequest)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {statusRequest}");

        // Each parsed StatusRequest gets exactly one StatusResponse on the same stream.
        PDUStatusResponse response = PDUFactory.Instance.CreateStatusResponse();
        response.SendPDU(_SslStream);
        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {response}");
    }
    private void _ProcessDtcNotification(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUDtcNotification notification)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {notification}");
    }
    private async Task _ProcessGetDeviceListResult(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUDeviceListResult deviceListResult)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {deviceListResult}");

        // A new synchronizer is created for each device list result, on the shared SqlAccess.
        // ConfigureAwait(false) lets the rest of this handler resume on any thread.
        var syncher = new LanlatoSynchronizer(LanlatoCommunicator.Instance!.SqlAccess!);
        // Reconciling the database with the reported device list is handed to LanlatoSynchronizer.
        await syncher.Sync(deviceListResult.Devices).ConfigureAwait(false);
    }

    private void _ProcessGetAuditTrailResult(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUGetAuditTrailResult auditTrailResult)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {auditTrailResult}");
    }
    private void _ProcessAuditTrailNotification(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUAuditTrailNotification atNotif)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {atNotif}");
    }
    private void _ProcessTimeNotification(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUTimeNotification notification)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {notification}");
    }
    private void _ProcessGetTimeResult(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUGetTimeResult getTimeResult)
            return;
        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {getTimeResult}");

        // Math.Abs makes the 60-second threshold apply in both directions. A device 90 s behind
        // gives 90 > 60 and is reset; one 45 s ahead gives |−45| = 45 and is left alone.
        if (Math.Abs((DateTime.UtcNow - getTimeResult.TimeUTC).TotalSeconds) > 60)
        {
            CompanyLog.Instance.Log.Information(RemoteAddr + " | Time is different - synchronize");

            // Sends the server's current UTC time to the Device named in the result, so the
            // correction reaches the device that reported the drift.
            PDU pdu2 = PDUFactory.Instance.CreateSetTimeCommand(getTimeResult.Device, DateTime.UtcNow, 0);
            pdu2.SendPDU(_SslStream);

            CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {pdu2}");
        }
    }
    private void _ProcessDeviceParameterNotification(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUDeviceParameterNotification notification)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {notification}");
    }

    /* door */
    private async Task _ProcessDoorState(PDU pdu, bool notification = false)
    {
        // The state handlers share one shape: parse, log, split the device-group id, cast the raw
        // state to its EventStateValue enum, and forward it with the integer ID to EventSender.
        if (PDUFactory.Instance.Parse(pdu) is not PDUDoorState doorState)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {doorState}");

        DeviceGroupID devGroupID = DeviceGroupID.Parse(doorState.DeviceGroupID);
        // The cast does no range check. A state number without a matching enum member still
        // reaches DoorStateNotification as that number.
        GalleLin.Common.EventStateValue.LanlatoLock.DoorStateNotification.ValueIDs state = (GalleLin.Common.EventStateValue.LanlatoLock.DoorStateNotification.ValueIDs)doorState.DoorState;
        await LanlatoCommunicator.Instance!.EventSender!.DoorStateNotification(state, devGroupID.ID);


    }
    private async Task _ProcessLockState(PDU pdu, bool notification = false)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDULockState lockState)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {lockState}");

        DeviceGroupID devGroupID = DeviceGroupID.Parse(lockState.DeviceGroupID);
        // This handler reads the State property, whereas the door and door-mode handlers read
        // DoorState and DoorMode.
        LockStateNotification.ValueIDs state = (LockStateNotification.ValueIDs)lockState.State;
        await LanlatoCommunicator.Instance!.EventSender!.LockStateNotification(state, devGroupID.ID);
    }
    private async Task _ProcessKeyCylinderState(PDU pdu, bool notification = false)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUKeyCylinderState keyCylinderState)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {keyCylinderState}");

        DeviceGroupID devGroupID = DeviceGroupID.Parse(keyCylinderState.DeviceGroupID);
        KeyCylinderStateNotification.ValueIDs state = (KeyCylinderStateNotification.ValueIDs)keyCylinderState.State;
        // Awaited, so the next ProcessPDU call on this connection waits until EventSender has
        // finished with this state.
        await LanlatoCommunicator.Instance!.EventSender!.KeyCylinderStateNotification(state, devGroupID.ID);
    }
    private async Task _ProcessHandleState(PDU pdu, bool notification = false)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUHandleState handleState)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {handleState}");

        DeviceGroupID devGroupID = DeviceGroupID.Parse(handleState.DeviceGroupID);
        HandleStateNotification.ValueIDs state = (HandleStateNotification.ValueIDs)handleState.State;
        await LanlatoCommunicator.Instance!.EventSender!.HandleStateNotification(state, devGroupID.ID);

    }
    private async Task _ProcessTamperState(PDU pdu, bool notification = false)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUTamperState tamperState)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {tamperState}");

        DeviceGroupID devGroupID = DeviceGroupID.Parse(tamperState.DeviceGroupID);
        TamperStateNotification.ValueIDs state = (TamperStateNotification.ValueIDs)tamperState.State;
        await LanlatoCommunicator.Instance!.EventSender!.TamperStateNotification(state, devGroupID.ID);

    }
    private async Task _ProcessActivatorState(PDU pdu, bool notification = false)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUActivatorState activatorState)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {activatorState}");

        DeviceGroupID devGroupID = DeviceGroupID.Parse(activatorState.DeviceGroupID);
        ActivatorStateNotification.ValueIDs state = (ActivatorStateNotification.ValueIDs)activatorState.State;
        await LanlatoCommunicator.Instance!.EventSender!.ActivatorStateNotification(state, devGroupID.ID);
    }
    /// <summary>
    /// Serves both GetDoorModeResult, the answer to the query sent first by GetStatus, and
    /// spontaneous DoorModeNotification PDUs.
    /// </summary>
    private async Task _ProcessDoorMode(PDU pdu, bool notification = false)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUDoorMode doorMode)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {doorMode}");
            
        DeviceGroupID devGroupID = DeviceGroupID.Parse(doorMode.DeviceGroupID);
        DoorModeNotification.ValueIDs state = (DoorModeNotification.ValueIDs)doorMode.DoorMode;
        await LanlatoCommunicator.Instance!.EventSender!.DoorModeNotification(state, devGroupID.ID);
    }

    /// <summary>
    /// Forcefully closes the SSL stream and the underlying TCP client.
    /// Safe to call multiple times - each disposable is nulled after the first call.
    /// </summary>
    public void Close()
    {
        // The stream wraps the client's network stream, so it is closed first. Each field is
        // nulled after disposal, so a second Close finds both null and does nothing.
        if (_SslStream != null)
        {
            _SslStream.Close();
            _SslStream.Dispose();
            _SslStream = null;
        }

        // After this, IsConnected returns false because _Client is null.
        if (_Client != null)
        {
            _Client.Close();
            _Client.Dispose();
            _Client = null;
        }
    }

    /// <summary>
    /// True while the holder still has an open TCP connection.
    /// </summary>
    public bool IsConnected => _Client != null && _Client.Connected;

    /// <inheritdoc />
    public override string ToString()
    {
        // The Age format prints days, then hours, minutes and seconds. For example, 1 day 2 h 3
        // min 4 s appears as "1.02:03:04".
        return $"{Guid} | Age: {Age:d\\.hh\\:mm\\:ss} | {RemoteAddr}";
    }

    /// <summary>
    /// Sends a get device list command
    /// </summary>
    public void SendGetDeviceListCommand()
    {
        // No reply is awaited here. The GetDeviceListResult arrives later through ProcessPDU and
        // is reconciled by LanlatoSynchronizer.
        PDUDeviceListCommand pdu = PDUFactory.Instance.CreateGetDeviceListCommand();
        pdu.SendPDU(_SslStream);
        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {pdu}");
    }

    /// <summary>
    /// Sends a door opening command to an specified device/door.
    /// </summary>
    /// <param name="deviceID">Reader/Door id</param>
    public void SendUnlock(int deviceID)
    {
        // Takes the integer ID, the same form kept in _Devices, and converts it to hex for the
        // command. The outcome comes back as a DoorOpeningResult and goes to
        // EventSender.DoorOpeningStatus.
        string hexDoorId = DeviceGroupID.ToHex(deviceID);
        PDU pdu = PDUFactory.Instance.CreateDoorOpeningCommand(hexDoorId);
        pdu.SendPDU(_SslStream);
        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {pdu}");
    }

    /// <summary>
    /// Sends a download command to an specified device/door.
    /// </summary>
    /// <param name="deviceID">Reader/Door id</param>
    public void FullDownload(string deviceID)
    {
        // Sends a GetAuditTrail command for the device. The GetAuditTrailResult that comes back is
        // only logged by its handler.
        PDU pdu = PDUFactory.Instance.CreateGetAuditTrailCommand(deviceID);
        pdu.SendPDU(_SslStream);
        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {pdu}");
    }

    /// <summary>
    /// Writes seven queries back to back without waiting for replies. Each answer arrives later as
    /// its own Result PDU through ProcessPDU and reaches EventSender via the shared state handlers.
    /// Unlike the other senders, this one logs none of the commands.
    /// </summary>
    public void GetStatus(string deviceID)
    {
        PDU pdu1 = PDUFactory.Instance.CreateGetDoorModeCommand(deviceID);
        pdu1.SendPDU(_SslStream);

        PDU pdu2 = PDUFactory.Instance.CreateGetDoorStateCommand(deviceID);
        pdu2.SendPDU(_SslStream);

        PDU pdu3 = PDUFactory.Instance.CreateGetLockStateCommand(deviceID);
        pdu3.SendPDU(_SslStream);

        PDU pdu4 = PDUFactory.Instance.CreateGetHandleStateCommand(deviceID);
        pdu4.SendPDU(_SslStream);

        PDU pdu5 = PDUFactory.Instance.CreateGetKeyCylinderStateCommand(deviceID);
        pdu5.SendPDU(_SslStream);

        PDU pdu6 = PDUFactory.Instance.CreateGetTamperStateCommand(deviceID);
        pdu6.SendPDU(_SslStream);

        PDU pdu7 = PDUFactory.Instance.CreateGetActivatorStateCommand(deviceID);
        pdu7.SendPDU(_SslStream);
    }

    public void Restart()
    {
        // The restart command takes no device id, unlike the door and status commands.
        PDU pdu = PDUFactory.Instance.CreateRestartCommand();
        pdu.SendPDU(_SslStream);
        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {pdu}");
    }
}
