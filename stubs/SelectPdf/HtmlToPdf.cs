// Stand-in for SelectPdf.HtmlToPdf (package Select.HtmlToPdf): no HTML layout engine is at hand, so the
// converter takes the text of the HTML (line breaks kept at block ends) and lays it out as plain lines.
using System.Net;
using System.Text.RegularExpressions;

namespace SelectPdf
{
    public class HtmlToPdf
    {
        public PdfDocument ConvertHtmlString(string htmlString)
        {
            string text = Regex.Replace(htmlString ?? string.Empty, @"<(script|style|head)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|tr|li|h[1-6]|table)\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</t[dh]\s*>", "  ", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));
            return new PdfDocument(text.Split('\n'));
        }
    }
}
