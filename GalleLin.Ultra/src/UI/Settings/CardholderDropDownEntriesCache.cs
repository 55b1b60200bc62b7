/*
 * Keeps the cached cardholder drop-down entries bound to a settings form, and lets edits to them
 * be saved or undone. GetItemsSource fetches the entries, hides the quick filter and calls
 * DropDownEntitiesPrepare. That method snapshots clones of the cache into dropDownEntitiesUndo and
 * binds the form's sources. CancelEditDropDown rebuilds the live cache from the snapshot. Save
 * sends the whole cache to the server and replaces both the cache and the snapshot with the reply.
 */
namespace GalleLin.Ultra.UI.Settings {
    using ClientCommon;
    using ClientCommon.WebServiceModels;
    using ClientCommon.WebServiceModels.Cardholders;
    using Helpers;
    using Interfaces;
    using Models;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using DevExpress.Xpf.Core;
    using Extentions;
    using Microsoft.Extensions.DependencyInjection;
    using UI;
    using DevExpress.Xpf.Grid;
    using GalleLin.Ultra.Business.Interfaces.Cardholders;

    public class CardholderDropDownEntriesCache : CacheBase {
        public CardholderDropDownEntriesCache(GlobalData globalData)
                : base(globalData) {
        }

        /// <summary>
        /// Holds clones of the entries as last loaded or saved, so edits to the objects in the live
        /// cache do not reach it. It is null until DropDownEntitiesPrepare runs, so
        /// CancelEditDropDown and Save rely on that call having happened first.
        /// </summary>
        ObservableCollection<CardholderDropDownEntity> dropDownEntitiesUndo;

        // <summary>
        /// Готовит глобальный список сущностей типа CardholderDropDownEntity
        /// </summary>
        private void DropDownEntitiesPrepare(ITreeForm form) {
            // A new collection replaces any earlier snapshot on every call, so repeated loads do
            // not pile up entries.
            this.dropDownEntitiesUndo = new ObservableCollection<CardholderDropDownEntity>();
            foreach (CardholderDropDownEntity item in this.globalData.Cache.Get<CardholderDropDownEntity>()) {
                this.dropDownEntitiesUndo.Add((CardholderDropDownEntity)item.Clone());
            }
            this.DropDownFieldsCacheLoaded(form);

            // The form's content is expected to be a CardholderDropDownEntries control. The window
            // is bound to the live cache rather than the snapshot, so what the user edits is what
            // Save sends.
            CardholderDropDownEntries dropDownEntriesWindow
                = ((ContentControl)form.ContentHolder).Content as CardholderDropDownEntries;
            dropDownEntriesWindow.DropDownEntriesSource.Source
                = this.globalData.Cache.Get<CardholderDropDownEntity>();
            ListCollectionView dropDownEntriesView
                = (ListCollectionView)dropDownEntriesWindow.DropDownEntriesSource.View;
            dropDownEntriesView.CustomSort
                = new ByNameSorterStandard();
            dropDownEntriesView.Filter
                = new Predicate<object>(dropDownEntriesWindow.FilterDropDownItems);
        }

        // <summary>
        /// Обработчик прогрузки загрузки глобального кэша сущностей CardholderDropDownEntity
        /// </summary>
        private void DropDownFieldsCacheLoaded(ITreeForm form) {
            // The flag is false while the source and its sort are being replaced, and is set back
            // to true only after both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = this.globalData.Cache.Get<CardholderField>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        // <summary>
        /// Обработчик отмены редактирования DropDown элементов сущности CardholderDropDownEntity
        /// </summary>
        public void CancelEditDropDown() {
            ObservableCollection<CardholderDropDownEntity> cardholderDropDownEntitiesCache
                = this.globalData.Cache.Get<CardholderDropDownEntity>();
            // The collection returned by the cache is cleared and refilled in place. Each snapshot
            // entry is cloned again, so the snapshot itself stays unedited for a later cancel.
            cardholderDropDownEntitiesCache.Clear();
            foreach (CardholderDropDownEntity item in this.dropDownEntitiesUndo) {
                cardholderDropDownEntitiesCache.Add((CardholderDropDownEntity)item.Clone());
            }
        }

        // <summary>
        /// Метод получает данные с сервера
        /// </summary>
        public async Task GetItemsSource(ITreeForm form) {
            ServiceProvider centralServerProvider = ((App)Application.Current).serviceProvider;
            IDropDownFields dropDownFields = centralServerProvider.GetService<IDropDownFields>();

            // The entries are requested through IDropDownFields.GetList and awaited before
            // DropDownEntitiesPrepare reads the CardholderDropDownEntity cache.
            // DropDownFieldsCacheLoaded binds the CardholderField list that PreLoadCache requests.
            await DataReceiverHelper.GetServerData<CardholderDropDownEntity>(this, form, globalData, () => dropDownFields.GetList(form.ContentHolder, form));

            (form.QuickFilterTextBoxControl as UIElement).Visibility = Visibility.Hidden;

            this.DropDownEntitiesPrepare(form);
        }

        public Task PreLoadCache(ITreeForm form) {
            ServiceProvider centralServerProvider = ((App)Application.Current).serviceProvider;
            ICardholderFields cardholderFields = centralServerProvider.GetService<ICardholderFields>();
            return DataReceiverHelper.GetServerData<CardholderField>(this, form, globalData, () => cardholderFields.GetList(form.ContentHolder, form));
        }

        // <summary>
        /// Метод сохранения данных
        /// </summary>
        /// <returns><code>true</code> - если сохранение прошло успешно</returns>
        public async Task<bool> Save(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data) {
            // The SaveDropDown long task is finished on both the failure path and the success path
            // below.
            form.LongTask.Start(LongTaskType.SaveDropDown);
            IEnumerable<CardholderDropDownEntity> savedResp = null;

            try {
                // The whole drop-down cache is sent in one call. On any exception the error is
                // shown through HttpExceptionParcer and false is returned, with the cache and the
                // snapshot unchanged.
                savedResp = await ((App)Application.Current).serviceProvider.GetService<GalleLin.Ultra.Interfaces.ServerClient.Cardholders.IDropDownFields>()
                    .Save(this.globalData.Cache.Get<CardholderDropDownEntity>());
            }
            catch (Exception ex) {
                form.LongTask.Finish(LongTaskType.SaveDropDown);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            ObservableCollection<CardholderDropDownEntity> cardholderDropDownEntitiesCache
                = this.globalData.Cache.Get<CardholderDropDownEntity>();
            // The server's reply becomes the new cache content and, as clones, the new snapshot,
            // so a later cancel reverts to the saved state. Afterwards data, which must be a
            // CardholderField, has its edit ended and a new one begun.
            cardholderDropDownEntitiesCache.Clear();
            this.dropDownEntitiesUndo.Clear();
            foreach (CardholderDropDownEntity item in savedResp) {
                cardholderDropDownEntitiesCache.Add(item);
                this.dropDownEntitiesUndo.Add((CardholderDropDownEntity)item.Clone());
            }

            ((CardholderField)data).EndEdit();
            ((CardholderField)data).BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveDropDown);
            return true;
        }

        /// <summary>
        /// Key passed to form.LongTask.Start and Finish while the save runs.
        /// </summary>
        private enum LongTaskType {
            SaveDropDown
        }
    }
}
