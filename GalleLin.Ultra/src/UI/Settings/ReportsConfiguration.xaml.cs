/*
 * Shows a report logo, lets the user replace it with an image file or clear it, and stores the
 * result on a ReportSettings object as a Base64 string. The control keeps its own reference to
 * that settings object, taken from the DataContext at construction and again whenever the
 * DataContext changes. Every change to the stored logo raises a property change for
 * ReportLogoImageSource, so bindings re-read its getter and rebuild the displayed image from the
 * current string.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.Configuration;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.ReportCommon;
using Image = System.Drawing.Image;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;

namespace GalleLin.Ultra.UI.Settings
{
    public partial class ReportsConfiguration : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ImageSource ReportLogoImageSource
        {
            get
            {
                // A new BitmapImage is built on every read, so the image always reflects the
                // current ReportLogoImage value after a change notification.
                BitmapImage logoImageSource = new BitmapImage();
                logoImageSource.BeginInit();
                logoImageSource.StreamSource = TemplatesLoader.GetReportLogo(_ViewModel?.ReportLogoImage);
                logoImageSource.EndInit();

                return logoImageSource;
            }
        }

        #region Members

        ReportSettings _ViewModel;

        #endregion //Members

        #region Methods

        public ReportsConfiguration()
        {
            InitializeComponent();

            // Reads whatever DataContext exists at construction time, then subscribes so that any
            // later DataContext replaces the view model.
            _SetViewModel(DataContext);

            DataContextChanged += this.ReportsConfiguration_DataContextChanged;
        }

        private void _SetViewModel(object dataContext)
        {
            // When the DataContext is not a ReportSettings, a new private instance is used
            // instead, so _ViewModel is never null afterwards, but edits made in that case reach
            // no object other code holds.
            _ViewModel = dataContext as ReportSettings;
            if (_ViewModel is null)
            {
                _ViewModel = new ReportSettings();
            }

            // Tells bindings that the logo source changed, because the new view model may carry a
            // different logo string.
            RaisePropertyChanged(nameof(ReportLogoImageSource));
        }

        #endregion //Methods

        #region Events handlers

        /// <summary>
        /// Catch datacontext changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportsConfiguration_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this._SetViewModel(e.NewValue);
        }

        /// <summary>
        /// Upload new report logo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Upload_Click(object sender, RoutedEventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                try
                {
                    dialog.Multiselect = false;
                    dialog.Filter = "All Image Files|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff|All files (*.*)|*.*";
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    // The file is read as a System.Drawing image; a missing, unreadable or
                    // unsupported file throws and is reported by the catch block below.
                    using (var original = Image.FromFile(dialog.FileName))
                    {
                        if (original is null)
                        {
                            return;
                        }

                        using (var resized = TemplatesLoader.Resize(original))
                        {
                            // When Resize returns null or the same image instance, the method
                            // returns without storing anything, so the current logo stays
                            // unchanged.
                            if (resized is null || resized.Equals(original))
                            {
                                return;
                            }

                            using (MemoryStream resizedImage = new MemoryStream())
                            {
                                // Saving with the source file's RawFormat keeps the stored bytes
                                // in the same image format as the uploaded file.
                                resized.Save(resizedImage, original.RawFormat);
                                if (_ViewModel is not null)
                                {
                                    // The logo is kept as Base64 text of the resized bytes, which
                                    // is what ReportLogoImageSource later hands to
                                    // TemplatesLoader.GetReportLogo.
                                    _ViewModel.ReportLogoImage = Convert.ToBase64String(resizedImage.ToArray());
                                }
                                RaisePropertyChanged(nameof(ReportLogoImageSource));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure during selection, loading, resizing or encoding ends here, shown
                    // as an error box owned and centred on the containing window, with selectable
                    // text.
                    ThemedMessageBox.Show("Millennium Ultra", $"Error while uploading new report logo:\r\n{ex.Message}", MessageBoxButton.OK,
                            MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                }
            }
        }

        /// <summary>
        /// Reset report logo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Reset_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel is not null)
            {
                // Clearing uses an empty string rather than null; the getter then passes that
                // empty value on to TemplatesLoader.GetReportLogo.
                _ViewModel.ReportLogoImage = String.Empty;
            }
            RaisePropertyChanged(nameof(ReportLogoImageSource));
        }

        #endregion //Events handlers
    }
}
