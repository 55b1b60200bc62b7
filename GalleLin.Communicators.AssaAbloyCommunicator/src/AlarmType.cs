/*
 * Lists the alarm kinds, each with a fixed integer code from None (0) through RX_held (9).
 */
namespace GalleLin.Communicators.AssaAbloyCommunicator;

public enum AlarmType
{
    None = 0,
    Valid = 1,
    Denied = 2,
    DoorSecured = 3,
    DoorForced = 4,
    KeyOverride = 5,
    InvalidEntry = 6,
    DooAjar = 7,
    LowBattery = 8,
    RX_held = 9
}
