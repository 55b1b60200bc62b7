/*
 * Parses a browser URL typed into this dialog into a server host and a site name. On success it
 * closes with DialogResult true so the caller can read ServerHost and SiteName. An empty URL, one
 * without a site segment or one the Uri constructor rejects shows an error box and leaves the
 * dialog open.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.ExternalSystems.Tableau;

/// <summary>
/// Interaction logic for UrlParser.xaml
/// </summary>
public partial class UrlParser
{
    /// <summary>
    /// Assigned as soon as the URL parses, so it can change even when the site name is not found.
    /// </summary>
    public string ServerHost { get; private set; } = string.Empty;

    public string SiteName { get; private set; } = string.Empty;

    /// <summary>
    /// Backing store for BrowserUrl, defaulting to empty so the first OK click reports an empty
    /// URL.
    /// </summary>
    public static readonly DependencyProperty BrowserUrlProperty = DependencyProperty.Register("BrowserUrl", typeof(string), typeof(UrlParser), new PropertyMetadata(string.Empty));

    public string BrowserUrl
    {
        get
        {
            return (string)GetValue(BrowserUrlProperty);
        }
        set
        {
            SetValue(BrowserUrlProperty, value);
        }
    }

    public UrlParser()
    {
        InitializeComponent();
    }

    private void CloseButton_Clicked(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void OKButton_Clicked(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(BrowserUrl))
        {
            ThemedMessageBox.Show("Browser Url parser", "Browser url is empty", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Hand)
            {
                Owner = this,
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
            return;
        }
        try
        {
            Uri uri = new Uri(BrowserUrl);
            ServerHost = uri.Host;
            string value = "site/";
            // The site name is read from the fragment only, which keeps its leading '#', so a
            // match is never at 0 and num > 0 rules out "not found".
            int num = uri.Fragment.IndexOf(value);
            int num2 = num;
            if (num > 0)
            {
                num += value.Length;
                // For "#/site/Sales/views/x", "site/" is at 2, num becomes 7, the next '/' is at
                // 12, giving "Sales".
                num2 = uri.Fragment.IndexOf('/', num);
            }
            // Fails when nothing follows the site name or no closing slash exists (num2 is -1).
            if (num2 > num && num > 0)
            {
                SiteName = uri.Fragment.Substring(num, num2 - num);
                base.DialogResult = true;
                Close();
            }
            else
            {
                ThemedMessageBox.Show("Browser Url parser", "Url cannot be parsed", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Hand)
                {
                    Owner = this,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            }
        }
        catch (Exception ex)
        {
            // Shows the exception text, for example when the URL is relative or malformed.
            ThemedMessageBox.Show("Browser Url parser", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Hand)
            {
                Owner = this,
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
        }
    }
}
