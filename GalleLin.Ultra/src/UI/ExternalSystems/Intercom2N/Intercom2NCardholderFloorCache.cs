/*
 * Loads and saves intercom cardholder floor assignments for a tree form whose content is an
 * Intercom2NCardholderFloor control. PreLoadCache fills the global group cache, builds floor
 * choices from the floor-type groups plus one placeholder entry with ID 0, and binds those choices
 * and the server's cardholder records to the control's views. Save sends the view model's
 * CardholderFloors to the server and commits the edit on success. Both use the form's long-task
 * indicator, keyed by the nested enum.
 */
using System.Threading.Tasks;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using GalleLin.ClientCommon;
using GalleLin.Common;
using System.Windows;
using System.Windows.Data;
using System.Linq;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using WebServiceModels = GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.ExternalSystems.Intercom2N
{
    /// <summary>
    /// Класс описывающий кэширование этажей владельцев карт домофона
    /// </summary>
    public class Intercom2NCardholderFloorCache : CacheBase
    {
        /// <summary>
        /// Хелпер для этажей владельцев карт
        /// </summary>
        private readonly IIntercom2NCardholderFloors cardholderFloors;

        /// <summary>
        /// Конструктор
        /// </summary>
        public Intercom2NCardholderFloorCache(GlobalData globalData, IIntercom2NCardholderFloors cardholderFloors) : base(globalData)
        {
            this.cardholderFloors = cardholderFloors;
        }

        /// <summary>
        /// Метод загрузки кеша
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            // ContentHolder is cast directly to ContentControl; if its content is any other
            // control, loading returns without starting the long task.
            if (((System.Windows.Controls.ContentControl)form.ContentHolder).Content is not Intercom2NCardholderFloor control)
                return;

            form.LongTask.Start(LongTask.GetList);

            //Этаж
            var serviceProvider = App.Current.serviceProvider;
            // The group reader is resolved from the application's service provider, and the group
            // list is awaited before the cache is read for floors.
            var groupsReader = serviceProvider.GetRequiredService<IGroups>();
            await this.GetServerData(form, globalData, () => groupsReader.GetList(form.ContentHolder, form));
            var result = await this.cardholderFloors.Get();
            var allGroups = globalData.Cache.Get<WebServiceModels.SystemAdministration.Group>();
            var СardholderFloorsList = new System.Collections.Generic.List<FloorViewModel>();
            //Этаж
            СardholderFloorsList.AddRange(allGroups.Where(x => x.GroupType == GlobalHardwareType.FLOOR)
                .Select(x => new FloorViewModel { ID = x.ID, Name = x.NameWithParent, ObjectType = ObjectType.FLOOR, TenantID = x.TenantID }));
            // A fixed entry with ID 0 and ObjectType.ANY stands for cardholders that have no floor
            // group.
            СardholderFloorsList.Add(new FloorViewModel { ID = 0, Name = "Floor group not assigned", ObjectType = ObjectType.ANY, TenantID = 0 });
            control.FloorsSourceList.Source = СardholderFloorsList;
            var viewF = (ListCollectionView)control.FloorsSourceList.View;
            viewF.CustomSort = new ByNameSorter();
            // Besides sorting, the floors view is filtered by the control's own FloorsFilter
            // predicate.
            viewF.Filter = control.FloorsFilter;

            // The cardholders are copied into a new ObservableCollection and sorted by name;
            // MoveCurrentToFirst then makes the first sorted record the selection, or leaves
            // SelectedCardholder null when the server returns none.
            control.IntercomCardholders.Source = new System.Collections.ObjectModel.ObservableCollection<WebServiceModels.ExternalSystems.Intercom2NCardholderFloor>(result);
            ((ListCollectionView)control.IntercomCardholders.View).CustomSort = new ByNameSorter();
            control.IntercomCardholders.View.MoveCurrentToFirst();
            control.SelectedCardholder = control.IntercomCardholders.View.CurrentItem as WebServiceModels.ExternalSystems.Intercom2NCardholderFloor;
            form.LongTask.Finish(LongTask.GetList);
        }

        public async Task<bool> Save(ITreeForm form, WebServiceModels.Interfaces.IBaseClass data)
        {
            // Save works on the view model, not the raw model; other data returns false.
            if (data is not Intercom2NCardholderFloorViewModel settings)
                return false;

            form.LongTask.Start(LongTask.Save);
            try
            {
                // The whole CardholderFloors collection is sent in a single Update call.
                await cardholderFloors.Update(settings.CardholderFloors);
            }
            catch (System.Exception x)
            {
                // The indicator is finished here because the success path's Finish is skipped; the
                // error goes to RequestErrorParce and nothing is committed.
                form.LongTask.Finish(LongTask.Save);
                x.RequestErrorParce(form.ContentHolder);
                return false;
            }
            
            form.RefreshItemSorting();
            // EndEdit followed directly by BeginEdit commits the saved state and starts a fresh
            // edit.
            settings.EndEdit();
            settings.BeginEdit();

            form.LongTask.Finish(LongTask.Save);
            return true;
        }

        /// <summary>
        /// There is one key per operation, so Start and Finish pair by the same value.
        /// </summary>
        enum LongTask { GetList, Save }
    }
}
