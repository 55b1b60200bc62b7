/*
 * Provides the operations a tree-style hardware configuration form calls for AssaAbloy
 * controllers. It loads tenants and controllers into the shared cache in globalData and binds
 * name-sorted views of them to the form. It checks new or edited controllers against the cached
 * list, then saves them through the injected controllers service. It confirms and performs
 * deletions, and sends a reader-import command whose result it polls before syncing the cached
 * readers and doors with the server. Each server call is wrapped in a form.LongTask start/finish
 * pair keyed by the private LongTaskType enum, and request errors are handed to
 * HttpExceptionParcer.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Models;


namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy;
/// <summary>
/// The primary constructor passes globalData to CacheBase and keeps it for cache access. The
/// controllers parameter is the server client used for add, update, delete and the delete check.
/// </summary>
public class ControllersCache(GlobalData globalData, ILoggerAdapter<ControllersCache> logger, IControllers controllers) : CacheBase(globalData)
{
    /// <summary>
    /// Prepares the tenant list for the Controllers view that the form hosts. If the form holds
    /// other content, nothing is loaded.
    /// </summary>
    internal async Task PreLoadCache(ITreeForm form)
    {

        Controllers control = form.ContentHolder.Content as Controllers;
        if (control == null)
            return;

        var tennats = ((App)Application.Current).serviceProvider.GetRequiredService<ITenants>();
        // The tenants are fetched through the shared helper, and the result is then read back from
        // globalData.Cache rather than from the call.
        await DataReceiverHelper.GetServerData<Tenant>(this, form, globalData,
            () => tennats.Get(form.ContentHolder, form));

        // The tenant source is bound to the cached collection itself, so later changes to that
        // collection show in the view, which is sorted by name.
        control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
        ((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();
        await form.SetFilterBySource<Tenant>(globalData.Cache.Get<Tenant>());
    }

    /// <summary>
    /// Loads the controllers from the server and binds the cached controller collection to the
    /// form's main item list, sorted by name.
    /// </summary>
    internal async Task GetItems(ITreeForm form)
    {
        var list = ((App)Application.Current).serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy.IControllers>();

        await DataReceiverHelper.GetServerData<AssaAbloyController>(this, form, globalData,
            () => list.GetList(form.ContentHolder, form));

        // The flag is cleared while the source and sorter are being replaced and set again once
        // both are in place.
        form.ItemsSortedSourceSorceCompletelySet = false;

        form.ItemsSortedSource.Source = globalData.Cache.Get<AssaAbloyController>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();

        form.ItemsSortedSourceSorceCompletelySet = true;
    }



    /// <summary>
    /// Checks a new or edited controller against the cache, then adds or updates it on the server.
    /// Returns false if a check fails or the request throws.
    /// </summary>
    internal async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        var ControllersCache = globalData.Cache.Get<AssaAbloyController>();
        var ctrl = (AssaAbloyController)data;

        string errorText = string.Empty;

        // Names are compared case-insensitively and the controller's own entry is skipped by ID.
        // For example, "Main" clashes with a cached "MAIN" that has a different ID.
        if (ControllersCache.Any(x => x.Name.ToLower() == ctrl.Name.ToLower() && x.ID != ctrl.ID))
            errorText = $"Controller with name '{ctrl.Name}' already exists";

        // If the name and the IP/port pair both clash, this second assignment wins, so only the
        // address message is shown.
        if (ControllersCache.Any(x => x.IPAddress == ctrl.IPAddress && x.IPPort == ctrl.IPPort && x.ID != ctrl.ID))
            errorText = $"Site with IP address '{ctrl.IPAddress}' and Port# {ctrl.IPPort} already exists";

        if (!string.IsNullOrEmpty(errorText))
        {
            ThemedMessageBox.Show("Controller validation", errorText, MessageBoxButton.OK,
                MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                });
            return false;
        }

        // The long-task indicator is finished on both the failure path and the success path below.
        form.LongTask.Start(LongTaskType.SaveController);
        try
        {
            // int.MaxValue marks an object not yet stored. The server returns the real ID, and
            // only then is the controller added to the cache.
            if (ctrl.ID == int.MaxValue)
            {
                ctrl.ID = await controllers.Add(ctrl);
                ctrl.IsFullObject = true;
                ControllersCache.Add(ctrl);
            }
            else
                await controllers.Update(ctrl);

            // Closes the current edit and opens a new one, so the same object stays editable after
            // it is saved.
            ctrl.EndEdit();
            ctrl.BeginEdit();
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.SaveController);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            return false;
        }

        form.LongTask.Finish(LongTaskType.SaveController);

        return true;
    }

    /// <summary>
    /// Filter predicate pairing a controller with the selected tenant. Any other argument types
    /// pass the filter.
    /// </summary>
    internal bool FilterControllersByTenant(object o, object a)
    {
        if (o is not AssaAbloyController controller || a is not Tenant tenant)
            return true;

        // A tenant whose ID is int.MinValue matches every controller. Otherwise the controller's
        // TenantID must equal the tenant's ID.
        return controller.TenantID == tenant.ID || tenant.ID == int.MinValue;
    }

    /// <summary>
    /// Asks the user to confirm, then asks the server which objects depend on the controller. A
    /// second confirmation is needed if that list is not empty. Returns true only when deletion may
    /// go ahead.
    /// </summary>
    internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
    {
        if (ThemedMessageBox.Show("Controller deleting...", "Do you really want to delete current controller?",
                MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                })
            != MessageBoxResult.Yes)
            return false;

        form.LongTask.Start(LongTaskType.CheckDeleteController);
        try
        {
            var childList = await controllers.CheckForDelete(data.ID);

            // The indicator is finished before the second dialog, so it is not shown while waiting
            // for the user.
            form.LongTask.Finish(LongTaskType.CheckDeleteController);

            // A blank or whitespace-only answer means no dependents, and deletion is allowed
            // without a second question.
            if (!string.IsNullOrWhiteSpace(childList))
            {
                if (ThemedMessageBox.Show("Controller deleting...", $"Current controller used by:{Environment.NewLine}{childList}{Environment.NewLine}" +
                        "Do you really want to delete current controller and all child objects?",
                        MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen
                        })
                    != MessageBoxResult.Yes)
                    return false;
            }
            return true;
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.CheckDeleteController);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            return false;
        }
    }

    /// <summary>
    /// Gives a newly created controller the default time zone from globalData. Other object types
    /// are left untouched.
    /// </summary>
    internal void InitNewObject(BaseClass baseClass)
    {
        if (baseClass is not AssaAbloyController controller)
            return;

        controller.TimeZoneID = globalData.DefaultTimeZone;
    }

    /// <summary>
    /// Deletes the controller on the server and then drops it from the cache.
    /// </summary>
    internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        form.LongTask.Start(LongTaskType.DeleteController);
        try
        {
            // The cached entry is found before the server call, so if it is missing, First throws,
            // the catch returns false, and the server is never asked to delete.
            var remove = globalData.Cache.Get<AssaAbloyController>().First(x => x.ID == data.ID);
            await controllers.Delete(data.ID);
            // The readers cache is told to remove by the controller's ID. The cache changes only
            // after the server delete has succeeded.
            globalData.Cache.RemoveFromCache<AssaAbloyReader>(data.ID);
            globalData.Cache.Get<AssaAbloyController>().Remove(remove);
            form.LongTask.Finish(LongTaskType.DeleteController);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.DeleteController);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends a reader-import command for the controller and waits for its result. If the result is
    /// empty, it refreshes the cached readers and doors from the server.
    /// </summary>
    internal async Task SendImportReadersCommand(ITreeForm form, AssaAbloyController controller)
    {
        OperatorCommandResult result = null;
        // The deadline is fixed before sending, so the 30 seconds include the send itself.
        var waitUntil = DateTime.Now.AddSeconds(30);

        form.LongTask.Start(LongTaskType.SendImportReadersCommand);
        try
        {
            var operatorCommands = ((App)Application.Current).serviceProvider.GetRequiredService<IOperatorCommands>();

            var message = new CommandMessage
            {
                CommandID = HardwareCommands.ControllerReaderImport,
                HardwareType = HardwareType.AssaAbloy,
                ObjectID = controller.ID,
                ObjectType = ObjectType.Controller
            };

            await operatorCommands.SendOperatorCommand(message);

            // Polls once per second until a result is found or the deadline passes. The loop body
            // runs at least once.
            do
            {
                var res = await operatorCommands.GetResult(message);
                if (res.Found)
                {
                    result = res;
                    break;
                }
                await Task.Delay(1000);
            } while (DateTime.Now < waitUntil);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.SendImportReadersCommand);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            return;
        }

        // A null result here means no answer arrived before the deadline. A non-empty Result
        // string is treated as an error message.
        if (result == null)
        {
            form.LongTask.Finish(LongTaskType.SendImportReadersCommand);
            ThemedMessageBox.Show("Reader importing...", "Command execution result is not received",
                MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                });
        }
        else if (!string.IsNullOrEmpty(result.Result))
        {
            form.LongTask.Finish(LongTaskType.SendImportReadersCommand);
            ThemedMessageBox.Show("Reader importing...", result.Result,
                MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                });
        }
        else
        {
            // If the readers were never cached, there is nothing to sync and the method ends.
            var list = globalData.Cache.Get<AssaAbloyReader>();
            if (list == null)
            {
                form.LongTask.Finish(LongTaskType.SendImportReadersCommand);
                return;
            }

            try
            {
                var readerList = await ((App)Application.Current).serviceProvider.GetRequiredService<IReaders>().GetList();
                // Adds server readers missing from the cache, then removes cached readers the
                // server no longer returns, using the items' equality. ToArray materialises each
                // difference first, so the collection is not changed while it is still being
                // enumerated.
                foreach (var item in readerList.Except(list).ToArray())
                    list.Add(item);
                foreach (var item in list.Except(readerList).ToArray())
                    list.Remove(item);

                // Doors are synced in the same way, but only if a door cache exists.
                var doorsList = globalData.Cache.Get<AssaAbloyDoor>();

                if (doorsList != null)
                {
                    var assaAbloyDoorsList = await ((App)Application.Current).serviceProvider.GetRequiredService<IDoors>().GetList();

                    foreach (var item in assaAbloyDoorsList.Except(doorsList).ToArray())
                        doorsList.Add(item);
                    foreach (var item in doorsList.Except(assaAbloyDoorsList).ToArray())
                        doorsList.Remove(item);
                }
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SendImportReadersCommand);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return;
            }
        }

        form.LongTask.Finish(LongTaskType.SendImportReadersCommand);
    }

    /// <summary>
    /// Keys that pair each form.LongTask start with its matching finish, one per long-running
    /// operation.
    /// </summary>
    private enum LongTaskType
    {
        SaveController,
        CheckDeleteController,
        DeleteController,
        SendImportReadersCommand
    }
}
