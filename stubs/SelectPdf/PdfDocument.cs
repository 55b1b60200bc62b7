// Stand-in for SelectPdf.PdfDocument (package Select.HtmlToPdf): a document of text lines written as a PDF
// with the standard Helvetica font, A4 pages.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SelectPdf
{
    public class PdfDocument
    {
        private const int LinesPerPage = 60;
        private const int CharsPerLine = 95;
        private readonly List<string> lines = new List<string>();

        /// <summary>
        /// Holds only plain text lines cut at 95 characters, whereas SelectPdf's document holds
        /// pages laid out from the HTML with its fonts, images and styles.
        /// </summary>
        public PdfDocument(IEnumerable<string> textLines)
        {
            foreach (string line in textLines.Select(x => x.Trim()))
            {
                // Long lines are wrapped at the page width.
                for (int i = 0; i == 0 || i < line.Length; i += CharsPerLine)
                {
                    lines.Add(line.Substring(i, System.Math.Min(CharsPerLine, line.Length - i)));
                }
            }
        }

        public void Save(string fileName)
        {
            using var file = File.Create(fileName);
            Save(file);
        }

        public void Save(Stream output)
        {
            var pages = new List<string>();
            for (int i = 0; i == 0 || i < lines.Count; i += LinesPerPage)
            {
                var content = new StringBuilder("BT /F1 10 Tf 12 TL 50 800 Td\n");
                foreach (string line in lines.Skip(i).Take(LinesPerPage))
                {
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                }
                pages.Add(content.Append("ET").ToString());
            }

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
                objects.Add($"<< /Length {Latin1.GetByteCount(pages[n])} >>\nstream\n{pages[n]}\nendstream");
            }

            using var stream = new MemoryStream();
            void Write(string s) { byte[] b = Latin1.GetBytes(s); stream.Write(b, 0, b.Length); }
            Write("%PDF-1.4\n");
            var offsets = new List<long>();
            for (int n = 0; n < objects.Count; n++)
            {
                offsets.Add(stream.Position);
                Write($"{n + 1} 0 obj\n{objects[n]}\nendobj\n");
            }
            long xref = stream.Position;
            Write($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (long offset in offsets)
            {
                Write($"{offset:D10} 00000 n \n");
            }
            Write($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            stream.Position = 0;
            stream.CopyTo(output);
        }

        public void Close()
        {
            lines.Clear();
        }

        /// <summary>
        /// Characters outside Latin-1 are written as '?' in Helvetica, whereas SelectPdf shows any
        /// Unicode text that the page renders.
        /// </summary>
        private static Encoding Latin1 => Encoding.Latin1;

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
