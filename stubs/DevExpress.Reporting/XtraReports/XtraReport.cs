// Stand-in for DevExpress.XtraReports.UI.XtraReport, DevExpress.XtraReports.Parameters.Parameter and
// ParameterCollection: a report with a name, named parameters, a data source and a layout. The stand-in has no
// report layout engine: loading a layout takes its parameters, and the exports write the data
// source's rows as one table (title, a header of the columns, one line per row) in the format asked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using ClosedXML.Excel;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : IDisposable
    {
        public string Name { get; set; }

        public ParameterCollection Parameters { get; } = new ParameterCollection();

        /// <summary>The rows: an enumerable of objects (their simple public properties are the columns) or of dictionaries (their keys are).</summary>
        public object DataSource { get; set; }

        /// <summary>Takes the layout's parameters (the elements under Parameters that have a Name); the rest of the layout is not read.</summary>
        public void LoadLayoutFromXml(Stream stream, bool throwOnError = false)
        {
            using var reader = new StreamReader(stream);
            string layout = reader.ReadToEnd();
            try
            {
                foreach (var item in XDocument.Parse(layout).Descendants("Parameters").Elements())
                {
                    string name = (string)item.Attribute("Name");
                    if (!string.IsNullOrEmpty(name) && !Parameters.Any(x => x.Name == name))
                        Parameters.Add(new Parameter { Name = name, Value = (string)item.Attribute("ValueInfo") });
                }
            }
            catch (System.Xml.XmlException) when (!throwOnError)
            {
            }
        }

        public void ExportToCsv(string path) => Export(path, ExportToCsv);
        public void ExportToPdf(string path) => Export(path, ExportToPdf);
        public void ExportToXlsx(string path) => Export(path, ExportToXlsx);
        public void ExportToXls(string path) => Export(path, ExportToXls);

        public void ExportToCsv(Stream stream)
        {
            var (columns, rows) = Table();
            using var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true);
            foreach (var line in new[] { columns }.Concat(rows))
                writer.WriteLine(string.Join(",", line.Select(Quote)));
        }

        public void ExportToXlsx(Stream stream)
        {
            var (columns, rows) = Table();
            using var workbook = new XLWorkbook();
            var sheet = workbook.Worksheets.Add("Report");
            sheet.Cell(1, 1).Value = Title;
            var all = new[] { columns }.Concat(rows).ToList();
            for (int r = 0; r < all.Count; r++)
                for (int c = 0; c < all[r].Length; c++)
                    sheet.Cell(r + 2, c + 1).Value = all[r][c];
            workbook.SaveAs(stream);
        }

        /// <summary>The same workbook as ExportToXlsx: the stand-in writes no BIFF (Excel 97) file.</summary>
        public void ExportToXls(Stream stream) => ExportToXlsx(stream);

        /// <summary>A PDF of text lines (title, header, rows, cells joined by " | "), Helvetica 9pt, 60 lines an A4 page.</summary>
        public void ExportToPdf(Stream stream)
        {
            var (columns, rows) = Table();
            // Long lines are wrapped at the page width (115 characters).
            var lines = new[] { Title, string.Empty }.Concat(new[] { columns }.Concat(rows).Select(x => string.Join(" | ", x)))
                .SelectMany(l => Enumerable.Range(0, Math.Max(1, (l.Length + 114) / 115)).Select(i => l.Substring(i * 115, Math.Min(115, l.Length - i * 115)))).ToList();
            var pages = new List<string>();
            for (int i = 0; i == 0 || i < lines.Count; i += 60)
                pages.Add("BT /F1 9 Tf 12 TL 30 810 Td\n" + string.Concat(lines.Skip(i).Take(60).Select(l => "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*\n")) + "ET");

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, n) => $"{4 + n * 2} 0 R")) + $"] /Count {pages.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            for (int n = 0; n < pages.Count; n++)
            {
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + n * 2} 0 R >>");
                objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(pages[n])} >>\nstream\n{pages[n]}\nendstream");
            }
            using var pdf = new MemoryStream();
            void Write(string s) { byte[] b = Encoding.Latin1.GetBytes(s); pdf.Write(b, 0, b.Length); }
            Write("%PDF-1.4\n");
            var offsets = new List<long>();
            for (int n = 0; n < objects.Count; n++)
            {
                offsets.Add(pdf.Position);
                Write($"{n + 1} 0 obj\n{objects[n]}\nendobj\n");
            }
            long xref = pdf.Position;
            Write($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n" + string.Concat(offsets.Select(o => $"{o:D10} 00000 n \n")));
            Write($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            pdf.Position = 0;
            pdf.CopyTo(stream);
        }

        public void Dispose()
        {
        }

        public override string ToString() => Name;

        private string Title => Parameters.FirstOrDefault(x => string.Equals(x.Name, "Title", StringComparison.OrdinalIgnoreCase))?.Value?.ToString() ?? Name;

        private static void Export(string path, Action<Stream> export)
        {
            using var file = File.Create(path);
            export(file);
        }

        private static string Quote(string value) =>
            value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";

        /// <summary>The columns and the rows' cells as text (properties kept out of JSON are no columns).</summary>
        private (string[] Columns, List<string[]> Rows) Table()
        {
            var items = (DataSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            if (items.FirstOrDefault() is IDictionary<string, object> first)
                return (first.Keys.ToArray(), items.Select(x => first.Keys.Select(k => Text(((IDictionary<string, object>)x).TryGetValue(k, out var v) ? v : null)).ToArray()).ToList());
            var properties = items.FirstOrDefault()?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType) && !p.GetCustomAttributes().Any(a => a.GetType().Name == "JsonIgnoreAttribute")).ToArray() ?? Array.Empty<PropertyInfo>();
            return (properties.Select(p => p.Name).ToArray(), items.Select(x => properties.Select(p => Text(p.GetValue(x))).ToArray()).ToList());
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        private static string Text(object value) => Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
    }
}
