using System.Windows.Controls;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Controls;

/// <summary>
/// Shows one image verification entry (its DataContext is an ImageVerificationData), in the
/// image verification panel's list or inside a popup window.
/// </summary>
public partial class ImageVerification : UserControl, IRemoveOnCloseEvent
{
    public ImageVerification()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Nothing is subscribed by this control, so there is nothing to detach on close.
    /// </summary>
    public void RemoveOnCloseEvent()
    {
    }
}
