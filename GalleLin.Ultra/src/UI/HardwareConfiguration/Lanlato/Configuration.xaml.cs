/*
 * A WPF control for the Lanlato hardware configuration inside a tree-style form. It hands the form
 * the LanlatoConfiguration as its data context, or a fresh empty one. On load it finds the
 * enclosing ITreeForm and adapts it: New and Cancel are hidden, Delete is relabelled "Synchronize"
 * and enabled, and the list controls are collapsed. On unload it drops that form reference.
 * Validation always succeeds.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.Ultra.Extentions;
using DevExpress.Xpf.Docking.Base;
using GalleLin.Ultra.Models;
using System.Net.Http;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Lanlato
{
    /// <summary>
    /// Interaction logic for Configuration.xaml
    /// </summary>
    public partial class Configuration : UserControl, Interfaces.IValidateForm, Interfaces.IGetDataContext, Interfaces.IUIType
    {
        private Interfaces.ITreeForm _Form = null;
        private Window _ParentForm;
        private Common.Interfaces.IHttpClient _HttpClient;
        private readonly GlobalData _GlobalData;

        /// <summary>
        /// Set from outside; GetDataContext falls back to a new object while this is null.
        /// </summary>
        public LanlatoConfiguration LanlatoConfiguration { get; set; }

        public CollectionViewSource TenantListSource { get;  private set; } = new CollectionViewSource();


        public Visibility TenantVisibility
        {
            get
            {
                // Collapsed unless the licence lists Multitenancy with IsEnabled true.
                if (!_GlobalData.License.OptionalFeatures.Any(x => x.IsEnabled == true && x.Feature == Common.OptionalFeatures.Multitenancy))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Common.UIInterface UIType
        {
            get
            {
                return Common.UIInterface.LanlatoConfiguration;
            }
        }

        public Configuration(GlobalData globalData)
        {
            _GlobalData = globalData;
            // Resolved from the application's service provider; the ! only silences the nullable
            // warning and adds no runtime check.
            _HttpClient = ((App)Application.Current).serviceProvider.GetService<Common.Interfaces.IHttpClient>()!;
            InitializeComponent();
        }

        /// <summary>
        /// Falls back to a new empty configuration without storing it, so each call gives a
        /// different instance until LanlatoConfiguration is set.
        /// </summary>
        public BaseHardwareClass GetDataContext()
        {
            if (LanlatoConfiguration == null)
            {
                return new LanlatoConfiguration();
            }
            return LanlatoConfiguration;
        }


        public bool Validate()
        {
            return true;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void ConfigurationControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the control is not hosted under an ITreeForm, the handler returns and changes
            // nothing.
            _Form = this.FindParent<Interfaces.ITreeForm>();
            if (_Form == null)
            {
                return;
            }

            _Form.ShowHideButtons(this);
            // These settings come after ShowHideButtons so they are the last ones applied to the
            // buttons.
            _Form.NewButtonControl.Visibility = Visibility.Collapsed;
            _Form.CancelButtonControl.Visibility = Visibility.Collapsed;
            _Form.DeleteButtonControl.Content = "Synchronize";
            _Form.DeleteButtonEnabler(true);

            _Form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            // The window is looked up from the form's content holder, since this control may sit
            // deeper in the tree.
            _ParentForm = Window.GetWindow(_Form.ContentHolder);
        }

        private void ConfigurationControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clearing the reference means a later Loaded looks up the parent form afresh.
            _Form = null;
        }
    }
}
