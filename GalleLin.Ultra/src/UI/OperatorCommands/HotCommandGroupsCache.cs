using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.OperatorCommands
{
    /// <summary>
    /// Loads, saves and deletes the hot command groups; the screen picks the group's commands from
    /// the hot commands.
    /// </summary>
    public class HotCommandGroupsCache : CacheBase
    {
        private enum LongTaskType
        {
            SaveHotCommandGroup,
            DeleteHotCommandGroup,
            LoadHotCommandGroup
        }

        private readonly IHotCommandGroups hotCommandGroups;

        public HotCommandGroupsCache(GlobalData globalData, IHotCommandGroups hotCommandGroups) : base(globalData)
        {
            this.hotCommandGroups = hotCommandGroups;
        }

        /// <summary>
        /// The hot commands a group can hold.
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            if (((ContentControl)form.ContentHolder).Content is not HotCommandGroups control)
                return;

            var hot = App.Current.serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.Common.IHotCommands>();
            await DataReceiverHelper.GetServerData<HotCommand>(this, form, globalData, () => hot.GetList(form.ContentHolder, form));

            control.AvailableListSource.Source = globalData.Cache.Get<HotCommand>();
            ((ListCollectionView)control.AvailableListSource.View).CustomSort = new ByNameSorter();
            ((ListCollectionView)control.AvailableListSource.View).Filter = control.AvailableListFilter;
        }

        public async Task GetItemsSource(ITreeForm form)
        {
            var groups = App.Current.serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.Common.IHotCommandGroups>();

            await DataReceiverHelper.GetServerData<HotCommandGroup>(this, form, globalData, () => groups.GetList(form.ContentHolder, form));

            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<HotCommandGroup>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// The list holds the groups without their items; a group's items are read when it is opened.
        /// </summary>
        public async Task GetAsync(ITreeForm form, IBaseClass data)
        {
            if (data is not HotCommandGroup group || group.IsFullObject || group.ID == int.MaxValue)
                return;

            form.LongTask.Start(LongTaskType.LoadHotCommandGroup);
            try
            {
                var full = await hotCommandGroups.Get(group.ID);
                bool isChanged = group.HasChanges;
                group.Update(full);
                group.Items = full.Items;
                group.IsFullObject = true;
                if (!isChanged)
                    group.EndEdit();
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }
            form.LongTask.Finish(LongTaskType.LoadHotCommandGroup);
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var group = (HotCommandGroup)data;

            if (globalData.Cache.Get<HotCommandGroup>()?.Any(x => x.Name.ToLower() == group.Name.ToLower() && x.ID != group.ID) == true)
            {
                ThemedMessageBox.Show("Hot Command Group validation", $"Hot command group with name '{group.Name}' already exists", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveHotCommandGroup);
            try
            {
                if (group.ID == int.MaxValue)
                {
                    group.ID = await hotCommandGroups.Add(group);
                    group.IsFullObject = true;
                    globalData.Cache.Get<HotCommandGroup>()?.Add(group);
                }
                else
                {
                    await hotCommandGroups.Update(group);
                    form.RefreshItemSorting();
                }
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveHotCommandGroup);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            group.EndEdit();
            group.BeginEdit();
            form.LongTask.Finish(LongTaskType.SaveHotCommandGroup);
            return true;
        }

        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.DeleteHotCommandGroup);
            try
            {
                await hotCommandGroups.Delete(data.ID);
                globalData.Cache.Get<HotCommandGroup>()?.Remove((HotCommandGroup)data);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteHotCommandGroup);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            form.LongTask.Finish(LongTaskType.DeleteHotCommandGroup);
            return true;
        }
    }
}
