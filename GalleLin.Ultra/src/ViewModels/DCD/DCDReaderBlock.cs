/*
 * A detached copy of a door's or elevator's reader settings, so the Reader window can edit them
 * without touching the device. GetReaderBlock copies the device into a new block. UpdateDoor or
 * UpdateElevator writes the block back together with the chosen card formats and marks the device
 * changed. Doors and elevators share the block, with two differences: the elevator's Pin travels
 * through DoorPin, and elevators have no toggle mode.
 */
using System.Collections.Generic;
using System.Linq;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common.DCD;

namespace GalleLin.Ultra.ViewModels.DCD;

/// <summary>
/// The reader settings of a door or an elevator, edited in the Reader window.
/// </summary>
public class DCDReaderBlock : BaseClass
{
    /// <summary>
    /// Each property goes through BaseClass.Set, so the window's edits are handled like other model
    /// changes.
    /// </summary>
    private ReaderType readerType;
    public ReaderType ReaderType
    {
        get { return readerType; }
        set { Set(ref readerType, value); }
    }

    private WeigandMode weigandMode;
    public WeigandMode WeigandMode
    {
        get { return weigandMode; }
        set { Set(ref weigandMode, value); }
    }

    private ABAMode abaMode;
    public ABAMode ABAMode
    {
        get { return abaMode; }
        set { Set(ref abaMode, value); }
    }

    private bool keyPadEnabled;
    public bool KeyPadEnabled
    {
        get { return keyPadEnabled; }
        set { Set(ref keyPadEnabled, value); }
    }

    /// <summary>
    /// Holds the door's DoorPin or the elevator's Pin.
    /// </summary>
    private int doorPin;
    public int DoorPin
    {
        get { return doorPin; }
        set { Set(ref doorPin, value); }
    }

    private int pinOnlyTimePeriod;
    public int PinOnlyTimePeriod
    {
        get { return pinOnlyTimePeriod; }
        set { Set(ref pinOnlyTimePeriod, value); }
    }

    private int cardOnlyTimePeriod;
    public int CardOnlyTimePeriod
    {
        get { return cardOnlyTimePeriod; }
        set { Set(ref cardOnlyTimePeriod, value); }
    }

    /// <summary>
    /// Used only for doors; an elevator's block keeps false and UpdateElevator never writes it.
    /// </summary>
    private bool readerToggleMode;
    public bool ReaderToggleMode
    {
        get { return readerToggleMode; }
        set { Set(ref readerToggleMode, value); }
    }

    /// <summary>
    /// A new block each call, so edits in the window stay off the door until UpdateDoor runs.
    /// </summary>
    public static DCDReaderBlock GetReaderBlock(DCDDoor door)
    {
        return new DCDReaderBlock
        {
            ReaderType = door.ReaderType,
            WeigandMode = door.WeigandMode,
            ABAMode = door.ABAMode,
            KeyPadEnabled = door.KeyPadEnabled,
            DoorPin = door.DoorPin,
            PinOnlyTimePeriod = door.PinOnlyTimePeriod,
            CardOnlyTimePeriod = door.CardOnlyTimePeriod,
            ReaderToggleMode = door.ReaderToggleMode,
        };
    }

    /// <summary>
    /// ReaderToggleMode is not set, so it stays false.
    /// </summary>
    public static DCDReaderBlock GetReaderBlock(DCDElevator elevator)
    {
        return new DCDReaderBlock
        {
            ReaderType = elevator.ReaderType,
            WeigandMode = elevator.WeigandMode,
            ABAMode = elevator.ABAMode,
            KeyPadEnabled = elevator.KeyPadEnabled,
            DoorPin = elevator.Pin,
            PinOnlyTimePeriod = elevator.PinOnlyTimePeriod,
            CardOnlyTimePeriod = elevator.CardOnlyTimePeriod,
        };
    }

    /// <summary>
    /// Writes the settings and the chosen card formats (slots with an ID above 0) to the door.
    /// </summary>
    public void UpdateDoor(DCDDoor door, IEnumerable<BaseHardwareClass> cardFormats)
    {
        // Every reader field is overwritten from the block, whether or not it was edited.
        door.ReaderType = ReaderType;
        door.WeigandMode = WeigandMode;
        door.ABAMode = ABAMode;
        door.KeyPadEnabled = KeyPadEnabled;
        door.DoorPin = DoorPin;
        door.PinOnlyTimePeriod = PinOnlyTimePeriod;
        door.CardOnlyTimePeriod = CardOnlyTimePeriod;
        door.ReaderToggleMode = ReaderToggleMode;
        // Slots with ID 0 or less are left out. For example, slots with IDs 3, 0 and 7 give the
        // list [3, 7]. The result is a new list, so it does not follow later changes to
        // cardFormats.
        door.CardFormats = cardFormats.Where(x => x.ID > 0).Select(x => x.ID).ToList();
        // The door is marked changed even when no value differs from before.
        door.HasChanges = true;
    }

    public void UpdateElevator(DCDElevator elevator, IEnumerable<BaseHardwareClass> cardFormats)
    {
        elevator.ReaderType = ReaderType;
        elevator.WeigandMode = WeigandMode;
        elevator.ABAMode = ABAMode;
        elevator.KeyPadEnabled = KeyPadEnabled;
        // The block's DoorPin goes into the elevator's Pin.
        elevator.Pin = DoorPin;
        elevator.PinOnlyTimePeriod = PinOnlyTimePeriod;
        elevator.CardOnlyTimePeriod = CardOnlyTimePeriod;
        // Uses the same ID > 0 filter as UpdateDoor.
        elevator.CardFormats = cardFormats.Where(x => x.ID > 0).Select(x => x.ID).ToList();
        elevator.HasChanges = true;
    }
}
