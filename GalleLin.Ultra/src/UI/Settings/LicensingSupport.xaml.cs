using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// The licensing screen: the installed license (its DataContext is the LicenseModel the tree
    /// form gives it; LicensingSupportCache loads the license).
    /// </summary>
    public partial class LicensingSupport : UserControl, IUIType
    {
        public LicensingSupport()
        {
            InitializeComponent();
        }

        public UIInterface UIType => UIInterface.LicensingSupport;

        private void LicensingSupport_Loaded(object sender, RoutedEventArgs e)
        {
            ITreeForm form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            form.ShowHideButtons(this);
            form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
        }
    }
}
