/*
 * Loads, validates, saves and deletes tenants for a tree-based editing form, and keeps the Tenant
 * list in globalData.Cache in step with the server. Server calls come first and the cache changes
 * only after they succeed, with form.LongTask started and finished around each operation. A tenant
 * that is still in use can be deleted after a second confirmation. A successful delete also passes
 * the tenant ID to the cache's RemoveByTenant before the tenant itself is removed from the list.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.Logging;
using System.Windows;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using ITenantsService = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.ITenants;

namespace GalleLin.Ultra.UI.HardwareConfiguration;

public class TenantsCache : CacheBase
{
    private readonly ILoggerAdapter<TenantsCache> logger;
    /// <summary>
    /// Fills the cache through GetServerData; adds, updates, deletes and the delete check go
    /// through tenants.
    /// </summary>
    private readonly ITenants tenantsCache;
    private readonly ITenantsService tenants;

    public TenantsCache(ILoggerAdapter<TenantsCache> logger,
                        ITenants tenantsCache,
                        ITenantsService tenants,
                        GlobalData globalData) : base(globalData)
    {
        this.logger = logger;
        this.tenantsCache = tenantsCache;
        this.tenants = tenants;
    }

    public async Task GetItemsSource(ITreeForm form)
    {
        logger.LogInformation(this.GetFullName());

        // Awaited so the cache is filled before it is bound to the form.
        await this.GetServerData(form, globalData, () => tenantsCache.Get(form.ContentHolder, form));

        // The flag stays false until both the new source and its sorter are in place.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<Tenant>();
        ((System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    public async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        Tenant cls = (Tenant)data;

        string errorText = string.Empty;

        // Case-insensitive and excluding the record's own ID: a new tenant named 'north' is
        // rejected when ID 4 is already 'North', but ID 4 may change to 'NORTH'. A null cache
        // skips the check.
        if (globalData.Cache.Get<Tenant>()?.Any(x => x.Name.ToLower() == cls.Name.ToLower() && x.ID != cls.ID) == true)
        {
            errorText = string.Format("Tenant with name '{0}' already exists", cls.Name);
        }

        if (!string.IsNullOrEmpty(errorText))
        {
            ThemedMessageBox.Show("Tenant validation",
                                 errorText.Trim(),
                                 MessageBoxButton.OK,
                                 MessageBoxResult.OK,
                                 new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterScreen });
            return false;
        }

        form.LongTask.Start(LongTaskType.SaveTenant);
        // int.MaxValue marks a tenant not yet on the server, so it is added and then appended to
        // the cache; other IDs are updated.
        if (cls.ID == int.MaxValue)
        {
            try
            {
                await tenants.Add(cls, new CancellationToken());

                form.LongTask.Finish(LongTaskType.SaveTenant);
            }
            catch (Exception e)
            {
                logger.LogError(e, this.GetFullName() + " Add.");
                form.LongTask.Finish(LongTaskType.SaveTenant);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }

            // Appended only after the server accepted the add, so a failure leaves the list
            // unchanged.
            globalData.Cache.Get<Tenant>()?.Add(cls);
        }
        else
        {
            try
            {
				await tenants.Update(cls, new CancellationToken());
			}
            catch (Exception e)
            {
                logger.LogError(e, this.GetFullName() + " Update.");
                form.LongTask.Finish(LongTaskType.SaveTenant);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }

            // The updated tenant is already cached, so only the sorting is refreshed.
            form.RefreshItemSorting();
        }

        // Runs on both the add and update paths: commits the edit and starts a new one.
        cls.EndEdit();
        cls.BeginEdit();
        form.LongTask.Finish(LongTaskType.SaveTenant);
        return true;
    }

    public async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass cls)
    {
        if (ThemedMessageBox.Show("Tenants",
                                  "Do you really want to delete current tenant?",
                                  MessageBoxButton.YesNo,
                                  MessageBoxResult.Yes,
                                  new ThemedMessageBoxParameters(MessageBoxImage.Question) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterScreen }) != MessageBoxResult.Yes)
        {
            return false;
        }

        form.LongTask.Start(LongTaskType.CheckEnableDelete);
        try
        {
            string objects = await tenants.CheckForDelete(cls.ID, new CancellationToken());
            // A tenant in use is not blocked: the user sees the objects that use it and must
            // confirm a second time to go ahead with deleting it and its child objects.
            if (!string.IsNullOrWhiteSpace(objects))
            {
                // Finished before the second dialog, so declining there returns with the task
                // already closed.
                form.LongTask.Finish(LongTaskType.CheckEnableDelete);
                if (ThemedMessageBox.Show("Tenants",
                                         "Current tenant used by:" + Environment.NewLine + objects + Environment.NewLine + "Do you really want to delete current tenant and all child objects?",
                                         MessageBoxButton.YesNo,
                                         MessageBoxResult.Yes,
                                         new ThemedMessageBoxParameters(MessageBoxImage.Question) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterScreen }) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            form.LongTask.Finish(LongTaskType.CheckEnableDelete);
            return true;
        }
        catch (Exception e)
        {
            // A failed check reports the error and refuses the delete.
            form.LongTask.Finish(LongTaskType.CheckEnableDelete);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
            return false;
        }
    }

    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        form.LongTask.Start(LongTaskType.DeleteTenant);
        try
        {
            await tenants.Delete(data.ID, new CancellationToken());
        }
        catch (Exception e)
        {
            logger.LogError(e, this.GetFullName());
            form.LongTask.Finish(LongTaskType.DeleteTenant);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
            return false;
        }

        // Runs only after the server delete succeeded, using the deleted tenant's ID, and before
        // the tenant leaves the Tenant list.
        globalData.Cache.RemoveByTenant(data.ID);
        globalData.Cache.Get<Tenant>().Remove((Tenant)data);
        form.LongTask.Finish(LongTaskType.DeleteTenant);
        return true;
    }

    /// <summary>
    /// Keys for form.LongTask; each Start with a value is matched by a Finish with the same value
    /// before the methods return.
    /// </summary>
    private enum LongTaskType
    {
        SaveTenant,
        CheckEnableDelete,
        DeleteTenant
    }
}
