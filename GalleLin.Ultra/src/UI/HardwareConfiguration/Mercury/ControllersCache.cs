/*
 * Keeps the client's cached Mercury controllers in step with the server for a tree-style editing
 * form. PreLoadCache loads tenants for the tenant list and filter, and GetItems loads controllers
 * and binds them, sorted by name, as the form's items. Save checks the edited controller against
 * the cache for duplicates, then adds or updates it on the server. CheckEnableDelete asks the
 * user, and the server for dependents, before Delete removes the controller from the server and
 * purges it and its related cached objects. Save, CheckEnableDelete and Delete pair each
 * LongTask.Start with a Finish on both success and failure, and report errors through
 * HttpExceptionParcer and a false result.
 */
namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    using DevExpress.Xpf.Core;
    using Microsoft.Extensions.DependencyInjection;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using GalleLin.ClientCommon;
    using GalleLin.ClientCommon.WebServiceModels;
    using GalleLin.ClientCommon.WebServiceModels.Interfaces;
    using GalleLin.ClientCommon.WebServiceModels.Mercury;
    using GalleLin.Common;
    using GalleLin.Common.Interfaces;
    using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
    using GalleLin.Ultra.Extentions;
    using GalleLin.Ultra.Interfaces;
    using GalleLin.Ultra.Models;

    public class ControllersCache : CacheBase
    {
        private readonly ILoggerAdapter<ControllersCache> logger;

        /// <summary>
        /// Server client that Save, CheckEnableDelete and Delete use for Add, Update,
        /// CheckForDelete and Delete; GetItems resolves a separate business-layer IControllers for
        /// loading.
        /// </summary>
        private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IControllers controllers;

        public ControllersCache(GlobalData globalData, ILoggerAdapter<ControllersCache> logger, GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IControllers controllers)
            : base(globalData)
        {
            this.logger = logger;
            this.controllers = controllers;
        }

        /// <summary>
        /// Keys passed to form.LongTask, so each Start can be matched by a Finish with the same
        /// value.
        /// </summary>
        private enum LongTaskType
        {
            SaveController,
            CheckDeleteController,
            DeleteController,
        }

        internal async Task PreLoadCache(ITreeForm form)
        {
            // When the form is not showing a Controllers view, nothing is loaded.
            if ((form.ContentHolder as ContentControl).Content is not Controllers control)
            {
                return;
            }

            // Resolved from the application's service provider at call time rather than injected
            // through the constructor.
            var tennats = (((App)Application.Current).serviceProvider).GetRequiredService<ITenants>();
            await DataReceiverHelper.GetServerData<Tenant>(this, form, globalData, () => tennats.Get(form.ContentHolder, form));
            control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            (control.TenantListSource.View as ListCollectionView).CustomSort = new ByNameSorter();
            // The same cached tenant collection also becomes the source for the form's filter.
            await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
        }

        internal async Task GetItems(ITreeForm form)
        {
            var list = (((App)Application.Current).serviceProvider).GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IControllers>();
            await DataReceiverHelper.GetServerData<MercuryController>(this, form, globalData, () => list.GetList(form.ContentHolder, form));
            // The flag is false while Source and CustomSort are being replaced, and true again
            // once both are set.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<MercuryController>();
            (form.ItemsSortedSource.View as ListCollectionView).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var ControllersCache = globalData.Cache.Get<MercuryController>();
            var ctrl = (MercuryController)data;
            var msg = string.Empty;
            // The name check ignores case and skips the controller's own ID, so re-saving an
            // existing controller never collides with itself; "Main" against a cached "main" with
            // another ID fails.
            if (ControllersCache.Any(x => (x.Name.ToLower() == ctrl.Name.ToLower()) && x.ID != ctrl.ID))
            {
                msg = $"Controller with name '{ctrl.Name}' already exists";
            }

            // A failing address check overwrites msg, so when both checks fail only the address
            // message is shown.
            if (!ctrl.ControllerToHost)
            {
                // Controllers that do not connect to a host clash only when Address, IPAddress and
                // IPPort all match.
                if (ControllersCache.Any(x => x.Address == ctrl.Address && x.IPAddress == ctrl.IPAddress && x.IPPort == ctrl.IPPort && x.ID != ctrl.ID))
                {
                    msg = $"Controller with IP address '{ctrl.IPAddress}' and Port# {ctrl.IPPort} and Number {ctrl.Address} already exists";
                }
            }
            else
            {
                // Host-connected controllers ignore the IP address and are compared only with
                // other host-connected controllers on Address and IPPort.
                if (ControllersCache.Any(x => x.Address == ctrl.Address && x.IPPort == ctrl.IPPort && x.ID != ctrl.ID && x.ControllerToHost))
                {
                    msg = $"Controller with Port# {ctrl.IPPort} and Number {ctrl.Address} already exists";
                }
            }

            if (string.IsNullOrEmpty(msg) == false)
            {
                _ = ThemedMessageBox.Show("Controller validation", msg, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });

                return false;
            }

            form.LongTask.Start(LongTaskType.SaveController);

            try
            {
                // An ID of int.MaxValue marks an object not yet stored. The server returns the
                // real ID, and only then is the controller added to the cache. Existing
                // controllers are already cached and are only updated.
                if (ctrl.ID == int.MaxValue)
                {
                    ctrl.ID = await controllers.Add(ctrl);
                    ctrl.IsFullObject = true;
                    ControllersCache.Add(ctrl);
                }
                else
                {
                    await controllers.Update(ctrl);
                }

                // Commits the saved values, then immediately opens a new edit session on the same
                // object.
                ctrl.EndEdit();
                ctrl.BeginEdit();
            }
            catch (Exception e)
            {
                // Finish runs before the error is shown, so the long-task state is cleared even on
                // failure.
                form.LongTask.Finish(LongTaskType.SaveController);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }

            form.LongTask.Finish(LongTaskType.SaveController);
            return true;
        }

        internal bool FilterControllersByTenant(object o, object a)
        {
            var ctrl = o as MercuryController;
            var tenant = a as Tenant;

            // An item that is not a MercuryController, or a missing tenant, is never filtered out.
            if (default(MercuryController) == ctrl || default(Tenant) == tenant)
            {
                return true;
            }

            // A tenant with ID int.MinValue matches every controller; otherwise a controller with
            // TenantID 5 passes only for the tenant whose ID is 5.
            return (ctrl.TenantID == tenant.ID) || (tenant.ID == int.MinValue);
        }

        internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
        {
            // Anything but Yes on the first prompt returns false without contacting the server.
            if (MessageBoxResult.Yes != ThemedMessageBox.Show("Controller deleting...", "Do you really want to delete current controller?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            }))
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.CheckDeleteController);
            try
            {
                // The server returns a description of objects that use this controller; an empty
                // or whitespace result means none, and deletion proceeds without a second prompt.
                var result = await controllers.CheckForDelete(data.ID);
                // Finished before the second dialog, so the long task does not stay running while
                // the user decides.
                form.LongTask.Finish(LongTaskType.CheckDeleteController);
                if (string.IsNullOrWhiteSpace(result) == false)
                {
                    if (MessageBoxResult.Yes != ThemedMessageBox.Show("Controller deleting...", $"Current controller used by:{Environment.NewLine}{result}{Environment.NewLine}Do you really want to delete current controller and all child objects?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    }))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.CheckDeleteController);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }
        }

        internal void InitNewObject(BaseClass baseClass)
        {
            if (baseClass is not MercuryController ctrl)
            {
                return;
            }

            // New controllers start with the application's default time zone.
            ctrl.TimeZoneID = globalData.DefaultTimeZone;
        }

        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.DeleteController);

            try
            {
                // First throws if the controller is not cached. It runs before the server Delete,
                // so that case deletes nothing on the server and is reported through the catch
                // block.
                var remove = globalData.Cache.Get<MercuryController>().First(x => x.ID == data.ID);
                await controllers.Delete(data.ID);
                // Related cached Mercury objects are purged by the controller's ID only after the
                // server delete succeeded, so a failed delete leaves the cache untouched.
                globalData.Cache.RemoveFromCache<MercuryDoor>(data.ID);
                globalData.Cache.RemoveFromCache<MercuryElevatorFloor>(data.ID);
                globalData.Cache.RemoveFromCache<MercuryElevator>(data.ID);
                globalData.Cache.RemoveFromCache<MercuryReader>(data.ID);
                globalData.Cache.RemoveFromCache<MercuryInput>(data.ID);
                globalData.Cache.RemoveFromCache<MercuryOutput>(data.ID);
                // The controller itself is removed last, using the instance found before the
                // server call.
                globalData.Cache.Get<MercuryController>().Remove(remove);
                form.LongTask.Finish(LongTaskType.DeleteController);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.DeleteController);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }

            return true;
        }
    }
}
