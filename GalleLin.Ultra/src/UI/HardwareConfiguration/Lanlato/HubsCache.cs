/*
 * Backs the Lanlato hubs screen. It loads tenants for both the form filter and the control's
 * tenant list, fills the form's sorted item source with hubs from the shared global cache, and
 * filters hubs by the selected tenant. Saving and deleting go through the server-client hubs
 * interface, while listing goes through the business-layer one. Each load, save or delete brackets
 * its work with a LongTaskType entry on the form's tracker and reports errors to the content
 * holder instead of throwing. Delete also removes the hub from the shared cache once the server
 * call returns.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Lanlato
{
    /// <summary>
    /// Loads, filters, saves and deletes Lanlato hubs. Tenants are used to filter the hub list.
    /// </summary>
    public class HubsCache : CacheBase
    {
        private enum LongTaskType { LoadHubs, SaveHub, DeleteHub }

        private readonly ITenants                   _Tenants;

        /// <summary>
        /// Two interfaces share the name ILanlatoHubs: the business-layer one supplies GetList, and
        /// the server-client one supplies Update and Delete.
        /// </summary>
        private readonly GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato.ILanlatoHubs                _HubsList;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato.ILanlatoHubs            _Hubs;
        public HubsCache(GlobalData globalData,
                         GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato.ILanlatoHubs hubsList,
                         GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato.ILanlatoHubs hubs,
                         ITenants tenants)
            : base(globalData)
        {
            _HubsList = hubsList;
            _Hubs     = hubs;

            _Tenants  = tenants;
        }

        /// <summary>
        /// Unlike on the configuration screen, tenants here also set the form's filter source. If
        /// the fetch or the filter setup throws, the error is reported and the tenant list is left
        /// unbound.
        /// </summary>
        private async Task _PreLoadTenants(ITreeForm form, Hubs control)
        {
            try
            {
                await this.GetServerData<Tenant>(form, globalData, async () => await _Tenants.Get(form.ContentHolder, form));
                await form.SetFilterBySource<Tenant>(globalData.Cache.Get<Tenant>());
            }
            catch (Exception ex)
            {
                form.ContentHolder.RequestErrorParce(ex);
                return;
            }

            control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            ((System.Windows.Data.ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();
        }

        /// <summary>
        /// Hubs themselves are not loaded here; GetItems does that. If the form's content is not a
        /// Hubs control, nothing is loaded, and the finally block still finishes the long task.
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            try
            {
                form.LongTask.Start(LongTaskType.LoadHubs);

                var control = form.ContentHolder.Content as Hubs;
                if (control == null)
                {
                    return;
                }

                await _PreLoadTenants(form, control);
            }
            catch (Exception ex)
            {
                form.ContentHolder.RequestErrorParce(ex);
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.LoadHubs);
            }
        }

        /// <summary>
        /// Fetch errors are not caught here and pass to the caller. The completely-set flag stays
        /// false while the source is swapped and the name sort is applied, and is set true
        /// afterwards. If the view is not a ListCollectionView, the sort is skipped.
        /// </summary>
        internal async Task GetItems(ITreeForm form)
        {
            await this.GetServerData<LanlatoHub>(form, globalData, async () => await _HubsList.GetList(form.ContentHolder, form));
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<LanlatoHub>();
            if (form.ItemsSortedSource.View is System.Windows.Data.ListCollectionView livesShaping)
            {
                livesShaping.CustomSort = new ByNameSorter();
            }
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Returns true whenever either argument is not of the expected type, so such items pass
        /// this check. A tenant ID of int.MinValue matches every hub. For example, a tenant with ID
        /// 5 keeps only hubs with TenantID 5, while the int.MinValue tenant keeps all hubs.
        /// </summary>
        internal bool FilterByTenant(object o, object a)
        {
            var hub = o as LanlatoHub;
            var tn  = a as Tenant;

            if (hub == null || tn == null)
            {
                return true;
            }
            return hub.TenantID == tn.ID || tn.ID == int.MinValue;
        }

        /// <summary>
        /// Finish is called once on each path: in the catch before returning false, and after the
        /// try on success. A failed update leaves the hub's edit session open.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var gateway = data as LanlatoHub;
            if (gateway == null)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveHub);

            try
            {
                await _Hubs.Update(gateway, default);

                gateway.EndEdit();
                gateway.BeginEdit();
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveHub);
                form.ContentHolder.RequestErrorParce(ex);
                return false;
            }
            form.LongTask.Finish(LongTaskType.SaveHub);
            return true;
        }

        /// <summary>
        /// The confirmation comes first, so declining returns false without starting a long task.
        /// </summary>
        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            bool delete = ThemedMessageBox.Show("Hub deleting...", "Do you really want to delete current hub?", MessageBoxButton.YesNo, MessageBoxResult.Yes,
                                                new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                                                {
                                                    Owner = Window.GetWindow(form.ContentHolder),
                                                    ShowActivated = true,
                                                    AllowTextSelection = true,
                                                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                                                }) == MessageBoxResult.Yes;
            if (!delete)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.DeleteHub);
            try
            {
                // The cached hub is looked up before the server call, so a hub missing from the
                // cache makes First throw and no delete request is sent. The cache entry is
                // removed only after the server delete returns. Either failure is reported and
                // returns false.
                var remove = globalData.Cache.Get<LanlatoHub>().First(x => x.ID == data.ID);
                await _Hubs.Delete(data.ID, default);
                globalData.Cache.Get<LanlatoHub>().Remove(remove);
                form.LongTask.Finish(LongTaskType.DeleteHub);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteHub);
                form.ContentHolder.RequestErrorParce(ex);
                return false;
            }
            return true;
        }
    }
}
