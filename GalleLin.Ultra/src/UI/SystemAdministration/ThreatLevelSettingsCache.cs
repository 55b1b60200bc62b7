/*
 * Loads the threat level settings list and the group lists for a ThreatLevels control, and saves
 * one edited settings item. GetItemsSource runs ThreatLevels_Load through DataReceiverHelper and
 * binds the form's sorted item source to the cached ThreatLevelSettings. PreloadCache fetches the
 * groups into the global cache and binds both group views to that collection. Server failures are
 * reported on the form's content holder.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Helpers;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public class ThreatLevelSettingsCache : CacheBase
    {
        private readonly IThreatLevels threatLevels;

        public ThreatLevelSettingsCache(GlobalData globalData, IThreatLevels threatLevels) : base(globalData)
        {
            this.threatLevels = threatLevels;
        }

        public async Task PreloadCache(ITreeForm form)
        { 
            // Returns early unless the form is showing a ThreatLevels control; this path has no
            // LongTask Start and Finish pair.
            if (form.ContentHolder.Content is not ThreatLevels control) return;
            var serviceProvider = ((App)System.Windows.Application.Current).serviceProvider;
            var groups = serviceProvider.GetService<Business.Interfaces.SystemAdministration.IGroups>();
            await DataReceiverHelper.GetServerData(this, form, globalData, () => groups?.GetList(form.ContentHolder, form));
            // Both sources share the cached Group collection, and only their views differ. The !
            // below assumes each View is a ListCollectionView.
            control.SelectedGroupsListSource.Source = globalData.Cache.Get<Group>();
            control.GroupsListSource.Source = globalData.Cache.Get<Group>();
            (control.GroupsListSource.View as ListCollectionView)!.CustomSort = new ByNameSorterStandard();
            (control.SelectedGroupsListSource.View as ListCollectionView)!.CustomSort = new ByNameSorterStandard();
        }

        public async Task GetItemsSource(ITreeForm form)
        {
            // The form is passed twice: once as the tree form and once as the ILongTask argument.
            await DataReceiverHelper.GetServerData(this, form, globalData, () => ThreatLevels_Load(form, form));
            form.ItemsSortedSource.Source = globalData.Cache.Get<ThreatLevelSettings>();
            form.QuickFilterTextBoxControl.Visibility = System.Windows.Visibility.Collapsed;
        }


        private async Task<ObservableCollection<ThreatLevelSettings>> ThreatLevels_Load(ITreeForm form, ILongTask LongTask = null)
        {
            ObservableCollection<ThreatLevelSettings>? result = null;
            form.LongTask.Start(LongTaskType.LoadThreatLevels);

            try
            {
                var settings = await threatLevels.GetSettings();
                // Every loaded setting has EndEdit called before it goes into the collection.
                foreach (var setting in settings) setting.EndEdit();
                result = new ObservableCollection<ThreatLevelSettings>(settings);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.LoadThreatLevels);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
            }

            form.LongTask.Finish(LongTaskType.LoadThreatLevels);
            // A failed request leaves result null, so callers get an empty collection rather than
            // null.
            return result ?? new ObservableCollection<ThreatLevelSettings>();
        }

        public async Task<bool> Save(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            var viewModel = (ThreatLevelSettings)data;
            form.LongTask.Start(LongTaskType.UpdateThreatLevel);
            // Walks backwards so RemoveAt never shifts entries that are not yet checked. Example:
            // with three commands where indices 2 and 0 match, index 2 is removed, index 1 is
            // kept, then index 0 is removed. The removal changes the view model itself and is not
            // undone if the update fails.
            for (int x = viewModel.Commands.Count - 1; x >= 0; x--) 
                if (viewModel.Commands[x].GroupID == int.MaxValue) viewModel.Commands.RemoveAt(x);

            try { await threatLevels.UpdateSettings(viewModel); }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.UpdateThreatLevel);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }

            // The edit session restarts only when UpdateSettings succeeds.
            viewModel.EndEdit();
            viewModel.BeginEdit();

            form.LongTask.Finish(LongTaskType.UpdateThreatLevel);
            return true;
        }

        /// <summary>
        /// Keys that pair each LongTask.Start call with its Finish call.
        /// </summary>
        private enum LongTaskType
        {
            LoadThreatLevels,
            UpdateThreatLevel
        }
    }
}
