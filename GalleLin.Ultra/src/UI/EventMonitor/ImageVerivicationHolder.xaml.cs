/*
 * Exposes the image verification collection to the list through its own view source, and forwards
 * close requests to the injected service. On teardown, every ImageVerification control found in
 * the list view gets its own RemoveOnCloseEvent.
 */
using DevExpress.Xpf.Core.Native;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using UserControl = System.Windows.Controls.UserControl;

namespace GalleLin.Ultra.UI.EventMonitor;

public partial class ImageVerivicationHolder : UserControl, IRemoveOnCloseEvent
{
    public CollectionViewSource ImageVerificationSource { get; private set; }

    private readonly IImageVerification imageVerification;

    public ImageVerivicationHolder(IImageVerification imageVerification)
    {
        ImageVerificationSource = new CollectionViewSource
        {
            Source = imageVerification.ImageVerificationSource
        };
        InitializeComponent();
        this.imageVerification = imageVerification;
    }

    public void ImageVerificationClose(ImageVerificationData data)
    {
        imageVerification.ImageVerificationClose(data);
    }

    public void RemoveOnCloseEvent()
    {
        // The predicate accepts every child, so each ImageVerification control found in the list
        // view is cleaned up.
        var childs = ImageVerificationListView.FindChildren<Controls.ImageVerification>(t => true);
        foreach (var item in childs)
        {
            item.RemoveOnCloseEvent();
        }
    }
}
