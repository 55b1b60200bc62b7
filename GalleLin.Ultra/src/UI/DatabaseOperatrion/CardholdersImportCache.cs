/*
 * Import and Delete follow the same steps. Each ends the settings edit, uploads the local file and
 * puts the uploaded name into the settings for the server call. It then restores the local path
 * and passes the server's answer to Monitor. Monitor either reports that the previous run is still
 * going, or registers a monitor item with the main window whose callback finishes the LongTask. So
 * after a successful start the LongTask stays open past the method's return, while on any
 * exception it is finished at once.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
  /// <summary>
  /// Cardholders import and delete by file: the file is uploaded, the server runs the operation as
  /// a long operation, and the long task monitor reports its end.
  /// </summary>
  public class CardholdersImportCache : CacheBase
  {
    private readonly IServiceProvider serviceProvider;

    public CardholdersImportCache(GlobalData globalData, IServiceProvider serviceProvider) :
      base(globalData)
    {
      this.serviceProvider = serviceProvider;
    }

    /// <summary>
    /// These are the keys that pair LongTask.Start with the Finish in the catch, in Monitor or in
    /// the monitor callback.
    /// </summary>
    enum LongTaskType { Import, Delete }

    public async Task<bool> Import(ITreeForm form, IBaseClass data)
    {
      // The settings type is checked before the LongTask starts, so this early false leaves
      // nothing to finish.
      if (data is not CardholdersImportSettings settings)
        return false;

      form.LongTask.Start(LongTaskType.Import);
      try
      {
        // The open edit is ended and a new one begun before the upload, so the values used below
        // are the ones that were edited.
        data.EndEdit();
        data.BeginEdit();
        // The server reads the uploaded copy; the settings keep the operator's own path.
        var localPath = settings.FilePath;
        var uploaded = await serviceProvider.GetRequiredService<IFileUploader>().UploadFile(localPath, DownloadFileType.CardholdersImport);
        bool started;
        try
        {
          // The server is given the uploaded name: a local path "a.csv" uploaded as "x" is sent as
          // "x".
          settings.FilePath = uploaded.filename;
          started = await serviceProvider.GetRequiredService<ICardholderImportExport>().Import(settings);
        }
        finally
        {
          // The finally puts "a.csv" back even when Import throws, and the outer catch then
          // reports the error.
          settings.FilePath = localPath;
        }
        return Monitor(form, started, LongTaskType.Import, LongOperationInfo.LongOperationType.CardHolderImport,
          "Import cardholders", "Import cardholders successfully completed.");
      }
      catch (Exception e)
      {
        // This runs when the upload, the server call or Monitor throws. No monitor callback is
        // registered then, so the LongTask is finished here.
        form.LongTask.Finish(LongTaskType.Import);
        HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
        return false;
      }
    }

    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
      if (data is not CardholdersDeleteSettings settings)
        return false;

      form.LongTask.Start(LongTaskType.Delete);
      try
      {
        data.EndEdit();
        data.BeginEdit();
        var localPath = settings.FileName;
        // Delete uses FileName rather than FilePath, and uploads with the CardholdersDelete file
        // type.
        var uploaded = await serviceProvider.GetRequiredService<IFileUploader>().UploadFile(localPath, DownloadFileType.CardholdersDelete);
        bool started;
        try
        {
          settings.FileName = uploaded.filename;
          started = await serviceProvider.GetRequiredService<ICardholderImportExport>().Delete(settings);
        }
        finally
        {
          settings.FileName = localPath;
        }
        return Monitor(form, started, LongTaskType.Delete, LongOperationInfo.LongOperationType.CardHolderDelete,
          "Delete cardholders", "Delete cardholders successfully completed.");
      }
      catch (Exception e)
      {
        form.LongTask.Finish(LongTaskType.Delete);
        HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
        return false;
      }
    }

    /// <summary>
    /// A started operation is watched until it ends; the server refuses a second one while the
    /// first runs.
    /// </summary>
    private bool Monitor(ITreeForm form, bool started, LongTaskType task, LongOperationInfo.LongOperationType operation, string caption, string successMessage)
    {
      // False from the server means nothing was started, so the LongTask is finished now. The
      // message is built from the caption: "Import cardholders" gives "Previous import cardholders
      // has not completed."
      if (!started)
      {
        form.LongTask.Finish(task);
        ThemedMessageBox.Show(caption, $"Previous {caption.ToLower()} has not completed.",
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

      ((IMainWindow)Application.Current.MainWindow).LongTaskMonitorHelper.StartLongTaskMonitor(
        new LongOperationMonitorItem()
        {
          CallBack = (info, param) => form.LongTask.Finish(task),
          DisableAllCall = false,
          OperationType = operation,
          SuccessMessage = successMessage
        });
      // True means only that monitoring has begun. The LongTask finishes later, when the monitor
      // invokes the callback.
      return true;
    }
  }
}
