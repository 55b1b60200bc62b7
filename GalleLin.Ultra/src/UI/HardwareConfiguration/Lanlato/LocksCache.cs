/*
 * Loads, caches and edits Lanlato lock records for a tree form. PreLoadCache fetches tenants into
 * the shared global cache and binds them to two sorted views on the Locks control. GetItems
 * fetches the lock list and binds it as the form's sorted item source. Save and Delete send
 * changes for a single lock to the server. Errors go to HttpExceptionParcer, and server work is
 * wrapped in LongTask Start and Finish calls keyed by LongTaskType.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Lanlato
{
    public class LocksCache : CacheBase
    {
        private readonly ITenants _Tenants;
        private readonly ILanlatoLocks _LocksList;
        /// <summary>
        /// Two interfaces share a name here: _LocksList supplies the list fetch used by GetItems,
        /// while this one does the per-lock update and delete.
        /// </summary>
        private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato.ILanlatoLocks _Locks;

        public LocksCache(GlobalData globalData, ILanlatoLocks locksList, GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato.ILanlatoLocks locks, ITenants tenants)
            : base(globalData)
        {
            _LocksList = locksList;
            _Locks = locks;
            _Tenants = tenants;
        }

        /// <summary>
        /// If fetching tenants or setting the form filter throws, the error is reported and the
        /// control's bindings are left unchanged.
        /// </summary>
        private async Task _PreLoadTenants(ITreeForm form, Locks control)
        {
            try
            {
                await this.GetServerData(form, globalData, () => _Tenants.Get(form.ContentHolder, form));
                await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
            }
            catch (Exception eXception)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, eXception, null);
                return;
            }
            control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            ((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();

            // Both sources wrap the same cached tenant collection, but only this second view also
            // applies the control's TenantFilter.
            control.AltTenantListSource.Source = globalData.Cache.Get<Tenant>();
            var view = (ListCollectionView)control.AltTenantListSource.View;
            view.CustomSort = new ByNameSorter();
            view.Filter = control.TenantFilter;

            // Keeps the first entry of the composite collection and drops containers added by
            // earlier calls, so reloading does not duplicate tenants; with Count 3, indices 2 and
            // 1 are removed, then one container is added back, giving 2.
            while (control.TenantListCompositeCollection.Count > 1)
            {
                control.TenantListCompositeCollection.RemoveAt(control.TenantListCompositeCollection.Count - 1);
            }
            control.TenantListCompositeCollection.Add(new CollectionContainer() { Collection = view });
        }

        /// <summary>
        /// Values pair each LongTask Start with its matching Finish.
        /// </summary>
        private enum LongTaskType
        {
            LoadLocks = 0,
            SaveLock = 1,
            DeleteLock = 2,
        }

        public async Task PreLoadCache(ITreeForm form)
        {
            try
            {
                // Start runs before the control check, so the finally block's Finish also balances
                // the early return.
                form.LongTask.Start(LongTaskType.LoadLocks);
                if (form.ContentHolder.Content is not Locks control) return;
                await _PreLoadTenants(form, control);
            }
            catch (Exception eXception)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, eXception, null);
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.LoadLocks);
            }
        }

        public async Task GetItems(ITreeForm form)
        {
            await this.GetServerData(form, globalData, () => _LocksList.GetList(form.ContentHolder, form));
            // The flag stays false while the source and sort are swapped, so code reading it can
            // tell the binding is incomplete.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<LanlatoLock>();
            var view = form.ItemsSortedSource.View as ListCollectionView;
            if(view != null) view.CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Items that are not a lock and tenant pair pass. A tenant ID of int.MinValue matches
        /// every lock; tenant 5 matches only locks with TenantID 5.
        /// </summary>
        internal bool FilterByTenant(object o, object a)
        {
            if (o is not LanlatoLock lockObject || a is not Tenant tenant) return true;
            return lockObject.TenantID == tenant.ID || tenant.ID == int.MinValue;
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            if (data is not LanlatoLock lanlatoLock) return false;
            form.LongTask.Start(LongTaskType.SaveLock);
            try
            {
                await _Locks.Update(lanlatoLock, default);
                // The edit is committed and reopened only after the server update succeeds; on
                // failure the lock stays in its current edit state.
                lanlatoLock.EndEdit();
                lanlatoLock.BeginEdit();
            }
            catch (Exception exception)
            {
                form.LongTask.Finish(LongTaskType.SaveLock);

                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception, null);
                return false;
            }
            form.LongTask.Finish(LongTaskType.SaveLock);
            return true;
        }

        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            // Any answer other than Yes returns false without contacting the server.
            if (ThemedMessageBox.Show("Lock deleting...", $"Do you really want to delete current lock?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner, }) != MessageBoxResult.Yes) return false;
            form.LongTask.Start(LongTaskType.DeleteLock);
            try
            {
                // First throws when no cached lock has this ID, and the catch below reports it
                // before any server delete. The cache entry is removed only after the server
                // delete succeeds.
                var toRemove = globalData.Cache.Get<LanlatoLock>().First(x => x.ID == data.ID);
                await _Locks.Delete(data.ID, default);
                globalData.Cache.Get<LanlatoLock>().Remove(toRemove);
                form.LongTask.Finish(LongTaskType.DeleteLock);
            }
            catch (Exception exception)
            {
                form.LongTask.Finish(LongTaskType.DeleteLock);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception, null);
                return false;
            }
            return true;
        }
    }
}
