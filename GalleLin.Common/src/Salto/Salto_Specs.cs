/*
 * Declares lock opening modes and two encoder types as int codes.
 */
namespace GalleLin.Common.Salto
{
    /// <summary>
    /// Values run without gaps from 0x00 to 0x0E, that is 0 to 14, and Standart at 0 is the
    /// default.
    /// </summary>
    public enum OpeningMode
    {
        Standart = 0x00,
        Office = 0x01,
        TimedOffice = 0x02,
        AutomaticOpening = 0x03,
        Toggle = 0x04,
        TimedToogle = 0x05,
        KeypadOnly = 0x06,
        TimedKeypad = 0x07,
        KeyAndPin = 0x08,
        TimedKeyAndPin = 0x09,
        AutomaticOpeningAndOffice = 0x0A,
        AutomaticOpeningAndToggle = 0x0B,
        AutomaticChanges = 0x0C,
        ExitLeavesOpen = 0x0D,
        ToggkeAndExitLeavesOpen = 0x0E
    }

    public enum EncoderType : int
    {
        Usb = 0,
        Ethernet = 1,
    }
}
