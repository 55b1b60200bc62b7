/*
 * Keeps the client-side list of elevators in step with the server for a tree-style editing form,
 * and checks edits before they are sent. Save, GetAsync and Delete each wrap their server call in
 * a LongTask Start/Finish pair on the form, and pass failures to HttpExceptionParcer. All methods
 * read and change the shared DCDElevator list in globalData.Cache, which GetItemsSource also binds
 * to the form's sorted view. PreLoadCache fills the site, time period and card format lists the
 * elevator editor needs. InitNewObject picks a default controller and address for a new record.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.Ultra.Models;
using IBaseClass = GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass;
using ISites = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.ISites;
 
namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    public class ElevatorsCache : CacheBase
    {
        /// <summary>
        /// Server client used for Add, Update, Get and Delete of single elevators.
        /// </summary>
        private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IElevators elevators;
        /// <summary>
        /// Used only by GetItemsSource to load the whole elevator list.
        /// </summary>
        private readonly GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IElevators elevatorsList;
 
        public ElevatorsCache(GlobalData globalData, GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IElevators elevators, GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IElevators elevatorsList) : base(globalData)
        {
            this.elevators = elevators;
            this.elevatorsList = elevatorsList;
        }
 
        /// <summary>
        /// Returns false without contacting the server when validation fails, and false after a
        /// server error; true only when the server accepted the record and the cache was updated.
        /// If both checks fail, the address message replaces the name message because it is
        /// assigned second.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            DCDElevator elevator = (DCDElevator) data;
            string message = string.Empty;
 
            // The cached list itself, so the Add below and the reader-setting copy further down
            // change the shared cache directly.
            var ElevatorsCache = globalData.Cache.Get<DCDElevator>();
            // Names are compared case-insensitively across all elevators: "Lift A" clashes with
            // "lift a" even on another controller. Excluding the record's own ID lets an existing
            // elevator keep its name.
            if (ElevatorsCache.Any(x =>
                x.Name.ToLower() == elevator.Name.ToLower() && x.ID != elevator.ID))
            {
                message = $"Elevator with name '{elevator.Name}' already exists";
            }
 
            // Addresses only need to be unique within one controller: address 3 on controller 5
            // and address 3 on controller 7 are both accepted.
            if (ElevatorsCache.Any(x => x.Address == elevator.Address && x.ID != elevator.ID && x.ControllerID == elevator.ControllerID))
            {
                message = $"Elevator with address '{elevator.Address}' already exists";
            }
 
            if (!string.IsNullOrEmpty(message))
            {
                _ = ThemedMessageBox.Show($"Elevator validation", message, System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxResult.OK, new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error, false)
                    {
                        AllowTextSelection = true,
                        ShowActivated = true,
                        Owner = System.Windows.Window.GetWindow(form.ContentHolder),
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    });
                return false;
            }
 
            form.LongTask.Start(LongTaskType.SaveElevators);
            // int.MaxValue in ID marks a record not yet stored on the server; GetAsync skips such
            // records too.
            if (elevator.ID == int.MaxValue)
            { // add
                try
                {
                    DCDElevator result = await elevators.Add(elevator);
                    elevator.ID = result.ID;
                    elevator.SelectedEvents = result.SelectedEvents;
                    foreach (DCDElevatorAlarm alarm in elevator.Alarms)
                    {
                        // Alarms are matched to the server's reply by Number; an alarm with no
                        // match keeps its local ID.
                        alarm.ID = result.Alarms.FirstOrDefault(x => x.Number == alarm.Number)?.ID ?? alarm.ID;
                    }
                    // Marked full so GetAsync does not fetch the record again.
                    elevator.IsFullObject = true;
                    ElevatorsCache.Add(elevator);
                }
                catch (Exception e)
                {
                    form.LongTask.Finish(LongTaskType.SaveElevators);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                    return false;
                }
            }
            else
            {  // update
                try
                {
                    DCDElevator result = await elevators.Update(elevator);
                    // Update matches alarms by list position, not by Number, so it relies on the
                    // reply listing alarms in the same order. Only alarms whose ID is zero or
                    // negative (not yet stored) take the server's ID.
                    for (int i = 0; i < elevator.Alarms.Count; i++)
                    {
                        if (elevator.Alarms[i].ID <= 0)
                        {
                            elevator.Alarms[i].ID = result.Alarms[i].ID;
                        }
                    }
                    elevator.SelectedEvents = result.SelectedEvents;
                    form.RefreshItemSorting();
                }
                catch (Exception e)
                {
                    form.LongTask.Finish(LongTaskType.SaveElevators);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                    return false;
                }
            }
            // After a successful save, Wiegand mode, reader type, ABA mode and card formats are
            // copied to every other cached elevator on the same controller. EndEdit then commits
            // each of them.
            foreach (DCDElevator x in ElevatorsCache.Where(x =>
                x.ControllerID == elevator.ControllerID &&
                x.ID != elevator.ID))
            {
                x.WeigandMode = elevator.WeigandMode;
                x.ReaderType = elevator.ReaderType;
                x.ABAMode = elevator.ABAMode;
                // Clearing and refilling keeps the same CardFormats collection object on the other
                // elevator.
                x.CardFormats.Clear();
                foreach (int format in elevator.CardFormats)
                {
                    x.CardFormats.Add(format);
                }
                x.EndEdit();
            }
            // Commits the saved values, then opens a new edit session on the record.
            elevator.EndEdit();
            elevator.BeginEdit();
            form.LongTask.Finish(LongTaskType.SaveElevators);
            return true;
        }
        public async Task GetItemsSource(ITreeForm form)
        {
            // Loads the list from the server into the cache, then points the form's sorted source
            // at the cached list with a name sort. The completely-set flag is false while the
            // source is being replaced.
            await DataReceiverHelper.GetServerData<DCDElevator>(this, form, globalData, async () => await elevatorsList.GetList(form.ControllersListComboBoxControl, form));
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<DCDElevator>();
            ((System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }
        internal async Task PreLoadCache(ITreeForm form)
        {
            // Does nothing unless the form is currently showing the Elevators control.
            if (form.ContentHolder.Content is not Elevators control)
            {
                return;
            }
            System.IServiceProvider serviceProvider = ((App)System.Windows.Application.Current).serviceProvider;
            var sites = serviceProvider.GetService<ISites>();
            var cardFormats = serviceProvider.GetService<ICardFormats>();
            var timePeriods = serviceProvider.GetService<ITimePeriods>();
            // The three lists load at the same time; the bindings below run only after all three
            // have finished.
            await Task.WhenAll(
                DataReceiverHelper.GetServerData<DCDSite>(this, form, globalData, async () => await sites.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod>(this, form, globalData, async () => await timePeriods.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData<CardFormat>(this, form, globalData, async () => await cardFormats.Get(form.ContentHolder, form)));
 
            control.TimeZoneListSource.Source = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod>();
            ((System.Windows.Data.ListCollectionView)control.TimeZoneListSource.View).CustomSort = new ByNameSorter();
 
            control.SitesListSource.Source = globalData.Cache.Get<DCDSite>();
            ((System.Windows.Data.ListCollectionView)control.SitesListSource.View).CustomSort = new ByNameSorter();
 
            await form.SetFilterBySource(globalData.Cache.Get<DCDSite>());
        }
 
        /// <summary>
        /// Example: with no controller chosen, ControllerID becomes the ID of the first cached
        /// site, or 0 if there is none.
        /// </summary>
        internal void InitNewObject(BaseClass baseClass)
        {
            if (baseClass is not DCDElevator elevator)
            {
                return;
            }
            // if controller is not selected
            if (elevator.ControllerID == 0)
            {
                elevator.ControllerID = globalData.Cache.Get<DCDSite>()?.FirstOrDefault()?.ID ?? 0;
            }
            // Addresses already used on that controller, in ascending order.
            int[] used = globalData.Cache.Get<DCDElevator>()?.Where(x => x.ControllerID == elevator.ControllerID)
                .OrderBy(x => x.Address).Select(x => (int)x.Address).ToArray() ?? [];
            if (used.Length == 0)
            {
                elevator.Address = 0;
            }
            else if (used.Length != 0)
            {
                // Looks for the lowest free address below the highest one in use. For used
                // [0,1,3], Range(0,3) gives 0,1,2; removing the used ones leaves 2. For used [2],
                // the result is 0.
                var newAddr = Enumerable.Range(0, used[^1]).Except(used).ToArray();
                if (newAddr.Length != 0)
                {
                    elevator.Address = (byte)newAddr[0];
                }
                else
                {
                    // No gap, so the next address after a packed run is taken: used [0,1,2] gives
                    // 3.
                    elevator.Address = (byte)used.Length;
                }
            }
 
            // Keeps the address within 0 to 6. For example, used [0..6] would give 7, which wraps
            // back to 0.
            if (elevator.Address > 6)
            {
                elevator.Address = 0;
            }
        }
        /// <summary>
        /// Fetches the complete record on demand. Non-elevators, records already fully loaded and
        /// unsaved new records (ID int.MaxValue) are skipped.
        /// </summary>
        internal async Task GetAsync(ITreeForm form, IBaseClass data)
        {
            if (data is not DCDElevator elevator || elevator.IsFullObject || elevator.ID == int.MaxValue)
            {
                return;
            }
            form.LongTask.Start(LongTaskType.LoadElevatorInfo);
            try
            {
                DCDElevator result = await elevators.Get(elevator.ID);
                // HasChanges is read before Update, so the check reflects the state before the
                // server data is merged. EndEdit runs only if the record had no edits beforehand.
                bool hasChanges = elevator.HasChanges;
                elevator.Update(result);
                elevator.AlarmsSimple = null;
                elevator.IsFullObject = true;
                if (!hasChanges)
                {
                    elevator.EndEdit();
                }
                form.LongTask.Finish(LongTaskType.LoadElevatorInfo);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.LoadElevatorInfo);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
            }
        }
 
        /// <summary>
        /// Any answer other than Yes returns false without a server call.
        /// </summary>
        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            if (ThemedMessageBox.Show("Elevator deleting...", "Do you really want to delete current elevator?", System.Windows.MessageBoxButton.YesNo,
                   System.Windows.MessageBoxResult.Yes, new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Question, false)
                   {
                       AllowTextSelection = true,
                       ShowActivated = true,
                       Owner = System.Windows.Window.GetWindow(form.ContentHolder),
                       WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                   }) != System.Windows.MessageBoxResult.Yes)
            {
                return false;
            }
            form.LongTask.Start(LongTaskType.DeleteElevators);
            try
            {
                await elevators.Delete(data.ID);
                // The cache is cleaned only after the server delete succeeds. On failure, the
                // elevator and its floors stay cached.
                DCDElevator? foundElev = globalData.Cache.Get<DCDElevator>()?.FirstOrDefault(x => x.ID == data.ID);
                if (foundElev != null)
                {
                    _ = globalData.Cache.Get<DCDElevator>()?.Remove(foundElev);
                }
 
                var floors = globalData.Cache.Get<DCDFloor>();
                if (floors != null)
                {
                    // Floors of the deleted elevator are removed too. ToArray takes a copy first,
                    // so removing from floors does not change the collection being enumerated.
                    foreach (DCDFloor floor in floors.Where(x => x.ElevatorID == data.ID).ToArray())
                    {
                        _ = floors.Remove(floor);
                    }
                }
 
                form.LongTask.Finish(LongTaskType.DeleteElevators);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.DeleteElevators);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Keys for the form's LongTask. Each Start in this class has a matching Finish on the
        /// success path and on the exception path.
        /// </summary>
        private enum LongTaskType
        {
            SaveElevators,
            DeleteElevators,
            LoadElevatorInfo
        }
    }
}
