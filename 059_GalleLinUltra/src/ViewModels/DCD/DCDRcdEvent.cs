namespace GalleLin.Ultra.ViewModels.DCD;

/// <summary>
/// An RCD event type, enabled or not for a relay.
/// </summary>
public class DCDRcdEvent
{
    public int ID { get; set; }
    public string Name { get; set; }
    public bool IsEnabled { get; set; }
}
