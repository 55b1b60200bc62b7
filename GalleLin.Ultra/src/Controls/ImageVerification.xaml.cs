using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.Cardholders;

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

    /// <summary>
    /// Opens the access history of the entry's cardholder in a panel of its own.
    /// </summary>
    private async void AccessHistory_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not ImageVerificationData data)
            return;

        var history = ((App)Application.Current).serviceProvider.GetRequiredService<AccessHistory>();
        await this.GetMainWindow().ShowAnchorableFloatDocument("Access History", history, nameof(AccessHistory), null);
        await history.FillInformation(data);
    }
}
