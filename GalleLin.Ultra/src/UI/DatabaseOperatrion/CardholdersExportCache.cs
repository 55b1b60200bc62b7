/*
 * Runs a cardholder export started from a tree form. It loads the cardholder field list into this
 * cache, asks the exporter to start an export, and registers a long-operation monitor whose
 * callback collects the result. A form long task is started for the export. A refused request or
 * an exception finishes that task at once, while an accepted one leaves it to the monitor
 * callback. When the callback gets a context, DownloadExportedFile moves onto the application
 * dispatcher, asks the user for a zip path, downloads the file there and reports success.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using System;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
  public class CardholdersExportCache : CacheBase
  {
    private readonly IServiceProvider serviceProvider;

    public CardholdersExportCache(GlobalData globalData, IServiceProvider serviceProvider) :
      base(globalData)
    {
      this.serviceProvider = serviceProvider;
    }

    enum LongTaskType { Export }

    public Task PreLoadCache(ITreeForm form)
    {
      ICardholderFields cardholderFields = serviceProvider.GetService<ICardholderFields>();
      return DataReceiverHelper.GetServerData(this,
        form, globalData, () => cardholderFields.GetList(form.ContentHolder, form));
    }

    public async Task<bool> Export(ITreeForm form, IBaseClass data)
    {
      // Any data that is not CardholdersExportSettings returns false before a long task is
      // started, so there is nothing to finish.
      CardholdersExportSettings settings = data as CardholdersExportSettings;
      if(settings == null)
        return false;

      form.LongTask.Start(LongTaskType.Export);
      try
      {
        // Ending and then reopening the edit session settles pending changes in the settings
        // object before it is handed to the exporter, and leaves it editable afterwards.
        data.EndEdit();
        data.BeginEdit();
        ICardholderImportExport exporter = serviceProvider.GetService<ICardholderImportExport>();
        // A false result is treated as an earlier export still running, which is what the message
        // in the else branch tells the user.
        if (await exporter.Export(settings))
        {
          ((IMainWindow)Application.Current.MainWindow).LongTaskMonitorHelper.StartLongTaskMonitor(
          new LongOperationMonitorItem()
          {
            CallBack = (LongOperationInfo info, object param) =>
            {
              // The long task ends when the monitor reports back, whether or not a context
              // arrives. The context is used as the server file name to download.
              form.LongTask.Finish(LongTaskType.Export);
              if (info != null && info.Context != null)
              {
                // The download is not awaited. DownloadExportedFile catches and reports its own
                // errors once it runs on the dispatcher.
                _ = Task.Run(async () =>
                {
                  await DownloadExportedFile(form, info.Context);
                });
              }
            },
            DisableAllCall = false,
            OperationType = LongOperationInfo.LongOperationType.CardHolderExport
          });
        }
        else
        {
          form.LongTask.Finish(LongTaskType.Export);
          ThemedMessageBox.Show(
            "Export cardholders",
            "Previous export cardholders has not completed.",
            MessageBoxButton.OK, MessageBoxResult.OK,
            new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
            {
              Owner = Window.GetWindow(form.ContentHolder),
              ShowActivated = true,
              AllowTextSelection = true,
              WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
          return false;
        }
      }
      catch (Exception e)
      {
        form.LongTask.Finish(LongTaskType.Export);
        HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
        return false;
      }

      // True means the export was accepted and the monitor registered, not that the file has been
      // downloaded.
      return true;
    }

    private async Task DownloadExportedFile(ITreeForm form,string filename)
    {
      // The save dialog needs the UI thread. From a pool thread the method queues itself on the
      // dispatcher and returns at once, and exceptions from that queued call are reported there.
      if (!Application.Current.Dispatcher.CheckAccess())
      {
        Application.Current.Dispatcher.BeginInvoke(async () =>
        {
          try
          {
            await DownloadExportedFile(form, filename);
          }
          catch (Exception e)
          {
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
          }
        });
        return;
      }

      if (string.IsNullOrEmpty(filename))
        return;

      SaveFileDialog dlg = new SaveFileDialog()
      {
        Title = "Export Cardholders",
        DefaultExt = ".zip",
        Filter = "Zip files (*.zip)|*.zip|All files (*.*)|*.*"
      };

      // If the dialog is cancelled or closed, nothing is downloaded and no message is shown.
      if (dlg.ShowDialog() != true)
      {
        return;
      }

      IFileUploader fileUploader = serviceProvider.GetService<IFileUploader>();
      await fileUploader.DownloadFile(filename, DownloadFileType.CardholdersExport, dlg.FileName, true);

      // The success message is queued on the form's dispatcher, after the awaited download has
      // finished.
      form.ContentHolder.Dispatcher.BeginInvoke(() => ThemedMessageBox.Show(
        "Cardholders export",
        "Export cardholders successfully completed.",
        MessageBoxButton.OK, MessageBoxResult.OK,
        new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
        {
          Owner = Window.GetWindow(form.ContentHolder),
          ShowActivated = true,
          AllowTextSelection = true,
          WindowStartupLocation = WindowStartupLocation.CenterOwner
        }));
    }
  }
}
