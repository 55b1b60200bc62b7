using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.UI.Cardholders;
/// <summary>
/// Interaction logic for CustomSearchSettings.xaml
/// </summary>
public partial class CustomSearchSettings : UserControl, IGetDataContext, IUIType
{
    #region Private Variables

    /// <summary>
    /// Window control that contains this control is saved here for easy access
    /// </summary>
    private ITreeForm? parentWindow;
    #endregion

    public static readonly DependencyProperty SearchSettingsProperty = DependencyProperty.Register("SearchSettings",
        typeof(GalleLin.Ultra.ViewModels.Cardholders.CustomSearchSettings), typeof(CustomSearchSettings));

    /// <summary>
    /// The contained values for Searching as a ViewModel
    /// </summary>
    public GalleLin.Ultra.ViewModels.Cardholders.CustomSearchSettings? SearchSettings
    {
        get { return (GalleLin.Ultra.ViewModels.Cardholders.CustomSearchSettings?)GetValue(SearchSettingsProperty); }
        set { SetValue(SearchSettingsProperty, value); }
    }

    /// <summary>
    /// Gets the fields source.
    /// </summary>
    public CollectionViewSource FieldsSource { get; private set; }

    /// <summary>
    /// Places this panel with the cardholder screens.
    /// </summary>
    public UIInterface UIType => UIInterface.Cardholders;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomSearchSettings" /> class.
    /// </summary>
    public CustomSearchSettings()
    {
        // Created before InitializeComponent so that XAML bindings to FieldsSource find an
        // instance while the tree is built.
        this.FieldsSource = new CollectionViewSource();
        this.InitializeComponent();
    }

    /// <summary>
    /// Returns the search settings view model as the data context
    /// </summary>
    public BaseHardwareClass GetDataContext()
    {
        // Can return null when SearchSettings was never assigned, even though the declared return
        // type is non-nullable.
        return SearchSettings;
    }

    /// <summary>
    /// If the parent window is found, turn off the delete and new buttons
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        // Runs on every Loaded event, so the host form's buttons and lists are hidden again each
        // time this control is reattached to the tree.
        parentWindow = this.FindParent<ITreeForm>();
        // Outside an ITreeForm host there is nothing to hide, and the control works on its own.
        if (parentWindow == null)
            return;

        // These are collapsed, not disabled, so the host's layout reclaims their space; nothing
        // here restores them when this control unloads.
        parentWindow.DeleteButtonControl.Visibility = Visibility.Collapsed;
        parentWindow.NewButtonControl.Visibility = Visibility.Collapsed;
        // Both list areas are collapsed as well, leaving this settings panel as the only content
        // of the host form.
        parentWindow.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
    }
}
