/*
 * Loads report layouts embedded in this assembly, rewrites their XML text with regular
 * expressions, and scales logo images with System.Drawing. Load opens the named layout resource
 * and, when a logo is given, swaps the Logo control's image attribute for the base64 logo before
 * passing a stream to the callback. ReorderItems builds header and data table cells for the
 * exported cardholder fields, fills the HEADERS and DATA placeholders, sets the table width, and
 * renumbers every Ref attribute. The Resize overloads fit an image inside a box while keeping its
 * aspect ratio, and all of them delegate the drawing to _ResizeImage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Text;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using GalleLin.ReportCommon.Models;

using GalleLin.Common.Interfaces;

namespace GalleLin.ReportCommon
{
    /// <summary>
    /// TemplatesLoader
    /// </summary>
    public static class TemplatesLoader
    {
        /// <summary>
        /// Resource name prefix: a reportName of "X" is looked up as BasePath + ".X", so layout
        /// files must be embedded under this namespace path.
        /// </summary>
        private const string BasePath = "GalleLin.ReportCommon.Layouts";
        /// <summary>
        /// Multiplier that turns each column width into the Weight attribute of a generated table
        /// cell; for example, width 300 yields a Weight of 300 * K.
        /// </summary>
        private const float K = 79932.945f;
        /// <summary>
        /// Width used by _GetWidth when a field has no explicit entry and its ID falls outside the
        /// widened groups.
        /// </summary>
        private const int DefaultWidth = 300;

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="reportName">reportName</param>
        /// <param name="action">action</param>
        /// <param name="logoBase64">logoBase64</param>
        public static void Load(string reportName, Action<Stream> action, string logoBase64)
        {
            // The using disposes the resource stream once action returns, so the callback must
            // finish reading it before returning and must not keep it.
            using var stream = typeof(TemplatesLoader).Assembly.GetManifestResourceStream($"{BasePath}.{reportName}");
            if (stream == null)
            {
                // A missing resource raises an exception instead of passing null to the callback,
                // and the message names the template.
                throw new ArgumentNullException(nameof(stream), $"Report {reportName} template was not found");
            }

            // With no logo, the callback receives the template bytes unchanged.
            if (string.IsNullOrEmpty(logoBase64))
            {
                action(stream);
                return;
            }

            // The rewritten template is a separate MemoryStream, and it is disposed here after the
            // callback returns.
            using var changedStream = _PreprocessTemplate(stream, logoBase64);
            action(changedStream);
        }

        /// <summary>
        /// GetDefaultReportLogo
        /// </summary>
        /// <returns>Stream</returns>
        public static Stream GetDefaultReportLogo()
        {
            // Returns null when the resource is not embedded; the caller owns the returned stream
            // and must dispose it.
            return typeof(TemplatesLoader).Assembly.GetManifestResourceStream($"GalleLin.ReportCommon.report_logo.png");
        }

        /// <summary>
        /// GetDefaultReportLogoAsBase64
        /// </summary>
        /// <returns>string</returns>
        public static string GetDefaultReportLogoAsBase64()
        {
            using (var stream = GetDefaultReportLogo())
            {
                // A manifest resource stream is not guaranteed to be a MemoryStream, so other
                // stream types are copied into one below.
                if (stream is MemoryStream ms)
                {
                    return Convert.ToBase64String(ms.ToArray());
                }

                using (var newMs = new MemoryStream())
                {
                    stream.CopyTo(newMs);
                    return Convert.ToBase64String(newMs.ToArray());
                }
            }
        }

        /// <summary>
        /// GetReportLogo
        /// </summary>
        /// <param name="base64logo">base64logo</param>
        /// <returns>Stream</returns>
        public static Stream GetReportLogo(string base64logo)
        {
            // Null or empty input falls back to the embedded default logo.
            if (string.IsNullOrEmpty(base64logo))
            {
                return GetDefaultReportLogo();
            }

            try
            {
                // Any decode failure, such as non-base64 text raising FormatException, is caught
                // below and the default logo is returned instead.
                return new MemoryStream(Convert.FromBase64String(base64logo));
            }
            catch
            {
                return GetDefaultReportLogo();
            }
        }

        /// <summary>
        /// Reads the whole template as text and rewrites the Logo control's image attribute,
        /// returning the result as a new UTF-8 MemoryStream.
        /// </summary>
        private static Stream _PreprocessTemplate(Stream stream, string logoBase64)
        {
            if (string.IsNullOrEmpty(logoBase64))
            {
                return stream;
            }

            string content = null;

            using (var reader = new StreamReader(stream))
            {
                content = reader.ReadToEnd();
            }

            if (string.IsNullOrEmpty(content))
            {
                return stream;
            }

            // The replacement always writes an ImageSource attribute with an "img," prefix,
            // whether the template used Image or ImageSource.
            var replaceString = $"Name=\"Logo\" ImageSource=\"img,{logoBase64}\"";

            // Matches Name="Logo" followed by whitespace and then an Image or ImageSource
            // attribute, ignoring case, and replaces every match; for example, Name="Logo"
            // Image="abc" becomes Name="Logo" ImageSource="img,<logoBase64>". If any other
            // attribute sits between the two, the text does not match and is left unchanged.
            content = Regex.Replace(content, "Name=\"Logo\"\\s+(Image|ImageSource)=\"([^\"]+)\"", replaceString, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

            return new MemoryStream(Encoding.UTF8.GetBytes(content ?? string.Empty));
        }

        /// <summary>
        /// GetStream
        /// </summary>
        /// <param name="reportName">reportName</param>
        /// <returns>Stream</returns>
        public static Stream GetStream(string reportName)
        {
            // Unlike Load, this returns the open resource stream, so the caller must dispose it.
            var stream = typeof(TemplatesLoader).Assembly.GetManifestResourceStream($"{BasePath}.{reportName}");
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream), $"Report {reportName} template was not found");
            }
            return stream;
        }

        private static Bitmap _ResizeImage(Image image, int width, int height)
        {
            var resultRectangle = new Rectangle(0, 0, width, height);
            var resultBitmap = new Bitmap(width, height);
            // Copies the source DPI so the scaled bitmap keeps the same physical print resolution.
            resultBitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(resultBitmap))
            {
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // With TileFlipXY, bicubic sampling at the edges reads mirrored pixels, which
                    // avoids a faint border along the edges of the scaled image.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    // Draws the whole source area into the target rectangle, scaling it in a
                    // single step.
                    graphics.DrawImage(image, resultRectangle, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            // The caller owns the new Bitmap.
            return resultBitmap;
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="image">original image</param>
        /// <returns>Image</returns>
        public static Image Resize(Image image)
        {
            // An image already within 376x115 is returned as the same instance rather than a copy.
            if (image.Width <= 376 && image.Height <= 115)
            {
                return image;
            }

            // Dividing by the larger ratio makes the image fit both limits. For example, 752x115
            // gives widthRatio 2 and heightRatio 1, so the result is 376x57 (115/2 = 57.5,
            // truncated).
            var widthRatio = image.Width / (double)376;
            var heightRatio = image.Height / (double)115;
            if (widthRatio > heightRatio)
            {
                return _ResizeImage(image, 376, (int)(image.Height / widthRatio));
            }

            // The height-bound case: 376x230 gives heightRatio 2, so the result is 188x115. Equal
            // ratios also reach this line.
            return _ResizeImage(image, (int)(image.Width / heightRatio), 115);
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="image">image</param>
        /// <param name="newWidth">width</param>
        /// <param name="newHeight">height</param>
        /// <returns>Image</returns>
        public static Image Resize(Image image, int newWidth, int newHeight)
        {
            // Same fit rule as the fixed-size overload, but using the caller's box.
            if (image.Width <= newWidth && image.Height <= newHeight)
            {
                return image;
            }

            var widthRatio = image.Width / (double)newWidth;
            var heightRatio = image.Height / (double)newHeight;
            if (widthRatio > heightRatio)
            {
                return _ResizeImage(image, newWidth, (int)(image.Height / widthRatio));
            }

            return _ResizeImage(image, (int)(image.Width / heightRatio), newHeight);
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="image">array bytes</param>
        /// <param name="newWidth">width</param>
        /// <param name="newHeight">height</param>
        /// <param name="size">max size</param>
        /// <returns>array bytes</returns>
        public static byte[] Resize(byte[] image, int newWidth, int newHeight, int size)
        {
            // Null input is returned as null, and an array at or below size is returned unchanged
            // without being decoded.
            if (image == null) return image;
            if (image.Length <= size) return image;
            using (var ms = new MemoryStream(image))
            {
                // Image.FromStream throws on bytes it cannot decode; ms stays open for as long as
                // img is in use.
                var img = Resize(Image.FromStream(ms), newWidth, newHeight);

                if (img == null) return null;

                using (var mso = new MemoryStream())
                {
                    // The output is always JPEG whatever the input format, so an image that
                    // already fits the box is still re-encoded.
                    img.Save(mso, ImageFormat.Jpeg);
                    return mso.ToArray();
                }
            }
        }

        /// <summary>
        /// Reorder columns.
        /// </summary>
        /// <param name="stream">template layout as stream</param>
        /// <param name="fields">headers</param>
        /// <param name="tenants">tenant names by ID</param>
        /// <returns>report layout as stream</returns>
        public static async Task<Stream> ReorderItems(Stream stream, CardholderFieldSettings fields, Dictionary<int, string> tenants)
        {
            // When settings are null the template is returned as given, with its placeholders left
            // in place.
            if (fields == null) return stream;

            // The evaluator below captures index, and index is reset to 0 before renumbering.
            int index = 0;

            // Explicit widths by field ID; 10001 and 10002 are the columns that _WriteImage
            // renders as pictures.
            Dictionary<int, int> fieldWidth = new Dictionary<int, int>();
            fieldWidth[17] = 400;
            fieldWidth[18] = 400;
            fieldWidth[42] = 400;
            fieldWidth[31] = 400;
            fieldWidth[30] = 400;
            fieldWidth[43] = 400;

            fieldWidth[10001] = 256;
            fieldWidth[10002] = 256;

            var headers = new StringBuilder();
            // The total starts with the 150-wide "#" column, which is always Item1.
            int totalWidth = 150;
            headers.AppendLine(_WriteHeader(1, "#", totalWidth));

            // Numbering starts at 2 because Item1 is the "#" header. The data loop below also
            // starts c at 2, after its record-number cell, so both loops must emit the same
            // columns in the same order.
            int h = 2;

            foreach (var f in fields.ExportedFields)
            {
                var width = _GetWidth(fieldWidth, f);
                var ft = f.GetFieldType();

                if (ft == CardholderField.FieldType.AccessLevel || ft == CardholderField.FieldType.Card)
                {
                    if (ft == CardholderField.FieldType.Card)
                    {
                        headers.AppendLine(_WriteHeader(h++, "Card " + f.Name, width));
                        totalWidth += width;
                    }
                    else if (ft == CardholderField.FieldType.AccessLevel)
                    {
                        // An access-level field expands into one column per tenant in
                        // fields.Tenants, so with no tenants it adds no column. A tenant ID
                        // missing from the dictionary gets an empty name.
                        foreach (var tID in fields.Tenants)
                        {
                            var terName = tenants.ContainsKey(tID) ? tenants[tID] : string.Empty;

                            headers.AppendLine(_WriteHeader(h++, $"Card {f.Name} {terName}", width));
                            totalWidth += width;
                        }
                    }
                }
                else
                {
                    headers.AppendLine(_WriteHeader(h++, f.Name, width));
                    totalWidth += width;
                }
            }

            var hReg = new Regex("<!--HEADERS-->", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

            // The complete header block replaces each HEADERS placeholder in the template text.
            var content = await new StreamReader(stream, Encoding.UTF8).ReadToEndAsync();
            content = hReg.Replace(content, headers.ToString());

            var cells = new StringBuilder();
            // Item1 of the data row shows a running record number from sumRecordNumber over ID;
            // its fixed Ref values are rewritten later.
            cells.AppendLine($"<Item1 Ref=\"0\" ControlType=\"XRTableCell\" Name=\"tableCell17\" Weight=\"11989942\" Multiline=\"true\" " +
                $"TextAlignment=\"TopCenter\" Dpi=\"254\" Padding=\"2,2,0,0,96\">\r\n<Summary Ref=\"29\" Running=\"Report\" />\r\n" +
                $"<ExpressionBindings>\r\n<Item1 Ref=\"30\" Expression=\"sumRecordNumber([ID])\" PropertyName=\"Text\" EventName=\"BeforePrint\" />\r\n" +
                $"</ExpressionBindings>\r\n<StylePriority Ref=\"31\" UseTextAlignment=\"false\" />\r\n" +
                $"</Item1>");

            int c = 2;

            foreach (var f in fields.ExportedFields)
            {
                var width = _GetWidth(fieldWidth, f);
                var ft = f.GetFieldType();

                if (ft == CardholderField.FieldType.AccessLevel || ft == CardholderField.FieldType.Card)
                {
                    if (ft == CardholderField.FieldType.Card)
                    {
                        cells.AppendLine(_WriteCell(c++, f.FieldID ?? "", width));
                    }
                    else if (ft == CardholderField.FieldType.AccessLevel)
                    {
                        foreach (var tID in fields.Tenants)
                        {
                            // Access-level cells bind to FieldID plus the tenant ID, in the same
                            // order as the headers; for example, field 300 with tenant 5 binds
                            // F300_5.
                            cells.AppendLine(_WriteCell(c++, $"{f.FieldID}_{tID}", width));
                        }
                    }
                }
                else if (f.ID == 10001 || f.ID == 10002)
                {
                    // IDs 10001 and 10002 become picture cells, while the header loop emits
                    // ordinary headers for them, so the column counts still match.
                    cells.AppendLine(_WriteImage(c++, f.FieldID, width));
                }
                else
                {
                    cells.AppendLine(_WriteCell(c++, f.FieldID, width));
                }
            }

            var cReg = new Regex("<!--DATA-->", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            content = cReg.Replace(content, cells.ToString());

            // The table is never narrower than 1564.
            totalWidth = Math.Max(totalWidth, 1564);

            // Every occurrence of the literal 12552 anywhere in the template is replaced by the
            // total width, so the template must use that number only where this width belongs.
            content = Regex.Replace(content, "12552", $"{totalWidth}");

            MatchEvaluator evaluator = delegate(Match m)
            {
                return m.Result($"Ref=\"{index++}\"");
            };

            index = 0;
            // Renumbers every Ref="n" in document order starting at 0, so the Ref="0" values
            // written by the helpers, together with the template's own, become unique and
            // sequential; for example, three matches become 0, 1 and 2.
            Regex rgx2 = new Regex("Ref=\"\\d+\"", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
            content = rgx2.Replace(content, evaluator);

            return new MemoryStream(Encoding.UTF8.GetBytes(content));
        }

        /// <summary>
        /// An explicit entry in fieldWidth wins; otherwise the ID's high byte decides between 400
        /// and DefaultWidth.
        /// </summary>
        private static int _GetWidth(Dictionary<int, int> fieldWidth, CardholderField f)
        {
            if (fieldWidth.ContainsKey(f.ID))
            {
                return fieldWidth[f.ID];
            }

            // Examples: ID 300 (0x12C) gives group 0x100, width 400; ID 768 (0x300) has bit 0x100
            // set, width 400; ID 1024 (0x400) has neither bit, width 300; ID 100 gives group 0,
            // width 300.
            var group = f.ID & 0xFF00;

            if (group > 0)
            {
                if ((group & 0x100) == 0x100 || (group & 0x200) == 0x200)
                {
                    return 400;
                }
            }

            return DefaultWidth;
        }

        private static string _WriteHeader(int i, string headerName, int width)
        {
            var item = $"Item{i}";
            var w = width * K;
            // SecurityElement.Escape keeps &, <, > and quotes in field or tenant names from
            // breaking the XML attribute.
            return $"<{item} Ref=\"0\" ControlType=\"XRTableCell\" Name=\"tableHeaderCell{i}\" Weight=\"{w}\" " +
                $"Multiline=\"true\" Text=\"{SecurityElement.Escape(headerName)}\" TextAlignment=\"TopCenter\" Dpi=\"254\" Padding=\"2,2,0,0,96\">\r\n" +
                $"<StylePriority Ref=\"21\" UseTextAlignment=\"false\" />\r\n" +
                $"</{item}>";
        }

        /// <summary>
        /// Builds a text cell whose Text is bound to the fieldID expression when the row prints.
        /// </summary>
        private static string _WriteCell(int i, string fieldID, int width)
        {
            var item = $"Item{i}";
            var w = width * K;
            return $"<{item} Ref=\"0\" ControlType=\"XRTableCell\" Name=\"tableDataCell{i}\" Weight=\"{w}\" " +
                $"Multiline=\"true\" Dpi=\"254\" Padding=\"2,2,0,0,96\">\r\n" +
                $"<ExpressionBindings>\r\n" +
                $"<Item1 Ref=\"0\" Expression=\"{fieldID}\" PropertyName=\"Text\" EventName=\"BeforePrint\" />\r\n" +
                $"</ExpressionBindings>\r\n" +
                $"</{item}>";
        }

        /// <summary>
        /// Builds a table cell containing an XRPictureBox whose ImageSource is bound to [fieldID],
        /// with Squeeze sizing.
        /// </summary>
        private static string _WriteImage(int i, string fieldID, int width)
        {
            var item = $"Item{i}";
            var w = width * K;
            return $"<{item} Ref=\"0\" ControlType=\"XRTableCell\" Name=\"tableImageCell{i}\" Weight=\"{w}\" " +
                $"Multiline=\"true\" Dpi=\"254\" Padding=\"5,5,0,0,254\">" +
                $"<Controls>" +
                $"<Item1 Ref=\"0\" ControlType=\"XRPictureBox\" Name=\"pictureBox{i}\" Padding=\"0,0,0,0,254\" Sizing=\"Squeeze\" SizeF=\"251,247\" LocationFloat=\"0, 0\" Dpi=\"254\" BorderWidth=\"0\">" +
                $"<ExpressionBindings>" +
                $"<Item1 Ref=\"0\" Expression=\"[{fieldID}]\" PropertyName=\"ImageSource\" EventName=\"BeforePrint\" />" +
                $"</ExpressionBindings>" +
                $"<StylePriority Ref=\"0\" UsePadding=\"false\" UseBorderWidth=\"false\" />" +
                $"</Item1>" +
                $"</Controls>" +
                $"</{item}> ";
        }
    }
}
