/*
 * Prints one or two badge sides by rendering each WPF element to a 300 DPI bitmap and drawing it
 * through a System.Drawing PrintDocument, optionally in a preview dialog. _Print puts the chosen
 * visuals, the track strings and the side index in static fields. The PrintPage handler reads
 * these fields to draw the face on the first page and the back on a second. The default printer
 * name is kept in application settings. Track strings come from the data object through a dotted
 * property path that GetPropertyValue resolves by reflection.
 */
using Badging.DataProvider.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DPrintDocument = System.Drawing.Printing.PrintDocument;
using DPageEventArgs = System.Drawing.Printing.PrintPageEventArgs;

using System.Reflection;

namespace Badging.Common.Helpers
{
    public static partial class PrintHelper
    {
        /// <summary>
        /// Set only for the length of one _Print call and read by the page handler. Null means
        /// nothing is printed.
        /// </summary>
        private static FrameworkElement[] _Visuals;

        public static void Print(string[] tracks, params FrameworkElement[] visuals)
        {
            _Print(false, tracks, visuals);
        }

        public static void PrintPreview(string[] tracks, params FrameworkElement[] visuals)
        {
            _Print(true, tracks, visuals);
        }

        private static void _Print(bool preview, string[] tracks, params FrameworkElement[] visuals)
        {
            var printDialog = new PrintDialog();

            // Reading DefaultPrinter enumerates the print queues each time and returns null when
            // the saved name matches none of them.
            if (DefaultPrinter != null)
                printDialog.PrintQueue = DefaultPrinter;
            else
            {
                MessageBox.Show("Default printer is not set. Please choose default printer.", "Default printer",
                    MessageBoxButton.OK, MessageBoxImage.Information);

                // If the dialog is cancelled, DefaultPrinter stays null and the check below ends
                // the call without printing.
                if (printDialog.ShowDialog() == true)
                    DefaultPrinter = printDialog.PrintQueue;
            }

            // One null visual cancels the whole job.
            if (DefaultPrinter == null || visuals == null || visuals.Any(x => x == null))
                return;

            DPrintDocument doc = new DPrintDocument();
            doc.PrinterSettings.PrinterName = DefaultPrinter.Name;

            _Side = 0;
            _Visuals = visuals;
            _Tracks = tracks;

            try
            {
                doc.PrintPage += _Document_PrintPage;
                // Resetting the side when printing begins makes every pass over the document start
                // at the face, whether it comes from the preview or from printing.
                doc.BeginPrint += (s, args) => _Side = 0;
                // Page orientation follows only the first visual.
                doc.DefaultPageSettings.Landscape = _IsLandscape(_Visuals);
                // Vertical duplex is requested only for exactly two sides on a printer that
                // supports duplex.
                if (visuals.Length == 2 && doc.PrinterSettings.CanDuplex)
                    doc.PrinterSettings.Duplex = System.Drawing.Printing.Duplex.Vertical;

                if (preview)
                    _ShowPrintPreview(doc);
                else
                    doc.Print();
            }
            finally
            {
                // The preview dialog is modal, so the document is disposed only after the preview
                // closes.
                _Visuals = null;
                doc.PrintPage -= _Document_PrintPage;
                doc.Dispose();
                doc = null;
            }

            GC.Collect(); //For GDI+ issue
        }

        /// <summary>
        /// Index into _Visuals for the page being drawn: 0 is the face and 1 is the back.
        /// </summary>
        static int _Side = 0;
        static string[] _Tracks = new string[3];

