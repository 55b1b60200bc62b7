using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Maps;

namespace GalleLin.Ultra.UI.Maps;

/// <summary>
/// The custom images of one floor map item: the rows of its image types (ImageSourceControl),
/// which the floor map reads back when the dialog is accepted.
/// </summary>
public partial class FloorItemImages : DevExpress.Xpf.Core.ThemedWindow
{
    private readonly FloorMapItem item;

    public FloorItemImages(FloorMapItem item)
    {
        this.item = item;
        InitializeComponent();
    }

    private void WindowControl_Loaded(object sender, RoutedEventArgs e)
    {
        ImageSourceControl.SetImagesList(item);
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
