using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne
{
    /// <summary>
    /// Interaction logic for Gateways.xaml
    /// </summary>
    public partial class Gateways : UserControl, IUIType, IValidateForm
    {
        #region Private Fields
        private ITreeForm? _Form = null;
        private readonly GlobalData _GlobalData;
        #endregion

        #region Public Properties

        public CollectionViewSource TenantListSource { get; private set; }

        public Visibility TenantVisibility
        {
            get
            {
                // Same MultiTenant license rule as the configuration screen's tenant row.
                if (_GlobalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenant))
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets the type of ultra form
        /// We use this for displaying the correct ultra form regardless of object type
        /// </summary>
        public UIInterface UIType
        {
            get => UIInterface.MobileLockOneGateways;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Basic Constructor
        /// </summary>
        public Gateways(GlobalData globalData)
        {
            _GlobalData = globalData;
            TenantListSource = new CollectionViewSource();
            InitializeComponent();
        }
        #endregion

        #region Private Methods
        private void ConfigurationControl_Loaded(object sender, RoutedEventArgs e)
        {
            // find the form which contains this control and configure it to our liking
            _Form = this.FindParent<ITreeForm>();
            // Without an enclosing ITreeForm the buttons are left untouched, and Unloaded has
            // nothing to restore.
            if (_Form == null)
                return;

            // setup controls according to security
            _Form.ShowHideButtons(this);

            // hide some buttons that we don't want
            _Form.NewButtonControl.Visibility = Visibility.Collapsed;
            // Unlike the configuration screen, Delete is hidden here rather than relabelled.
            _Form.DeleteButtonControl.Visibility = Visibility.Collapsed;
            _Form.CancelButtonControl.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Restores the three buttons hidden on load so later content in the same form sees them.
        /// It does nothing when no form was found on load.
        /// </summary>
        private void ConfigurationControl_Unloaded(object? sender, RoutedEventArgs e)
        {
            if (_Form == null)
                return;

            _Form.NewButtonControl.Visibility = Visibility.Visible;
            _Form.DeleteButtonControl.Visibility = Visibility.Visible;
            _Form.CancelButtonControl.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Validates the user's input
        /// </summary>
        /// <returns>bool - true is valid, false is invalid</returns>
        public bool Validate()
        {
            // assume all is valid
            bool isValid = true;

            // Force a binding update
            var bindingExpression = ControllerNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // Only Name carries a validation binding, so the other fields are not checked here.
            bindingExpression.UpdateSource();

            // check for validation errors
            if (bindingExpression.HasError)
                isValid = false;

            return isValid;
        }
        #endregion
    }
}
