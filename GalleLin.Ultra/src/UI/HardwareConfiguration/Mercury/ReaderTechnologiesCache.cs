/*
 * Keeps the client-side list of Mercury reader technologies in the global cache in step with the
 * server, and backs the tree form's load, save, tenant filter and delete actions. GetItems fills
 * the cache and binds a name-sorted view to it. Save and Delete first call the server, then change
 * the shared cache list. Deletion is meant to go through CheckEnableDelete first, which asks the
 * user and the server, and then Delete. Each server call is wrapped in form.LongTask Start and
 * Finish calls keyed by LongTaskType, and every path out of a call reaches Finish.
 */
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury;

public class ReaderTechnologiesCache(GlobalData globalData, ILoggerAdapter<ReaderTechnologiesCache> logger, IReaderTechnologies readerTechnologies) : CacheBase(globalData)
{
    private readonly ILoggerAdapter<ReaderTechnologiesCache> logger = logger;
    private readonly IReaderTechnologies readerTechnologies = readerTechnologies;
    /// <summary>
    /// Keys passed to form.LongTask so that each operation's Start and Finish calls pair up.
    /// </summary>
    private enum LongTaskType
    {
        SaveReaderTechnology,
        CheckDeleteReaderTechnology,
        DeleteReaderTechnology
    }

    internal async Task GetItems(ITreeForm form)
    {
        // This is the business-layer IReaderTechnologies resolved from the app's service provider,
        // not the injected server-client field; its GetList feeds GetServerData.
        var list = ((App)Application.Current).serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IReaderTechnologies>();
        await this.GetServerData(form, globalData, () => list.GetList(form.ContentHolder, form));
        // The flag is cleared while Source and sorting are replaced and set again only once both
        // are done.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<MercuryReaderTechnology>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    internal async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        var ReaderTechnologiesCache = globalData.Cache.Get<MercuryReaderTechnology>();
        MercuryReaderTechnology ctrl = (MercuryReaderTechnology)data;
        string nameExists = string.Empty;
        // The match ignores case and skips the item's own ID, so renaming in place is allowed. For
        // example, with cached "Prox" ID 5, saving "PROX" as ID 5 passes but as ID 7 is rejected.
        if (ReaderTechnologiesCache.Any(x => x.Name.ToLower() == ctrl.Name.ToLower() && x.ID != ctrl.ID))
        {
            nameExists = string.Format("Reader technology with name '{0}' already exists", ctrl.Name);
        }
        if (!string.IsNullOrEmpty(nameExists))
        {
            ThemedMessageBox.Show(caption: "Reader technology validation", messageBoxText: nameExists, button: MessageBoxButton.OK, defaultResult: MessageBoxResult.OK,
            parameters: new ThemedMessageBoxParameters(MessageBoxImage.Error)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
            return false;
        }
        form.LongTask.Start(LongTaskType.SaveReaderTechnology);
        try
        {
            // An ID of int.MaxValue marks an unsaved item: the server assigns the real ID and only
            // then is the item added to the cache. Existing items are only sent as an update.
            if (ctrl.ID == int.MaxValue)
            {
                ctrl.ID = await readerTechnologies.Add(ctrl);
                ctrl.IsFullObject = true;
                ReaderTechnologiesCache.Add(ctrl);
            }
            else
            {
                await readerTechnologies.Update(ctrl);
            }
            // Closes the current edit and opens another at once, so the object stays in edit mode
            // from its saved state.
            ctrl.EndEdit();
            ctrl.BeginEdit();
        }
        catch (Exception ex)
        {
            // The indicator is finished before the error is passed on, because the return here
            // skips the Finish after the try.
            form.LongTask.Finish(LongTaskType.SaveReaderTechnology);
            form.ContentHolder.RequestErrorParce(ex);
            return false;
        }
        form.LongTask.Finish(LongTaskType.SaveReaderTechnology);
        return true;
    }

    internal bool FilterreaderTechnologiesByTenant(object o, object a)
    {
        MercuryReaderTechnology s = o as MercuryReaderTechnology;
        Tenant t = a as Tenant;
        // Anything that is not the expected pair of types is let through rather than hidden.
        if (s == null || t == null)
        {
            return true;
        }
        // A tenant ID of int.MinValue shows every technology; otherwise only matching TenantID
        // values pass, for example tenant 3 shows only TenantID 3.
        return (s.TenantID == t.ID || t.ID == int.MinValue);
    }

    internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
    {
        if (ThemedMessageBox.Show(caption: "Reader technology deleting...", messageBoxText: "Do you really want to delete current reader technology?", button: MessageBoxButton.YesNo, defaultResult: MessageBoxResult.Yes,
                parameters: new ThemedMessageBoxParameters(MessageBoxImage.Question)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                }) != MessageBoxResult.Yes)
        {
            // Any answer but Yes stops here before any server call.
            return false;
        }
        form.LongTask.Start(LongTaskType.CheckDeleteReaderTechnology);
        try
        {
            // The server returns a text of users of this technology; an empty or whitespace result
            // means it may be deleted.
            string userReplacers = await readerTechnologies.CheckForDelete(data.ID);
            // Finished before the modal message so the indicator does not stay up while the dialog
            // is open.
            form.LongTask.Finish(LongTaskType.CheckDeleteReaderTechnology);
            if (!string.IsNullOrWhiteSpace(userReplacers))
            {
                ThemedMessageBox.Show(caption: "Reader technology deleting...", messageBoxText: "Current reader technology used by:" + Environment.NewLine + userReplacers,
                button: MessageBoxButton.OK, defaultResult: MessageBoxResult.OK,
                parameters: new ThemedMessageBoxParameters(MessageBoxImage.Error)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return false;
            }
            return true;
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.CheckDeleteReaderTechnology);
            form.ContentHolder.RequestErrorParce(ex);
            return false;
        }
    }

    internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        form.LongTask.Start(LongTaskType.DeleteReaderTechnology);
        try
        {
            // The cached instance is looked up before the server delete; if it is missing, First
            // throws, nothing is deleted, and the catch returns false.
            MercuryReaderTechnology remove = globalData.Cache.Get<MercuryReaderTechnology>().First(x => x.ID == data.ID);
            await readerTechnologies.Delete(data.ID);
            // The cache entry is removed only after the server delete has succeeded.
            globalData.Cache.Get<MercuryReaderTechnology>().Remove(remove);
            form.LongTask.Finish(LongTaskType.DeleteReaderTechnology);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.DeleteReaderTechnology);
            form.ContentHolder.RequestErrorParce(ex);
            return false;
        }
        return true;
    }
}
