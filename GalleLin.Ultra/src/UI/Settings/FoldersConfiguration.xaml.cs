/*
 * Settings screen for folder paths. The constructor hides the badges path field when the Badging
 * feature is not licensed, and the CCTV archive path field when CCTV integration is not enabled.
 * On load, the screen collapses the parent tree form's new, delete and list controls. A routed
 * command opens a folder picker for the text box that raised it and writes the chosen folder
 * straight to that box's binding source. The cache sets FoldersConfigurationData, and
 * GetDataContext returns it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels;
using FoldersConfigurationModel = GalleLin.ClientCommon.WebServiceModels.FoldersConfiguration;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    ///     Interaction logic for FoldersConfiguration.xaml
    /// </summary>
    public partial class FoldersConfiguration : IGetDataContext, IUIType
    {
        /// <summary>
        /// Static, so one command instance is shared by all FoldersConfiguration controls.
        /// </summary>
        public static RoutedCommand SelectFolderCommand = new RoutedCommand();

        public FoldersConfiguration(GlobalData globalData)
        {
            // Runs first because the named labels and fields it creates are hidden right after.
            InitializeComponent();
            if (!globalData.License.IsFeatureEnabled(OptionalFeatures.Badging))
            {
                BadgesPathLabel.Visibility
                    = BadgesPath.Visibility
                        = Visibility.Collapsed;
            }

            if (!globalData.License.IsHardwareEnabled(LicenseFeature.CCTVIntegration))
            {
                CCTVArcPathLabel.Visibility
                    = CCTVArcPath.Visibility
                        = Visibility.Collapsed;
            }
        }

        public FoldersConfigurationModel FoldersConfigurationData { get; set; }
        public UIInterface UIType => UIInterface.Settings_SystemSettings_FoldersConfiguration;

        public BaseHardwareClass GetDataContext()
        {
            // Until the cache sets the data, an empty BaseHardwareClass is returned in place of
            // null.
            return FoldersConfigurationData ?? new BaseHardwareClass();
        }

        private void FoldersConfiguration_Loaded(object sender, RoutedEventArgs e)
        {
            ITreeForm form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = form.NewButtonControl.Visibility = Visibility.Collapsed;
            form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
        }

        private void SelectFolderExecured(object sender, ExecutedRoutedEventArgs e)
        {
            // The handler acts only when the command comes from a TextBox; any other source does
            // nothing.
            var textBox = e.OriginalSource as TextBox;

            if (textBox != null)
            {
                var dialog = new OpenFolderDialog
                {
                    Title = "Select folder ...",
                    InitialDirectory = textBox.Text
                };

                // ShowDialog returns a nullable bool, so only an explicit confirmation passes this
                // check.
                if (dialog.ShowDialog() == true)
                {
                    textBox.Text = dialog.FolderName;
                    // Pushes the new path to the bound model at once, because a TextBox Text
                    // binding by default updates only when focus is lost.
                    textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
            }
        }

        private void SelectFolderCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is available at all times.
            e.CanExecute = true;
        }
    }
}
