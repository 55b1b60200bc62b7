/*
 * Holds the image verification settings: whether it is on, how verification windows are shown,
 * which doors and event categories are checked, and several flags. The doors appear twice, as an
 * observable collection and as a plain list, and events are kept per category in a dictionary of
 * ImageVerificationEvents. Each setter goes through the base class's Set.
 */
using GalleLin.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The image verification: the doors and event categories checked, and how the cards are shown.
/// </summary>
public class ImageVerificationSettings : BaseClass
{
    private bool enabled;
    public bool Enabled
    {
        get { return enabled; }
        set { Set(ref enabled, value); }
    }

    private bool showInPopUp;
    public bool ShowInPopUp
    {
        get { return showInPopUp; }
        set { Set(ref showInPopUp, value); }
    }

    /// <summary>
    /// Starts at 60, while WindowsOnScreen starts at 0.
    /// </summary>
    private int secondsToDisplay = 60;
    public int SecondsToDisplay
    {
        get { return secondsToDisplay; }
        set { Set(ref secondsToDisplay, value); }
    }

    private int windowsOnScreen;
    public int WindowsOnScreen
    {
        get { return windowsOnScreen; }
        set { Set(ref windowsOnScreen, value); }
    }

    private ObservableCollection<ImageVerificationDoor> doors = new();
    public ObservableCollection<ImageVerificationDoor> Doors
    {
        get { return doors; }
        set { Set(ref doors, value); }
    }

    /// <summary>
    /// Keyed by event category; a category with no entry has no events listed, and reading it
    /// through the indexer throws KeyNotFoundException, so TryGetValue is the way to look one up.
    /// </summary>
    private Dictionary<EventStateIDs, ImageVerificationEvents> events = new();
    public Dictionary<EventStateIDs, ImageVerificationEvents> Events
    {
        get { return events; }
        set { Set(ref events, value); }
    }

    /// <summary>
    /// The events of a category that are verified, and those of a valid card.
    /// </summary>
    public class ImageVerificationEvents
    {
        /// <summary>
        /// Both arrays start empty rather than null, so a new entry can be searched without a null
        /// check.
        /// </summary>
        public short[] AllowedEvents { get; set; } = [];
        public short[] ValidCards { get; set; } = [];
    }

    private System.DateTime configuredDate;
    public System.DateTime ConfiguredDate
    {
        get { return configuredDate; }
        set { Set(ref configuredDate, value); }
    }

    private bool faceOneToNCompare;
    public bool FaceOneToNCompare
    {
        get { return faceOneToNCompare; }
        set { Set(ref faceOneToNCompare, value); }
    }

    private bool ignoreCaseSensitivity;
    public bool IgnoreCaseSensitivity
    {
        get { return ignoreCaseSensitivity; }
        set { Set(ref ignoreCaseSensitivity, value); }
    }

    /// <summary>
    /// Holds the same ImageVerificationDoor type as Doors, but as a List that starts as null, so it
    /// is set apart from Doors.
    /// </summary>
    private System.Collections.Generic.List<ImageVerificationDoor> imageVerificationDoors;
    public System.Collections.Generic.List<ImageVerificationDoor> ImageVerificationDoors
    {
        get { return imageVerificationDoors; }
        set { Set(ref imageVerificationDoors, value); }
    }

    private bool isRead;
    public bool IsRead
    {
        get { return isRead; }
        set { Set(ref isRead, value); }
    }

    private bool isWrite;
    public bool IsWrite
    {
        get { return isWrite; }
        set { Set(ref isWrite, value); }
    }

    private bool requireUCCompare;
    public bool RequireUCCompare
    {
        get { return requireUCCompare; }
        set { Set(ref requireUCCompare, value); }
    }
}
