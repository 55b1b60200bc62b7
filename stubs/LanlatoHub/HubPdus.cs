// Stands in for the hub side of the ACU protocol: the PDUs an ACU hub sends to the server, built with
// PelvoMex's PDU framing (length prefix, PDU ID, UINTVAR-prefixed IDs) in the layout PelvoMex's PDUFactory
// reads them (_ReadHelloRequest, _ReadDeviceGroupInfoNotification, _ReadDoorOpeningResult,
// _ReadDoorState, _ReadGetDeviceListResult).
using System.Text;
using PelvoMex;
using PelvoMex.PDUs;

namespace LanlatoHub;

/// <summary>Hello: three version bytes.</summary>
public class HubHelloRequest : PDU
{
    public HubHelloRequest() { PDUID = PDUID.HelloRequest; }
    public override void Build() => Build(r => r.AddRange(new byte[] { 1, 5, 0 }));
}

/// <summary>Announces one device group: ID, name, location, type.</summary>
public class HubDeviceGroupInfoNotification : PDU
{
    public string DeviceGroupID { get; set; } = "";
    public string Name { get; set; } = "";
    public DeviceGroupInfoNotificationType Type { get; set; } = DeviceGroupInfoNotificationType.ADDED;
    public HubDeviceGroupInfoNotification() { PDUID = PDUID.DeviceGroupInfoNotification; }
    public override void Build() => Build(r =>
    {
        r.AddRange(_WriteID(DeviceGroupID));
        r.AddRange(_WriteText(Name));
        r.AddRange(_WriteText(""));
        r.Add((byte)Type);
    });
    private byte[] _WriteText(string s)
    {
        var b = Encoding.UTF8.GetBytes(s);
        return _WriteUintVar(b.Length).Concat(b).ToArray();
    }
}

/// <summary>Result of a door opening command: ID, status.</summary>
public class HubDoorOpeningResult : PDU
{
    public string DeviceGroupID { get; set; } = "";
    public Status Result { get; set; } = Status.OK;
    public HubDoorOpeningResult() { PDUID = PDUID.DoorOpeningResult; }
    public override void Build() => Build(r => { r.AddRange(_WriteID(DeviceGroupID)); r.Add((byte)Result); });
}

/// <summary>Door state notification: ID, door state.</summary>
public class HubDoorStateNotification : PDU
{
    public string DeviceGroupID { get; set; } = "";
    public LanlatoDoorState State { get; set; } = LanlatoDoorState.OPEN;
    public HubDoorStateNotification() { PDUID = PDUID.DoorStateNotification; }
    public override void Build() => Build(r => { r.AddRange(_WriteID(DeviceGroupID)); r.Add((byte)State); });
}

/// <summary>Status request (the hub's keep-alive): one status byte.</summary>
public class HubStatusRequest : PDU
{
    public HubStatusRequest() { PDUID = PDUID.StatusRequest; }
    public override void Build() => Build(r => r.Add((byte)Status.OK));
}

/// <summary>Device list: UINTVAR count, then per device its id and its host's id (12 bytes each) and its product class.</summary>
public class HubDeviceListResult : PDU
{
    public List<DeviceDefinition> Devices { get; set; } = new();
    public HubDeviceListResult() { PDUID = PDUID.GetDeviceListResult; }
    public override void Build() => Build(r =>
    {
        r.AddRange(_WriteUintVar(Devices.Count));
        foreach (var device in Devices)
        {
            r.AddRange(Convert.FromHexString(device.DeviceIdentity!));
            r.AddRange(Convert.FromHexString(device.Host!));
            r.Add((byte)device.DeviceType);
        }
    });
}
