/*
 * Code-behind for the control that lists component versions and lets the user upload an upgrade
 * package. On load it finds its parent tree form, hides that form's edit buttons and list, and
 * hides the upgrade button on the Windows platform or in multi-customer mode. The upgrade handler
 * picks a .msi or .tar file by platform and uploads it. It then asks IUpdate to start the update
 * with the uploaded file name and hands the returned path to App.RunUpgrade.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.BLOB;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.Update;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.Diagnostics;

namespace GalleLin.Ultra.UI.Diagnostics
{
  /// <summary>
  /// Interaction logic for ComponentVersions.xaml
  /// </summary>
  public partial class ComponentVersions : UserControl, IUIType, IGetDataContext
  {
    /// <summary>
    /// Set in Loaded and cleared in Unloaded; it stays null when no parent ITreeForm is found.
    /// </summary>
    private ITreeForm form;
    private readonly GlobalData globalData;
    private readonly IServiceProvider serviceProvider;

    /// <summary>
    /// DiagnosticsCache.ComponentVersion_PreLoadCache sets its Source and sorts its view.
    /// </summary>
    public CollectionViewSource VersionSource { get; set; }

    /// <summary>
    /// Keys for form.LongTask; AllLogoff covers the StartUpdate call.
    /// </summary>
    public enum LongTaskType
    {
      UploadMsi,
      AllLogoff,
      StartUpgrade
    }

    /// <summary>
    /// Starts at 0.0 and only grows, as TextBlock_SizeChanged shows.
    /// </summary>
    public static readonly DependencyProperty NameColumnMinWidthProperty = DependencyProperty.Register("NameColumnMinWidth", typeof(double), typeof(ComponentVersions), new PropertyMetadata(0.0));
    public double NameColumnMinWidth
    {
      get { return (double)GetValue(NameColumnMinWidthProperty); }
       set { SetValue(NameColumnMinWidthProperty, value); }
    }

    public ComponentVersions(GlobalData globalData, IServiceProvider serviceProvider)
    {
      this.globalData = globalData;
      this.serviceProvider = serviceProvider;
      VersionSource = new CollectionViewSource();

      InitializeComponent();
    }

    private void ComponentVersions_Loaded(object sender, RoutedEventArgs e)
    {
      // Looks up the hosting ITreeForm; when there is none, the button setup below is skipped.
      form = Extentions.ContentExtention.FindParent<ITreeForm>(this);
      if (form == null)
        return;

      form.ShowHideButtons(this);
      form.DeleteButtonControl.Visibility = Visibility.Collapsed;
      form.NewButtonControl.Visibility = Visibility.Collapsed;
      form.CancelButtonControl.Visibility = Visibility.Collapsed;
      form.SaveButtonControl.Visibility = Visibility.Collapsed;
      form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);

      if(globalData.WindowsPlatform || globalData.MultiCustomerMode == true)
      {
        UpgradeButton.Visibility = Visibility.Collapsed;
      }
    }

    private void ComponentVersions_Unloaded(object sender, RoutedEventArgs e)
    {
      form = null;
    }

    /// <summary>
    /// Keeps the largest width seen so far. For example, widths 80, 120 and 90 leave 120, so
    /// NameColumnMinWidth never shrinks.
    /// </summary>
    private void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if(e.NewSize.Width > NameColumnMinWidth)
        NameColumnMinWidth = e.NewSize.Width;
    }

    public UIInterface UIType
    {
      get { return UIInterface.ComponentVersions; }
    }

    public BaseHardwareClass GetDataContext()
    {
      // Each call returns a new object with ID 1 and HasChanges false.
      return new BaseHardwareClass { ID = 1, HasChanges = false };
    }

    private async void UpgradeButton_Clicked(object sender, RoutedEventArgs e)
    {
      // The field is copied to a local so the same form is used across the awaits, even if
      // Unloaded sets the field to null meanwhile.
      var form = this.form;
      var dlg = new OpenFileDialog();
      if (globalData.WindowsPlatform)
      {
        // Set filter for file extension and default file extension 
        dlg.DefaultExt = ".msi";
        dlg.Filter = "Windows installer package (*.msi)|*.msi";
      }
      else
      {
        dlg.DefaultExt = ".tar";
        dlg.Filter = "Tar archive (*.tar)|*.tar";
      }

      // Display OpenFileDialog by calling ShowDialog method 
      var result = dlg.ShowDialog();

      // ShowDialog returns a bool?, and only an explicit true, meaning a file was chosen, goes on.
      if (result == true)
      {
        var string_filename = dlg.FileName;

        form.LongTask.Start(LongTaskType.UploadMsi);

        FileUploadResult fres = null;
        try
        {
          var instance = serviceProvider.GetService<IFileUploader>();
          // The upload result's filename is what StartUpdate receives below.
          fres = await instance.UploadFile(string_filename, DownloadFileType.Msi);
        }
        catch (System.Exception ex)
        {
          form.LongTask.Finish(LongTaskType.UploadMsi);

          Extentions.HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);

          return;
        }

        // AllLogoff starts before UploadMsi finishes, so at no moment between the two steps is
        // neither task running.
        form.LongTask.Start(LongTaskType.AllLogoff);

        form.LongTask.Finish(LongTaskType.UploadMsi);

        var file_path = string.Empty;
        try
        {
          var update = serviceProvider.GetService<IUpdate>();

          file_path = await update.StartUpdate(fres.filename);
          // A null or empty path counts as failure, just like an exception: an error box is shown
          // and RunUpgrade is not reached.
          if(string.IsNullOrEmpty(file_path))
          {
            ThemedMessageBox.Show("Component Versions", string.Format("Start update failed."), MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                          Owner = Window.GetWindow(form.ContentHolder),
                          ShowActivated = true,
                          AllowTextSelection = true,
                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
            return;
          }
        }
        catch
        {
          ThemedMessageBox.Show("Component Versions", string.Format("Start update failed."), MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                          Owner = Window.GetWindow(form.ContentHolder),
                          ShowActivated = true,
                          AllowTextSelection = true,
                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
          return;
        }
        finally
        {
          // Runs on success and after either failure return, so AllLogoff is always finished.
          form.LongTask.Finish(LongTaskType.AllLogoff);
        }

        ((App)Application.Current).RunUpgrade(file_path);
      }

    }
  }
}