        static void _Document_PrintPage(object sender, DPageEventArgs e)
        {
            if (_Visuals == null || _Visuals.Length == 0)
                return;

            // Defaults to a single page. Only a face followed by a back side sets it back to true
            // below.
            e.HasMorePages = false;

            try
            {
                if (_Side == 0) //If face side.
                {
                    // Track text is drawn at the page origin on the face only, before the side
                    // image is drawn at the same origin.
                    string tracksString = _FormatPrintTracksString();
                    if (!string.IsNullOrEmpty(tracksString))
                        e.Graphics.DrawString(tracksString, new System.Drawing.Font("Arial", 10), System.Drawing.Brushes.Black, 0, 0);
                }

                _NormalizeUIElementsBeforePrint(_Visuals[_Side]);
                // Measuring with unlimited space and arranging at the desired size gives the
                // element its natural size, even if it is not laid out on screen.
                _Visuals[_Side].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _Visuals[_Side].Arrange(new Rect(new Point(0, 0), _Visuals[_Side].DesiredSize));
                _Visuals[_Side].UpdateLayout();

                // 3.125 is 300 divided by 96, the WPF units per inch. For example, a 320x200
                // element renders as a 1000x625 bitmap at 300 DPI, so its physical size is kept.
                const double rateFactor = 3.125;
                const double xDpi = 300;
                const double yDpi = 300;

                RenderTargetBitmap image = new RenderTargetBitmap(
                    Convert.ToInt32(_Visuals[_Side].DesiredSize.Width * rateFactor),
                    Convert.ToInt32(_Visuals[_Side].DesiredSize.Height * rateFactor),
                    xDpi,
                    yDpi,
                    PixelFormats.Pbgra32);
                image.Render(_Visuals[_Side]);

                PngBitmapEncoder encoder = new PngBitmapEncoder();
                using (MemoryStream stream = new MemoryStream())
                {
                    // The PNG round trip turns the WPF bitmap into a System.Drawing image that the
                    // printer Graphics can draw.
                    encoder.Frames.Add(BitmapFrame.Create(image));
                    encoder.Save(stream);
                    stream.Position = 0;

                    using (System.Drawing.Image img = System.Drawing.Image.FromStream(stream))
                    {
                        e.Graphics.DrawImageUnscaled(img, 0, 0);
                    }
                }

                // After the face, a second visual moves the side to the back and requests another
                // page. On the back, HasMorePages stays false and the job ends.
                if (_Side == 0 && _Visuals.Length > 1)
                {
                    _Side = 1;
                    e.HasMorePages = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box rather than thrown. HasMorePages is already
                // false, so no further page follows.
                MessageBox.Show("An error occurred while printing badge:\r\n" + ex, "Badge printing", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        static string _FormatPrintTracksString()
        {
            if (_Tracks == null || _Tracks.Length == 0)
                return string.Empty;

            string s = string.Empty;
            // Each non-empty track gets its own leading marker and a trailing "?". For example,
            // tracks {"AB", null, "12"} give "~1%AB?~3;12?".
            if (_Tracks.Length >= 1 && !string.IsNullOrEmpty(_Tracks[0]))
                s += "~1%" + _Tracks[0] + "?";
            if (_Tracks.Length >= 2 && !string.IsNullOrEmpty(_Tracks[1]))
                s += "~2;" + _Tracks[1] + "?";
            if (_Tracks.Length >= 3 && !string.IsNullOrEmpty(_Tracks[2]))
                s += "~3;" + _Tracks[2] + "?";

            return s;
        }

        static bool _IsLandscape(FrameworkElement[] visuals)
        {
            if (visuals == null || visuals.Length == 0)
                return false;
            // Equal sizes count as portrait. An unset Width or Height is NaN, which fails both
            // comparisons and also gives portrait.
            if (visuals[0].Width == visuals[0].Height)
                return false;

            return visuals[0].Width > visuals[0].Height;
        }

        static void _ShowPrintPreview(DPrintDocument fixedDoc)
        {
            System.Windows.Forms.PrintPreviewDialog dialog = new System.Windows.Forms.PrintPreviewDialog();
            dialog.Document = fixedDoc;
            dialog.ShowDialog();
        }

        public static void SaveToPng(FrameworkElement visual, string fileName)
        {
            _SaveUsingEncoder(visual, fileName, new PngBitmapEncoder());
        }

        static void _SaveUsingEncoder(FrameworkElement visual, string fileName, BitmapEncoder encoder)
        {
            // Uses the current ActualWidth and ActualHeight at 96 DPI, cut to whole pixels, so the
            // element must already have been laid out.
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)visual.ActualWidth, (int)visual.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            BitmapFrame frame = BitmapFrame.Create(bitmap);
            encoder.Frames.Add(frame);

            using (FileStream stream = File.Create(fileName))
            {
                encoder.Save(stream);
            }
        }

        private static PrintQueue DefaultPrinter
        {
            get
            {
                string printerName = global::Badging.DataProvider.Common.Settings.Default.DefaultPrinter;
                // Printer names are matched case-insensitively among local and connected queues.
                return new LocalPrintServer()
                    .GetPrintQueues(new[] {EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections})
                    .FirstOrDefault(p => string.Compare(printerName, p.Name, true) == 0);
            }
            set
            {
                // Assigning null stores an empty name. The settings are saved at once, so the
                // choice lasts across runs.
                global::Badging.DataProvider.Common.Settings.Default.DefaultPrinter = value == null ? string.Empty : value.Name;
                global::Badging.DataProvider.Common.Settings.Default.Save();
            }
        }

        public static string[] GetTracks(Dictionary<LicenseHelper.OptionalFeature, bool> licenseFeatures, ProjectProperties projectProperties, DataProvider.Common.IDataProvider dataProvider)
        {
            string[] tracks = new string[3];

            // Without the magnetic stripe feature, or with no feature map at all, the three slots
            // stay null and nothing is encoded.
            if (!(licenseFeatures?.Any(k => k.Key == LicenseHelper.OptionalFeature.MagStripeEncoding && k.Value) ?? false))
                return tracks;

            try
            {
                Type type = dataProvider.DataObject.GetType();

                tracks[0] = _GetTrack(type, projectProperties?.Magstripe?.Track1, dataProvider?.DataObject);
                tracks[1] = _GetTrack(type, projectProperties?.Magstripe?.Track2, dataProvider?.DataObject);
                tracks[2] = _GetTrack(type, projectProperties?.Magstripe?.Track3, dataProvider?.DataObject);
            }
            catch (Exception ex)
            {
                // A failure while reading a track leaves that track and the later ones null, and
                // the array is still returned.
                MessageBox.Show($"Error occurs while encoding magnetic stripe: {ex}\r\n\r\nMagnetic stripe will not be encoded properly.", "MagStripe Encoding", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return tracks;
        }

        private static string _GetTrack(Type type, MagstripeTrackProperties track, object dataObject)
        {
            string fieldName = track?.Field ?? string.Empty;
            // A track is used only when it is enabled and names a field.
            if (!(track?.IsEnabled == true && !string.IsNullOrEmpty(fieldName)))
                return string.Empty;
            if (dataObject == null)
                return string.Empty;

            var value = GetPropertyValue(dataObject, fieldName);
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return string.Empty;

            // A null prefix or suffix adds nothing. For example, prefix "B", value 1234 and suffix
            // "^" give "B1234^".
            return track?.Prefix + value.ToString() + track?.Suffix;
        }

        /// <summary>   Gets the nested property value by supplied property name.</summary>
        /// <param name="srcobj">       The source object.</param>
        /// <param name="propertyName"> Object's property. Supports nested.</param>
        public static object GetPropertyValue(object srcobj, string propertyName)
        {
            if (srcobj == null)
                return null;

            object currentObject = srcobj;

            // Each dotted segment is either a property name or Name[index]. For example,
            // "Person.Cards[2].Number" reads Person, then Cards, takes element 2, then reads
            // Number.
            foreach (string complexProperty in propertyName.Split('.'))
            {
                if (currentObject == null)
                {
                    return null;
                }

                if (!complexProperty.Contains("["))
                {
                    PropertyInfo piShared = currentObject.GetType().GetProperty(complexProperty);
                    if (piShared == null)
                    {
                        // A missing property or a null value along the path makes the whole result
                        // null.
                        return null;
                    }

                    currentObject = piShared.GetValue(currentObject, null);
                }
                // This code block is for access to properties like Items[int].
                else
                {
                    int nIndexStart = complexProperty.IndexOf("[") + 1;
                    string attr = complexProperty.Substring(0, nIndexStart - 1);
                    // For "Cards[2]", nIndexStart is 6, attr is "Cards", and the text between the
                    // brackets, "2", is parsed as the index.
                    int index = int.Parse(complexProperty.Substring(nIndexStart, complexProperty.Length - nIndexStart - 1));
                    PropertyInfo piShared = currentObject.GetType().GetProperty(attr);
                    if (piShared == null)
                    {
                        return null;
                    }
                    object attrValue = piShared.GetValue(currentObject, null);
                    Type t = attrValue.GetType();
                    if (t.IsArray)
                    {
                        currentObject = (attrValue as object[])[index];
                    }
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                    {
                        // A Dictionary is indexed through its Item property, with the parsed int
                        // as the key.
                        currentObject = attrValue.GetType().GetProperty("Item").GetValue(attrValue, new object[] { index });
                    }
                    else if (attrValue is System.Collections.IList list)
                    {
                        // If the value is none of these kinds, currentObject stays the object that
                        // owns the property.
                        currentObject = list[index];
                    }
                }
            }

            return currentObject;
        }
    }
}
