/*
 * Builds a report through the application's ReportRunner service and shows it in a print preview
 * window for the calling window. RunReport names the report after its type, with characters
 * invalid in file names removed, and copies that name into a Title parameter. It then hides
 * several preview toolbar items and hooks Preview_Closed, which disposes the report once the
 * preview closes.
 */
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ReportCommon;

namespace GalleLin.Ultra.Extentions
{
    public static class ReportRunnerExtension
    {
        public static async Task RunReport(this System.Windows.Window window, ReportType reportType, Dictionary<string, object> filters)
        {
            try
            {
                // Requires Application.Current to be the App with ReportRunner registered;
                // GetRequiredService throws otherwise, and that exception, like any from
                // GetReport, reaches the caller.
                XtraReport report = await (System.Windows.Application.Current as App).serviceProvider.GetRequiredService<ReportRunner>().GetReport(reportType, filters);
                // Characters invalid in file names are stripped from the type name, so "A/B:C"
                // becomes "ABC".
                report.Name = RemoveInvalidFileNameChars(reportType.Name);
                foreach (DevExpress.XtraReports.Parameters.Parameter parameter in report.Parameters)
                {
                    // The comparison ignores case, so "title" and "TITLE" also match; only the
                    // first matching parameter is set.
                    if (String.Compare(parameter.Name, "Title", true) == 0)
                    {
                        parameter.Value = report.Name;
                        break;
                    }
                }
                // The preview title uses the unsanitized type name. If the preview is not a
                // DocumentPreviewWindow, the cast yields null and no customisation or disposal
                // hook is attached.
                DocumentPreviewWindow prev = PrintHelper.ShowPrintPreview(window, report, reportType.Name) as DocumentPreviewWindow;
                if (prev != null)
                {
                    prev.Closed += Preview_Closed;
                    prev.Icon = window.Icon;
                    prev.ShowInTaskbar = true;
                    prev.PreviewControl.AutoShowDocumentMap = false;
                    prev.PreviewControl.AutoShowParametersPanel = false;
                    prev.PreviewControl.ShowPageMargins = false;
                    // Each toolbar item is removed by its element name, so these strings must
                    // match the preview's bar item names for the removal to take effect.
                    prev.PreviewControl.ActualCommandProvider.Actions.Add(new DevExpress.Xpf.Bars.RemoveAction() { ElementName = "bSave" });
                    prev.PreviewControl.ActualCommandProvider.Actions.Add(new DevExpress.Xpf.Bars.RemoveAction() { ElementName = "bOpen" });
                    prev.PreviewControl.ActualCommandProvider.Actions.Add(new DevExpress.Xpf.Bars.RemoveAction() { ElementName = "bDocumentMap" });
                    prev.PreviewControl.ActualCommandProvider.Actions.Add(new DevExpress.Xpf.Bars.RemoveAction() { ElementName = "bWatermark" });
                    prev.PreviewControl.ActualCommandProvider.Actions.Add(new DevExpress.Xpf.Bars.RemoveAction() { ElementName = "bParameters" });
                }
            }
            catch
            {
                throw;
            }
        }
        
        private static String RemoveInvalidFileNameChars(String filename)
        {
            if (String.IsNullOrEmpty(filename))
            {
                return String.Empty;
            }
                
            // Each invalid character is removed in turn from the running string.
            return Path.GetInvalidFileNameChars().Aggregate(filename, (cur, c) => cur.Replace(c.ToString(), String.Empty));
        }
        
        private static void Preview_Closed(object sender, EventArgs e)
        {
            if (!(sender is DocumentPreviewWindow))
            {
                return;
            }

            DocumentPreviewWindow prev = (DocumentPreviewWindow)sender;
            // Detaching first means the handler runs only once for each preview.
            prev.Closed -= Preview_Closed;
            // Disposes the report built in RunReport once its preview closes; any other document
            // source is left alone.
            if (prev.PreviewControl.DocumentSource is XtraReport)
            {
                (prev.PreviewControl.DocumentSource as XtraReport).Dispose();
            }
        }
    }
}
