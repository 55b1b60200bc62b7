/*
 * Loads and saves the alarm external command assignments for a tree form, and prepares the data of
 * the AlarmExternalCommands control. GetList binds the form's item list to the cached settings,
 * and Save sends the edited pairs to the server. PreLoadCache fetches alarm definitions and hot
 * commands in parallel, then wires the control's three sources, their name sorting and its two
 * filters. All three methods read their results from globalData.Cache after the server calls
 * finish.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Business.Interfaces.Common;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.AlarmEventDefinition;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public class AlarmExternalCommandsCache : CacheBase
    {
        /// <summary>
        /// Key passed to the form's long-task indicator, which is started and finished around
        /// saving.
        /// </summary>
        private enum LongTaskType
        {
            SaveAlarmExternalCommands
        }

        /// <summary>
        /// The first service fetches the settings into the cache; the second is the server client
        /// that stores the pairs.
        /// </summary>
        private readonly IAlarmExternalCommands alarmExternalCommandsList;
        private readonly Interfaces.ServerClient.AlarmEventDefinition.IAlarmExternalCommands alarmExternalCommands;

        public AlarmExternalCommandsCache(GlobalData globalData, IAlarmExternalCommands alarmExternalCommandsList, Interfaces.ServerClient.AlarmEventDefinition.IAlarmExternalCommands alarmExternalCommands) : base(globalData)
        {
            this.alarmExternalCommandsList = alarmExternalCommandsList;
            this.alarmExternalCommands = alarmExternalCommands;
        }

        internal async Task GetList(ITreeForm form)
        {
            await DataReceiverHelper.GetServerData(this, form, globalData, () => alarmExternalCommandsList.Get(form.ContentHolder, form));

            // The completely-set flag stays false while the source and its custom sort are being
            // replaced. It becomes true only once both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<AlarmExternalCommandSettings>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            AlarmExternalCommandSettings op = (AlarmExternalCommandSettings)data;

            form.LongTask.Start(LongTaskType.SaveAlarmExternalCommands);

            try
            {
                await this.alarmExternalCommands.Save(op.AlarmExternalCommands);
            }
            catch (Exception ex)
            {
                // The long task is finished on the error path as well as the success path. The
                // error is reported through the content holder instead of being thrown, and false
                // tells the caller the save failed.
                form.LongTask.Finish(LongTaskType.SaveAlarmExternalCommands);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }
            // Reached only after a successful save: the current edit is ended and a new one begun
            // at once. After a failure neither call is made.
            op.EndEdit();
            op.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveAlarmExternalCommands);
            return true;
        }

        internal async Task PreLoadCache(ITreeForm form)
        {
            // Does nothing unless the form is currently showing an AlarmExternalCommands control.
            if (((ContentControl)form.ContentHolder).Content is not AlarmExternalCommands control) return;

            var serviceProviders = App.Current.serviceProvider;
            var alarmEventDefinitions = serviceProviders.GetService<Business.Interfaces.SystemAdministration.IAlarmEventDefinitions>();
            var hotCommands = serviceProviders.GetService<IHotCommands>();

            // Both lists are requested at once and awaited together before any source is set.
            await Task.WhenAll(DataReceiverHelper.GetServerData(this, form, globalData, () => alarmEventDefinitions.GetList(form.ContentHolder, form)),
                               DataReceiverHelper.GetServerData(this, form, globalData, () => hotCommands.GetList(form.ContentHolder, form)));

            // The definition source is set before the hot command filters are attached, because
            // both filters cast it to an IList and look AlarmID up in it.
            control.AlarmDefinitionSource.Source = globalData.Cache.Get<AlarmEventDefinition>();
            var view = (ListCollectionView)control.AlarmDefinitionSource.View;
            view.CustomSort = new ByNameSorter();

            // The first definition in name order becomes the selected alarm. With no definitions,
            // AlarmID keeps its current value.
            if (view.Count > 0)
            {
                view.MoveCurrentToPosition(0);
                AlarmEventDefinition definition = view.CurrentItem as AlarmEventDefinition;
                control.AlarmID = definition?.ID ?? 0;
            }

            // Both hot command sources get the same cached collection, but each
            // CollectionViewSource builds its own view, so the two filters below act
            // independently.
            control.AvailableHotCommandSource.Source = control.AssignedHotCommandSource.Source = globalData.Cache.Get<HotCommand>();
            view = ((ListCollectionView)control.AvailableHotCommandSource.View);
            view.CustomSort = new ByNameSorter();
            view.Filter = control.AvailableFilter;

            view = ((ListCollectionView)control.AssignedHotCommandSource.View);
            view.CustomSort = new ByNameSorter();
            view.Filter = control.AssignedFilter;
        }
    }
}
