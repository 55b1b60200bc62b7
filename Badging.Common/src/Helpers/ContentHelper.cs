/*
 * Loads and prepares badge sides, which are XAML content controls whose content is a Canvas. Each
 * side is wrapped in a one-pixel black Border for display. Opening a badge chooses a fresh work
 * folder under the temp directory through the helper at Global.Static.CommonHelper. The badge
 * archive is unpacked there, the project properties are read from it, and the face and back files
 * go into the two SideViewer instances. Each side's images then get their bindings or sources
 * fixed. FileLinkPrepare rewrites file links in XAML text so that they point into the current work
 * folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;
using System.Xml;
using Badging.DataProvider.Common;
using Badging.DataProvider.Common.Converters;
using Badging.DataProvider.Common.Dialogs;
using DevExpress.Xpf.Core;
using Global = Badging.DataProvider.Common.Global;
using Image = System.Windows.Controls.Image;
using ImageSourceConverter = Badging.DataProvider.Common.Converters.ImageSourceConverter;

namespace Badging.Common.Helpers
{
    public class ContentHelper
    {
        public const string BadgeExtension = ".bdg";
        /// <summary>
        /// Entry names looked for inside an unpacked badge archive. LoadBadge deletes these three
        /// files once they are loaded, but leaves the rest of the work folder in place.
        /// </summary>
        public const string FaceFileName = "face.xaml";
        public const string BackFileName = "back.xaml";
        public const string PropertiesFileName = "properties.xaml";
        public const string TempBadgeDirName = "BadgeUltra";

        /// <summary>
        /// Stays empty until InitNewTempBadgeDirectory runs. The constructor calls it before
        /// anything reads BadgeWorkDirectory.
        /// </summary>
        private string _BadgeWorkDirectory = string.Empty;

        public string BadgeWorkDirectory
        {
            get
            {
                // The folder is created on demand at each read, so code that only combines paths
                // with it still gets a folder that exists.
                if (!Directory.Exists(_BadgeWorkDirectory))
                {
                    Directory.CreateDirectory(_BadgeWorkDirectory);
                }

                return _BadgeWorkDirectory;
            }
            private set => _BadgeWorkDirectory = value;
        }

        public string TempBadgeDirPath
        {
            get
            {
                // Shared parent folder for every work folder. CleanTempBadgeDirectory empties it.
                return Path.Combine(Path.GetTempPath(), TempBadgeDirName);
            }
        }

        private Regex rxImageSource;
        private Regex rxUriSource;
        private MatchEvaluator myReplacer;

        public ContentHelper()
        {
            rxImageSource = new Regex("<Image[\\s\\S]*?Source\\s*?=\\s*?\"(?'Url'file://[^\"]+?)\"", RegexOptions.Compiled);
            rxUriSource = new Regex("<BitmapImage[\\s\\S]*?UriSource\\s*?=\\s*?\"(?'Url'[^\"]+?)\"", RegexOptions.Compiled);
            myReplacer = Replacer;

            // Cleaning runs before the new path is chosen. Leftovers from earlier runs are
            // removed, and the new work folder is created only later, on first read.
            CleanTempBadgeDirectory();
            InitNewTempBadgeDirectory();
        }

        public void InitNewTempBadgeDirectory()
        {
            //Не придумал, как создать уникальную папку более красиво
            string path = Path.GetTempFileName();
            // GetTempFileName creates the file to reserve a unique name. Only the name is reused,
            // so the file itself is removed.
            File.Delete(path);
            // For example, a temp file named tmpA1.tmp gives the work folder
            // <temp>\BadgeUltra\tmpA1.tmp.
            BadgeWorkDirectory = Path.Combine(TempBadgeDirPath, Path.GetFileName(path));
        }

        public void CleanTempBadgeDirectory()
        {
            // Removes every subfolder and file under the shared folder, including work folders of
            // other helper instances. Any exception, such as a locked file, stops the cleanup
            // partway and is ignored.
            try
            {
                string dir = TempBadgeDirPath;
                if (string.IsNullOrEmpty(dir))
                {
                    return;
                }

                if (Directory.Exists(dir))
                {
                    foreach (string subDir in Directory.EnumerateDirectories(dir))
                    {
                        Directory.Delete(subDir, true);
                    }

                    foreach (string file in Directory.EnumerateFiles(dir))
                    {
                        File.Delete(file);
                    }
                }
            }
            catch
            {
            }
        }

        public string FileLinkPrepare(string source)
        {
            // Image sources are rewritten first, then BitmapImage UriSource values. Both passes
            // use the same replacer.
            source = rxImageSource.Replace(source, myReplacer);
            source = rxUriSource.Replace(source, myReplacer);
            return source;
        }

        private string Replacer(Match m)
        {
            string path = m.Groups["Url"].Value;
            string newPath = Path.Combine(BadgeWorkDirectory, Path.GetFileName(path));
            // Within the matched span, every occurrence of the URL text is replaced, not only the
            // attribute value.
            return m.Value.Replace(path, newPath);
        }

        /// <summary>
        /// Loads XAML as an element from a given resource file.
        /// <para>
        /// Please always use only forward slashes (/) for resources URIs.
        /// </para>
        /// </summary>
        public static Border LoadSideFromResource(string resourceName)
        {
            // A relative pack URI into the Resources folder of the Badging.Common assembly.
            var uri = new Uri("Badging.Common;component/Resources/" + resourceName, UriKind.Relative);

            return LoadSideFromResource(uri);
        }

        public static Border LoadSideFromResource(Uri resourceUri)
        {
            // The resource stream is read as XML. The loaded root is cast to ContentControl, and a
            // root of any other type gives null, which PrepareControl turns into a null result.
            using (XmlReader reader = XmlReader.Create(System.Windows.Application.GetResourceStream(resourceUri).Stream))
            {
                return PrepareControl(XamlReader.Load(reader) as ContentControl);
            }
        }

        public static Border PrepareControl(ContentControl control, CardSize cardSize = null)
        {
            if (control == null)
                return null;

            // The border is built before the Canvas check, but it is dropped when the content is
            // not a Canvas.
            var border = new Border
                         {
                             Child = control,
                         };

            Canvas root = control.Content as Canvas;
            if (root == null)
                return null;

            if (cardSize != null)
            {
                // The card size overrides the canvas size from the XAML. Without a card size, the
                // canvas keeps its own Width and Height.
                root.Width  = cardSize.WidthInPixeles;
                root.Height = cardSize.HeightInPixeles;
            }

            // The border is two units larger so its 1-unit line sits outside the canvas on each
            // side. For example, a 300x200 canvas gives a 302x202 border.
            border.Width = root.Width + 2;
            border.Height = root.Height + 2;
            border.BorderThickness = new System.Windows.Thickness(1);
            border.BorderBrush = new SolidColorBrush(Colors.Black);

            return border;
        }

        public static void ResizeControl(Canvas root, CardSize cardSize)
        {
            if (root == null)
                return;

            root.Width = cardSize.WidthInPixeles;
            root.Height = cardSize.HeightInPixeles;

            // The canvas must sit in a UserControl whose parent is the Border, as PrepareControl
            // builds for a UserControl. Any other parent chain makes the cast throw.
            Border border = (Border)((UserControl)root.Parent).Parent;
            border.Width = root.Width + 2;
            border.Height = root.Height + 2;
        }

        public static void ModifyImageControl(ContentControl control, bool isDesignMode)
        {
            if (control == null)
                return;

            Canvas root = control.Content as Canvas;
            if (root == null)
                return;

            foreach (UIElement slaveControl in root.Children)
            {
                if (slaveControl is Image)
                {
                    // Image settings such as type, format and value are read from an
                    // ExtendedProperties object in the Tag. An image without one gets an empty
                    // set.
                    var props = (slaveControl as Image).Tag as ExtendedProperties ?? new ExtendedProperties();

                    //restore bindings for export
                    Binding imageBinding = BindingOperations.GetBinding(slaveControl, Image.SourceProperty);
                    if (imageBinding != null)
                    {
                        // Only the binding path is carried over. The binding is cleared and
                        // rebuilt with a new converter chosen by the image type.
                        object binding = imageBinding.Path.Path;
                        BindingOperations.ClearBinding(slaveControl, Image.SourceProperty);
                        var newBinding = new Binding(binding.ToString());
                        if (props["type"] == "barcode")
                        {
                            Enum.TryParse(props["format"], out ZXing.BarcodeFormat format);
                            // A missing or unparsable format leaves the enum's zero default. A
                            // format whose text is "0" falls back to QR_CODE.
                            newBinding.Converter = new BarcodeConverter(format.ToString() == "0" ? ZXing.BarcodeFormat.QR_CODE : format);
                        }
                        else
                        {
                            newBinding.Converter = new ImageSourceConverter();
                        }

                        BindingOperations.SetBinding(slaveControl, Image.SourceProperty, newBinding);
                    }
                    //create bindings for import/export
                    else
                    {
                        // An unbound barcode image gets a generated image of its stored value, and
                        // the remaining placeholder checks are skipped.
                        switch (props["type"])
                        {
                            case "barcode":
                                Enum.TryParse(props["format"], out ZXing.BarcodeFormat format);
                                (slaveControl as Image).Source = BarcodeConverter.GenerateBarcodeBase64Source(props["value"], format.ToString() == "0" ? ZXing.BarcodeFormat.QR_CODE : format);
                                continue;
                            default:
                                break;
                        }

                        // An image with no source gets an empty bitmap, and the design-mode
                        // variant is used when isDesignMode is set.
                        if ((slaveControl as Image).Source == null)
                        {
                            (slaveControl as Image).Source = isDesignMode ? ImageSourceConverter.GetEmptyDesignBitmapImage() : ImageSourceConverter.GetEmptyBitmapImage();
                        }
                        else if (BindingOperations.GetBinding(slaveControl, Image.SourceProperty) == null)
                        {
                            Image img = slaveControl as Image;

                            // A BitmapImage without UriSource has no URI to test, so it is left as
                            // it is.
                            if (img.Source is System.Windows.Media.Imaging.BitmapImage && (img.Source as System.Windows.Media.Imaging.BitmapImage).UriSource == null)
                                continue;
                            Uri sourceUri = new Uri(img.Source.ToString());

                            // The packaged placeholder image is swapped for the same empty bitmap
                            // an image without a source gets.
                            if (sourceUri.AbsolutePath.EndsWith(";component/Images/ImagePlaceholder.png"))
                            {
                                (slaveControl as Image).Source = isDesignMode ? ImageSourceConverter.GetEmptyDesignBitmapImage() : ImageSourceConverter.GetEmptyBitmapImage();
                            }
                        }
                    }
                }
            }
        }

        public void SetProperties(Canvas root, ProjectProperties projectProperties)
        {
            if (root == null)
                return;

            // A solid BackgroundColor is used only when no background image is named.
            if (string.IsNullOrEmpty(projectProperties.BackgroundImage))
            {
                root.Background = new SolidColorBrush(projectProperties.BackgroundColor);
            }
            else
            {
                if (File.Exists(projectProperties.BackgroundImagePath))
                {
                    var image = new System.Windows.Media.Imaging.BitmapImage(new Uri(projectProperties.BackgroundImagePath));

                    var backgroundBrush = new ImageBrush(image)
                    {
                        Stretch = projectProperties.BackgroundStretch,
                        Opacity = (double)projectProperties.BackgroundImageOpacity / 100,
                    };
                    root.Background = backgroundBrush;
                }
                else
                {
                    // When the image file is missing, the passed properties are changed in place:
                    // the image is dropped, opacity is reset to 100, and the background turns
                    // white, not BackgroundColor.
                    projectProperties.BackgroundImage = string.Empty;
                    projectProperties.BackgroundImagePath = string.Empty;
                    projectProperties.BackgroundImageOpacity = 100;
                    root.Background = new SolidColorBrush(Colors.White);
                }
            }
        }

        public static void LoadBadge(string FileName, SideViewer face, SideViewer back)
        {
            // Each load gets a new, empty work folder, so extraction does not collide with files
            // from a previous badge.
            Global.Static.CommonHelper.InitNewTempBadgeDirectory();
            string faceFileName = Path.Combine(Global.Static.CommonHelper.BadgeWorkDirectory, FaceFileName);
            string backFileName = Path.Combine(Global.Static.CommonHelper.BadgeWorkDirectory, BackFileName);
            string propertiesFileName = Path.Combine(Global.Static.CommonHelper.BadgeWorkDirectory, PropertiesFileName);

            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(FileName))
                {
                    // The whole archive is unpacked, including images that FileLinkPrepare paths
                    // and the background image path point to.
                    archive.ExtractToDirectory(Global.Static.CommonHelper.BadgeWorkDirectory);
                }

                Global.Static.ProjectProperties = ProjectProperties.Load(propertiesFileName);
                if (!string.IsNullOrEmpty(Global.Static.ProjectProperties.BackgroundImage))
                {
                    // BackgroundImage is stored as a name relative to the archive. Here it is
                    // resolved against the work folder.
                    Global.Static.ProjectProperties.BackgroundImagePath = Path.Combine(Global.Static.CommonHelper.BadgeWorkDirectory, Global.Static.ProjectProperties.BackgroundImage);
                }

                if (File.Exists(faceFileName))
                {
                    face.Load(faceFileName);
                }
                else
                {
                    face.LoadEmpty();
                }

                // The back side is read only for two-sided projects whose archive has a back file.
                // Otherwise the back is loaded empty.
                if (Global.Static.ProjectProperties.TwoSided && File.Exists(backFileName))
                {
                    back.Load(backFileName);
                }
                else
                {
                    back.LoadEmpty();
                }

                face.DataContext = Global.Static.DataProvider;
                back.DataContext = Global.Static.DataProvider;
            }
            catch (Exception ex)
            {
                // Any failure in extraction, property loading or side loading is reported in a
                // dialog rather than thrown to the caller.
                new ErrorDialog(ex, "Loading badge").ShowDialog();
            }
            finally
            {
                // These deletions run whether loading succeeded or not. Passing false is the
                // DeleteFile option used for all three files.
                FilesHelper.DeleteFile(faceFileName, false);
                FilesHelper.DeleteFile(backFileName, false);
                FilesHelper.DeleteFile(propertiesFileName, false);
            }
        }
    }
}
