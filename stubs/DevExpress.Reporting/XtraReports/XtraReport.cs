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

        /// <summary>A PDF of text lines (title, header, rows, cells joined by " | "), written by the SelectPdf stand-in's text PDF.</summary>
        public void ExportToPdf(Stream stream)
        {
            var (columns, rows) = Table();
            var lines = new[] { Title, string.Empty }.Concat(new[] { columns }.Concat(rows).Select(x => string.Join(" | ", x)));
            new SelectPdf.PdfDocument(lines).Save(stream);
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
