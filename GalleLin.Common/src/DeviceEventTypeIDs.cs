namespace GalleLin.Common
{
    /// <summary>
    /// Event types of the device statuses filed under EventStateIDs.Devices. The device map and the
    /// lock screens show a ComplexDeviceStateChanged status apart from the others, as the
    /// device's overall state.
    /// </summary>
    public enum DeviceEventTypeIDs
    {
        Undefined = 0,
        ComplexDeviceStateChanged = 1,
    }
}
