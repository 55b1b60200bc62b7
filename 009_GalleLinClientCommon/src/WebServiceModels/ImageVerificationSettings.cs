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
        public short[] AllowedEvents { get; set; } = [];
        public short[] ValidCards { get; set; } = [];
    }
}
