/*
 * Holds the cardholder's photo and signature paths for display, together with the action the save
 * must take on each. Upload opens UploadImage as a modal dialog, and nothing changes unless it
 * closes with true. Each image whose action is not None is then updated on its own. A delete
 * empties its path; any other action points the path at the dialog's fixed file name in the temp
 * folder.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon;
using GalleLin.Common.Interfaces;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The photo and the signature of the cardholder, shown from their files; Upload picks new
    /// ones (UploadImage) and keeps what is to be done with each on the server.
    /// </summary>
    public partial class Identification : UserControl, IIdentificationControl
    {
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register(nameof(ImageSource), typeof(string), typeof(Identification));
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public static readonly DependencyProperty SignSourceProperty =
            DependencyProperty.Register(nameof(SignSource), typeof(string), typeof(Identification));
        public string SignSource
        {
            get { return (string)GetValue(SignSourceProperty); }
            set { SetValue(SignSourceProperty, value); }
        }

        /// <summary>
        /// Empty means no file has been picked in this control yet.
        /// </summary>
        public string ImageFileName { get; set; } = string.Empty;
        public string SignFileName { get; set; } = string.Empty;

        /// <summary>
        /// What the save does with the photo and the signature on the server.
        /// </summary>
        public ImageAction ImageAction { get; set; }
        public ImageAction SignAction { get; set; }

        private readonly IFilesHelper filesHelper;

        public Identification(IFilesHelper filesHelper)
        {
            this.filesHelper = filesHelper;
            InitializeComponent();
        }

        private void UploadButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new UploadImage(filesHelper) { Owner = Window.GetWindow(this) };
            if (dlg.ShowDialog() != true)
                return;

            if (dlg.ImageAction != ImageAction.None)
            {
                ImageAction = dlg.ImageAction;
                ImageFileName = dlg.ImageAction == ImageAction.Delete ? string.Empty : Path.Combine(Path.GetTempPath(), UploadImage.ImageFile);
                // The temp file name is fixed, so a second upload yields the same path string. A
                // dependency property set to its current value raises no change, so clearing it
                // first forces the image to reload.
                ImageSource = null;
                ImageSource = ImageFileName;
            }

            if (dlg.SignAction != ImageAction.None)
            {
                SignAction = dlg.SignAction;
                SignFileName = dlg.SignAction == ImageAction.Delete ? string.Empty : Path.Combine(Path.GetTempPath(), UploadImage.SignFile);
                // The signature is cleared first for the same reason as the photo: its temp path
                // repeats on every upload.
                SignSource = null;
                SignSource = SignFileName;
            }
        }
    }
}
