/*
 * Dialog that asks for an e-mail address: it trims the input, rejects an empty value, checks the
 * format by parsing it with MailAddress and shows any problem in a themed message box. It closes
 * with DialogResult true only when the address passes both checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;


namespace GalleLin.Ultra.UI.Settings;

/// <summary>
/// Interaction logic for AskEmail.xaml
/// </summary>
public partial class AskEmail
{
    public AskEmail()
    {
        InitializeComponent();
        EMail.Focus();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        var mail = EMail.Text.Trim();
        // The trimmed text is written back, so the box and any later read of EMail.Text hold it
        // without surrounding spaces.
        EMail.Text = mail;

        // Empty input gets its own message before it is parsed.
        if (string.IsNullOrEmpty(mail))
        {
            ThemedMessageBox.Show(Title, "E-Mail is empty.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Information) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner });
            return;
        }

        var error = IsValid(mail);
        if (!string.IsNullOrEmpty(error))
        {
            ThemedMessageBox.Show(Title, error, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Information) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner });
            return;
        }

        // DialogResult true tells the ShowDialog caller the address was accepted.
        DialogResult = true;
        Close();
    }

    /// <summary>
    /// Проверка e-mail адреса на правильность
    /// </summary>
    /// <returns>Пустая строка, если адрес корректен, иначе текст ошибки</returns>
    public string IsValid(string emailaddress)
    {
        // Parsing is the check: "abc" throws a FormatException whose message is returned, while a
        // valid address returns an empty string.
        try
        {
            new System.Net.Mail.MailAddress(emailaddress);
            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }
}
