/*
 * Loads the controller owner customer option once, caches it, and shows it as the single item of a
 * tree form's list, then writes edits back to the server. Get fetches only while the cache is
 * empty and renames the fetched object to a display label. Save swaps the name to the option
 * identifier for the server call and restores the label afterwards. Both methods bracket their
 * server call with a LongTask Start and Finish of their own kind, and report failures through
 * HttpExceptionParcer.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
  public class ControllerOwnerSettingsCache(
    ILoggerAdapter<ControllerOwnerSettingsCache> logger,
    ICustomerSettings customerSettings,
    GlobalData globalData)
    : CacheBase(globalData)
  {
    /// <summary>
    /// Holds the fetched option for the life of this cache object; null means it has not loaded
    /// yet, or the last load failed.
    /// </summary>
    private GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass ControllerOwnerCache;
    const string LabelText = "Controller Owner ID";

    private enum LongTaskType
    {
      LoadControllerOwner,
      SaveControllerOwner
    }

    public async Task Get(ITreeForm form)
    {
      if( ControllerOwnerCache == null )
      {
        form.LongTask.Start( LongTaskType.LoadControllerOwner );
        try
        {
          // The server object's name is overwritten with LabelText before EndEdit, so the list
          // shows the label rather than the stored name.
          ControllerOwnerCache = await customerSettings.CustomerOption_Get(GalleLin.Common.CustomerOption.ControllerOwnerID);
          ControllerOwnerCache.Name = LabelText;
          ControllerOwnerCache.EndEdit();
        }
        catch( Exception ex )
        {
          // Clearing the cache after a failed fetch makes the next Get try the server again
          // instead of showing a half-loaded object.
          ControllerOwnerCache = null;
          form.LongTask.Finish( LongTaskType.LoadControllerOwner );
          HttpExceptionParcer.RequestErrorParce( form.ContentHolder, ex, null );
          return;
        }

        form.LongTask.Finish( LongTaskType.LoadControllerOwner );
      }

      // A fresh one-item collection is built on each call, even when the object came from the
      // cache.
      ObservableCollection<GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass> ItemsSourceSource = new ObservableCollection<GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass>();
      ItemsSourceSource.Add(ControllerOwnerCache);
      form.ItemsSortedSource.Source = ItemsSourceSource;
    }


    internal async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
      form.LongTask.Start(LongTaskType.SaveControllerOwner);
      try
      {
        // The server call gets the option identifier as the name. The finally block puts the label
        // back whether the save succeeds or throws.
        data.Name = GalleLin.Common.CustomerOption.ControllerOwnerID.ToString();
        await customerSettings.CustomerOption_Save(( GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass ) data);
      }
      catch( Exception ex )
      {
        form.LongTask.Finish(LongTaskType.SaveControllerOwner);
        HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
        return false;
      }
      finally
      {
        // This also runs on the error path after the catch block returns, so the object on screen
        // never keeps the identifier as its name.
        data.Name = LabelText;
      }

      (( GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass ) data).EndEdit();
      (( GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass ) data).BeginEdit();

      // EndEdit followed by BeginEdit runs only after a successful save.
      form.LongTask.Finish(LongTaskType.SaveControllerOwner);
      return true;
    }
  }
}
