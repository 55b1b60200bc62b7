/*
 * Lets the user pick a default printer, preselecting the stored setting or the system default
 * queue. Each selection change writes straight into Settings.Default; OK validates and saves it,
 * and Cancel restores the value captured when the dialog was built.
 */
using Badging.DataProvider.Common;
using Badging.DataProvider.Common.Validators;
using System.Printing;
using System.Windows;

using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace Badging.Common.Dialogs;

public partial class SettingsDialog : ThemedWindow
{
    /// <summary>
    /// Captured before _LoadSettings runs, so it holds the setting as it stood on open.
    /// </summary>
    private readonly string _originalPrinter = Settings.Default.DefaultPrinter;

    public SettingsDialog()
    {
        InitializeComponent();

        _LoadSettings();
    }

    private void _LoadSettings()
    {
        if (!string.IsNullOrEmpty(Settings.Default.DefaultPrinter))
        {
            _PrinterSelection.SelectedValue = Settings.Default.DefaultPrinter;
        }
        else
        {
            // No stored printer, so fall back to the local print server's default queue name.
            var dp = LocalPrintServer.GetDefaultPrintQueue();
            if (dp is not null)
                _PrinterSelection.SelectedValue = dp.Name;
        }
    }
    private void _CancelButton_Click(object sender, RoutedEventArgs e)
    {
        // Selections have already changed the in-memory setting, so Cancel must put the captured
        // value back.
        Settings.Default.DefaultPrinter = _originalPrinter;
        DialogResult = false;
    }

    private void _OkButton_Click(object sender, RoutedEventArgs e)
    {
        ValidationHelper.Validate(this);

        // An invalid form leaves the dialog open and nothing saved.
        if (!ValidationHelper.IsValid(this))
            return;

        Settings.Default.Save();

        DialogResult = true;
    }

    private void _PrinterSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only string items are copied into the setting; other selections leave it unchanged until
        // OK saves.
        if (_PrinterSelection.SelectedItem is not null && _PrinterSelection.SelectedItem is string)
        {
            Settings.Default.DefaultPrinter = (string)_PrinterSelection.SelectedItem;
        }
    }
}
