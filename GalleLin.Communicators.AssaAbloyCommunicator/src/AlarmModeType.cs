/*
 * Alarm mode values marked as flags, so modes can be combined bitwise; None means no mode is set.
 */
namespace GalleLin.Communicators.AssaAbloyCommunicator;

[Flags]
public enum AlarmModeType
{
    None = 0,
    Secured = 1,
    Passage = 2,
    RxHeld = 4,
}
