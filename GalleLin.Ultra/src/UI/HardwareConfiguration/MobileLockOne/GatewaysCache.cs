/*
 * Loads, filters, saves and deletes mobile lock gateways for a tree form, keeping the shared cache
 * in globalData in step with the server. PreLoadCache fills the Gateways control's tenant list,
 * and GetItems fills the form's sorted item source with cached gateways. FilterByTenant is a
 * predicate pairing a gateway with a selected tenant. Save and Delete call the server client
 * inside a form long task and report failures through HttpExceptionParcer, returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using ServerClient = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne
{
    public class GatewaysCache : CacheBase
    {
        private readonly ITenants _Tenants;
        private readonly IMobileLockOneGateways _GatewaysList;
        private readonly ServerClient.IMobileLockOneGateways _Gateways;

        public GatewaysCache(GlobalData globalData, IMobileLockOneGateways gatewaysList
            , ServerClient.IMobileLockOneGateways gateways, ITenants tenants)
            : base(globalData)
        {
            _GatewaysList = gatewaysList;
            _Gateways = gateways;
            _Tenants = tenants;
        }

        /// <summary>
        /// Fetches tenants into the cache and uses them as the form's filter source, then binds the
        /// control's tenant list sorted by name; on any error it reports and returns before
        /// binding, leaving the list unset.
        /// </summary>
        private async Task _PreLoadTenants(ITreeForm form, Gateways control)
        {
            try
            {
                await DataReceiverHelper.GetServerData<Tenant>(this, form, globalData, () => _Tenants.Get(form.ContentHolder, form));
                await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return;
            }
            control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            ((System.Windows.Data.ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();
        }
        public async Task PreLoadCache(ITreeForm form)
        {
            try
            {
                form.LongTask.Start(LongTaskType.LoadGateways);
                // An early return still runs the finally block, so the long task started above is
                // always finished.
                if (!(form.ContentHolder.Content is Gateways control)) return;

                await _PreLoadTenants(form, control);
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.LoadGateways);
            }
        }
        /// <summary>
        /// Has no try block, so server errors propagate to the caller.
        /// </summary>
        internal async Task GetItems(ITreeForm form)
        {
            await DataReceiverHelper.GetServerData<MobileLockOneGateway>(this, form, globalData, () => _GatewaysList.GetList(form.ContentHolder, form));
            // The flag is lowered while the source and sort are replaced and raised only after
            // both are set.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<MobileLockOneGateway>();
            if (form.ItemsSortedSource.View is System.Windows.Data.ListCollectionView viewResult)
                viewResult.CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        internal bool FilterByTenant(object first, object second)
        {
            // Pairs of other types are never filtered out.
            if (!(first is MobileLockOneGateway gateway) || !(second is Tenant tenant))
                return true;
            // Example: a gateway with TenantID 5 passes for tenant 5 and fails for tenant 7. A
            // tenant whose ID is int.MinValue passes every gateway.
            return gateway.TenantID == tenant.ID || tenant.ID == int.MinValue;
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            // A non-gateway returns false before any long task starts, so no Finish is needed.
            if (!(data is MobileLockOneGateway gateway))
                return false;

            form.LongTask.Start(LongTaskType.SaveGateway);
            try
            {
                await _Gateways.Update(gateway);
                // Ending and then beginning the edit again only happens after the server accepts
                // the update, and the gateway is left open for further edits.
                gateway.EndEdit();
                gateway.BeginEdit();
            }
            catch (Exception ex)
            {
                // Finish runs on both the failure and the success path, so Start and Finish stay
                // paired.
                form.LongTask.Finish(LongTaskType.SaveGateway);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            form.LongTask.Finish(LongTaskType.SaveGateway);
            return true;
        }

        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.DeleteGateway);
            try
            {
                // First throws if the ID is not cached; this happens before the server call and is
                // caught, returning false.
                var forRemove = globalData.Cache.Get<MobileLockOneGateway>().First(x => x.ID == data.ID);
                await _Gateways.Delete(data.ID);
                // The cache entry is removed only after the server delete succeeds, so a failed
                // delete leaves the cache unchanged.
                globalData.Cache.Get<MobileLockOneGateway>().Remove(forRemove);
                form.LongTask.Finish(LongTaskType.DeleteGateway);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteGateway);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keys that pair each LongTask Start with its matching Finish.
        /// </summary>
        enum LongTaskType
        {
            LoadGateways,
            SaveGateway,
            DeleteGateway
        }
    }
}
