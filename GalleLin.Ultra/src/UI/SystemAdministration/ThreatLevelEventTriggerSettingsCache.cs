/*
 * Loads and saves the threat level event trigger settings shown in a
 * ThreatLevelEventTriggerSettings control. PreLoadCache fetches the trigger list into a view model
 * for the control, then fills the global cache with alarm event definitions and binds the
 * control's two alarm definition views to that cached collection. Save sends the view model's
 * triggers back to the server. Both wrap their server calls in a LongTask Start and Finish pair
 * and report request errors on the form's content holder.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Windows.Data;
using GalleLin.ClientCommon;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public class ThreatLevelEventTriggerSettingsCache : CacheBase
    {
        /// <summary>
        /// Server client for the trigger list, read in PreLoadCache and written in Save.
        /// </summary>
        private readonly IThreatLevelEventTriggers threatLevelEventTriggers;

        public ThreatLevelEventTriggerSettingsCache(GlobalData globalData, IThreatLevelEventTriggers threatLevelEventTriggers) : base(globalData)
        {
            this.threatLevelEventTriggers = threatLevelEventTriggers;
        }

        internal async Task PreLoadCache(ITreeForm form)
        {
            // Does nothing unless the form is currently showing the trigger settings control.
            if (form.ContentHolder.Content is not ThreatLevelEventTriggerSettings control) return;
            form.LongTask.Start(LongTaskType.LoadThreatLevelEvents);
            ViewModels.SystemAdministration.ThreatLevelEventTriggerSettings viewModel;

            try
            {
                viewModel = new ViewModels.SystemAdministration.ThreatLevelEventTriggerSettings(new ObservableCollection<ThreatLevelEventTrigger>((await threatLevelEventTriggers.GetList())));
                // This EndEdit then BeginEdit pair is the same one Save runs after a successful
                // update, so loaded data and saved data both start a fresh edit session.
                viewModel.EndEdit();
                viewModel.BeginEdit();
            }
            catch (Exception ex)
            {
                // On a failed fetch, the long task ends before the error is shown, and the
                // control's triggers and alarm lists stay unassigned.
                form.LongTask.Finish(LongTaskType.LoadThreatLevelEvents);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return;
            }

            control.EventTriggers = viewModel;
            var serviceProvider = ((App)System.Windows.Application.Current).serviceProvider;
            // If no service is registered, GetService returns null, and the ?. in the lambda then
            // yields null instead of a task.
            var alarmDefinition = serviceProvider.GetService<Business.Interfaces.SystemAdministration.IAlarmEventDefinitions>(); 
            await DataReceiverHelper.GetServerData(this, form, globalData, () => alarmDefinition?.GetList(form.ContentHolder, form));
            // Both views wrap the same cached collection: the Available and Assigned filters
            // decide which list shows each definition, and each list is sorted by name.
            control.AvailableAlarmDefinitionSource.Source = globalData.Cache.Get<AlarmEventDefinition>();
            var ViewSource = (ListCollectionView)control.AvailableAlarmDefinitionSource.View;
            ViewSource.CustomSort = new ClientCommon.ByNameSorter();
            ViewSource.Filter = control.AvailableFilter;
            control.AssignedAlarmDefinitionSource.Source = globalData.Cache.Get<AlarmEventDefinition>();
            var AssignedViewSource = (ListCollectionView)control.AssignedAlarmDefinitionSource.View;
            AssignedViewSource.CustomSort = new ClientCommon.ByNameSorter();
            AssignedViewSource.Filter = control.AssignedFilter;

            form.LongTask.Finish(LongTaskType.LoadThreatLevelEvents);
        }

        internal async Task<bool> Save(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            // Any other data type makes this cast throw before the long task starts.
            var viewModel = (ViewModels.SystemAdministration.ThreatLevelEventTriggerSettings)data;
            form.LongTask.Start(LongTaskType.UpdateThreatLevelEventTriggerSettings);

            try { await threatLevelEventTriggers.Update(viewModel.ThreatLevelEventTriggers); }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.UpdateThreatLevelEventTriggerSettings);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }

            // The edit session restarts only after the server accepts the update; on failure the
            // pending edits stay and false is returned.
            viewModel.EndEdit();
            viewModel.BeginEdit();

            form.LongTask.Finish(LongTaskType.UpdateThreatLevelEventTriggerSettings);
            return true;
        }

        private enum LongTaskType
        {
            LoadThreatLevelEvents,
            UpdateThreatLevelEventTriggerSettings
        }
    }
}
