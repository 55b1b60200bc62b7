/*
 * Themed window with two buttons: one opens a download link through the shell, the other closes
 * the window.
 */
using DevExpress.Xpf.Core;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace GalleLin.Ultra.UI.ModalWindows
{
  /// <summary>
  /// Interaction logic for DownloadVCRedist.xaml
  /// </summary>
  public partial class DownloadVCRedist : ThemedWindow
  {
    public DownloadVCRedist()
    {
      InitializeComponent();
    }

    private void DownloadFromMS_Click(object sender, RoutedEventArgs e)
    {
      string microsoftUrl = "https://aka.ms/vs/17/release/vc_redist.x64.exe";
      using (Process p = new Process())
      {
        // UseShellExecute lets the shell open the URL with its default handler, rather than
        // treating the URL as a path to an executable.
        p.StartInfo = new ProcessStartInfo { UseShellExecute = true, FileName = microsoftUrl };
        p.Start();
      }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      // Closing the window only dismisses it.
      Close();
    }
  }
}
