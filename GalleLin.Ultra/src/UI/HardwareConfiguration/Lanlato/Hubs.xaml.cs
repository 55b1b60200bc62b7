/*
 * A WPF hub configuration control that hides its parent tree form's New and Cancel buttons while
 * loaded and shows them again on unload. Tenant visibility follows the license, and form
 * validation always passes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using UserControl = System.Windows.Controls.UserControl;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Lanlato;

public partial class Hubs : UserControl, IUIType, IValidateForm
{
    public Hubs(GlobalData globalData)
    {
        _GlobalData = globalData;
        TenantListSource = new();
        InitializeComponent();
    }

    public System.Windows.Data.CollectionViewSource TenantListSource { get; private set; }
    public Visibility TenantVisibility
    {
        get
        {
            // Visible only if some license feature is both enabled and equal to UltraIdentity; an
            // empty feature list gives Collapsed.
            return !_GlobalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.UltraIdentity) ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    #region Events

    private void ConfigurationControl_Loaded(object sender, RoutedEventArgs e)
    {
        // With no ITreeForm ancestor, _Form stays null, so neither Loaded nor Unloaded touches any
        // buttons.
        _Form = this.FindParent<ITreeForm>();
        if (_Form == null)
        {
            return;
        }

        _Form.ShowHideButtons(this);

        _Form.NewButtonControl.Visibility = Visibility.Collapsed;
        _Form.CancelButtonControl.Visibility = Visibility.Collapsed;
    }
    private void ConfigurationControl_Unloaded(object sender, RoutedEventArgs e)
    {
        if (_Form == null)
        {
            return;
        }

        // Reverses the hiding done in Loaded, on the form found there.
        _Form.NewButtonControl.Visibility = Visibility.Visible;
        _Form.CancelButtonControl.Visibility = Visibility.Visible;
    }

    #endregion

    #region Interfaces

    public bool Validate()
    {
        return true;
    }

    public UIInterface UIType => UIInterface.Hub;

    #endregion

    #region Variables

    private ITreeForm? _Form;
    private readonly GlobalData _GlobalData;

    #endregion
}
