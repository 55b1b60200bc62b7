/*
 * A row of a relay's RCD event list: a fixed type and name with a check state. Only IsEnabled
 * notifies listeners.
 */
using System.ComponentModel;
using GalleLin.Common.DCD;

namespace GalleLin.Ultra.ViewModels.DCD;

/// <summary>
/// An RCD event type, enabled or not for a relay.
/// </summary>
public class DCDRcdEvent : INotifyPropertyChanged
{
    private bool isEnabled;

    /// <summary>
    /// ID and Name are set here and raise no change notification.
    /// </summary>
    public DCDRcdEvent(RcdEventType id, string name)
    {
        ID = id;
        Name = name;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public RcdEventType ID { get; set; }
    public string Name { get; set; }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            isEnabled = value;
            // Raised on every assignment, changed or not.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
        }
    }
}
