/*
 * Loads mobile locks and tenants from the server into the shared global cache, binds them to a
 * tree form's sorted views, and saves or deletes single locks through the lock service.
 * PreLoadCache runs tenant loading inside a LoadLocks long task and continues only when the form's
 * content is a Locks control, while GetItems fills the form's item source from the cached locks.
 * Save and Delete each pair a long-task start with a finish on both success and failure, report
 * errors through the HTTP error parser, and return false instead of throwing. FilterByTenant
 * matches a lock against a tenant.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using ILocks = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne.IMobileLockOneLocks;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using MobileLockOneLockModel = GalleLin.ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneLock;
using TenantModel = GalleLin.ClientCommon.WebServiceModels.Tenant;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne
{
    public class LocksCache : CacheBase
    {
        private readonly ITenants _Tenants = null!;

        private readonly IMobileLockOneLocks _LocksList = null!;
        private readonly ILocks _Locks = null!;

        public LocksCache(GlobalData globalData, IMobileLockOneLocks locksList, ILocks locks, ITenants tenants) : base(globalData)
        {

            _LocksList = locksList;
            _Locks = locks;
            _Tenants = tenants;
        }

        /// <summary>
        /// Fetches tenants and applies them as the form's filter source; if either step throws, the
        /// error is reported and the method returns before any control binding is changed.
        /// </summary>
        async Task _PreLoadTenants(ITreeForm form, Locks control)
        {
            try
            {
                await this.GetServerData(form, globalData, () =>
                {
                    return _Tenants.Get(form.ContentHolder, form);
                });

                await form.SetFilterBySource<TenantModel>(globalData.Cache.Get<TenantModel>());
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return;
            }

            control.TenantListSource.Source = globalData.Cache.Get<TenantModel>();
            ((System.Windows.Data.ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();
            // The alternate tenant view shares the cached tenant collection but is also filtered
            // by the control's TenantFilter.
            control.AltTenantListSource.Source = globalData.Cache.Get<TenantModel>();
            var v = (System.Windows.Data.ListCollectionView)control.AltTenantListSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = new Predicate<object>(control.TenantFilter);

            // Trims the composite collection back to its first entry, so repeated preloads replace
            // the appended tenant container instead of stacking a copy on each call.
            while (control.TenantListCompositeCollection.Count > 1)
            {
                control.TenantListCompositeCollection.RemoveAt(control.TenantListCompositeCollection.Count - 1);
            }

            control.TenantListCompositeCollection.Add(new System.Windows.Data.CollectionContainer() { Collection = v });
        }

        public async Task PreLoadCache(ITreeForm form)
        {
            try
            {
                form.LongTask.Start(LongTaskType.LoadLocks);
                var control = form.ContentHolder.Content as Locks;
                // When the content is not a Locks control nothing is loaded, yet the finally block
                // still finishes the LoadLocks task.
                if (control == null) return;
                await _PreLoadTenants(form, control);
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return;
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.LoadLocks);
            }
        }

        public async Task GetItems(ITreeForm form)
        {
            await this.GetServerData(form, globalData, () =>
            {
                return _LocksList.GetList(form.ContentHolder, form);
            });

            // The flag stays false while the source and sort are being replaced and is set back to
            // true only after both are done.
            form.ItemsSortedSourceSorceCompletelySet = false;

            form.ItemsSortedSource.Source = globalData.Cache.Get<MobileLockOneLockModel>();

            // The name sort is applied only when the view is a ListCollectionView; any other view
            // keeps its default order.
            if (form.ItemsSortedSource.View is System.Windows.Data.ListCollectionView v)
            {
                v.CustomSort = new ByNameSorter();
            }

            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        internal bool FilterByTenant(object o, object a)
        {
            // Arguments that are not a lock and a tenant do not filter anything out.
            if (!(o is MobileLockOneLockModel detector) || !(a is TenantModel tenant)) return true;
            // A tenant ID of int.MinValue matches every lock; for example, a lock with TenantID 5
            // passes for tenant 5 and for int.MinValue, but not for tenant 7.
            return detector.TenantID == tenant.ID || tenant.ID == int.MinValue;
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            if (!(data is MobileLockOneLockModel detector)) return false;

            form.LongTask.Start(LongTaskType.SaveLock);

            try
            {
                await _Locks.Update(detector);

                // Commits the current edit and immediately begins a new one, so the lock stays in
                // edit mode after a successful save.
                detector.EndEdit();
                detector.BeginEdit();
            }
            catch (Exception ex)
            {
                // The task is finished here and again after the try block, so both outcomes end
                // the SaveLock task exactly once.
                form.LongTask.Finish(LongTaskType.SaveLock);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            form.LongTask.Finish(LongTaskType.SaveLock);

            return true;
        }

        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            // Yes is the default button; any answer other than Yes returns false without calling
            // the server.
            if (ThemedMessageBox.Show("Lock deleting...", "Do you really want to delete current lock?",
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxResult.Yes,
                new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes) return false;

            form.LongTask.Start(LongTaskType.DeleteLock);

            try
            {
                // First throws when no cached lock has this ID, which is handled by the catch
                // before any server delete is attempted.
                var camInfo = globalData.Cache.Get<MobileLockOneLockModel>().First(x => x.ID == data.ID);

                await _Locks.Delete(data.ID);

                // The cached entry is removed only after the server delete has succeeded.
                globalData.Cache.Get<MobileLockOneLockModel>().Remove(camInfo);

                form.LongTask.Finish(LongTaskType.DeleteLock);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteLock);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Identifies which long task is started and finished, so each operation's start and finish
        /// calls name the same value.
        /// </summary>
        enum LongTaskType : int
        {
            LoadLocks,
            SaveLock,
            DeleteLock
        }
    }
}
