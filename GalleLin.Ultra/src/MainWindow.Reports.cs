/*
 * Opens the single reports pane from six report commands. Each handler forwards its command, with
 * the parameter read as a string, to OpenReports. OpenReports makes no rights check and stops when
 * the first ShowLayoutDocument call returns non-null. Otherwise it takes a list of elements and a
 * selected index from GetContent and passes both on to ShowLayoutDocument.
 */
using DevExpress.Xpf.Docking;
using System.Collections.Generic;
using System.Windows.Input;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra
{
    public partial class MainWindow
    {
        /// <summary>
        /// The six handlers differ only in which command reaches them. A parameter that is not a
        /// string arrives as null.
        /// </summary>
        private async void OpenCardholderReports(object sender, ExecutedRoutedEventArgs e)
        {
            await OpenReports(e.Parameter as string, e.Command);
        }

        private async void OpenConfigurationReports(object sender, ExecutedRoutedEventArgs e)
        {
            await OpenReports(e.Parameter as string, e.Command);
        }

        private async void OpenEventReports(object sender, ExecutedRoutedEventArgs e)
        {
            await OpenReports(e.Parameter as string, e.Command);
        }

        private async void OpenStatusReports(object sender, ExecutedRoutedEventArgs e)
        {
            await OpenReports(e.Parameter as string, e.Command);
        }

        private async void OpenMusterTracReports(object sender, ExecutedRoutedEventArgs e)
        {
            await OpenReports(e.Parameter as string, e.Command);
        }

        private async void OpenVisitorsReports(object sender, ExecutedRoutedEventArgs e)
        {
            await OpenReports(e.Parameter as string, e.Command);
        }

        private async Task OpenReports(string cmdParameter, ICommand Command)
        {
            if (await this.ShowLayoutDocument(OpenedWindowTypes.Reports, null) != null)
                return;

            // This GetContent overload yields a collection, which is cast to
            // List<TreeFormElement>, and an index through selectedItem. The index is handed to
            // ShowLayoutDocument together with that list, so both must refer to the same list.
            var content = GetContent(OpenedWindowTypes.Reports, Command, out int selectedItem);
            if (content == null)
                return;

            await this.ShowLayoutDocument((List<TreeFormElement>)content, OpenedWindowTypes.Reports, null, selectedItem);
        }
    }
}
