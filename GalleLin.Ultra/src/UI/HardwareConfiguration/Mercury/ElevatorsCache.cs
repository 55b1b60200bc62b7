/*
 * Keeps the client cache of Mercury elevators in step with the server and binds the elevator
 * screen's lookup lists. PreLoadCache loads the controller, reader, output and input caches at the
 * same time, then attaches sorted and filtered views to the Elevators control. GetItems loads the
 * elevators and rebinds the form's item list. Save checks the cached elevators before adding or
 * updating through the server client. Delete asks for confirmation, deletes on the server, then
 * removes the item from the cache; both Save and Delete wrap server work in LongTask Start and
 * Finish calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;
using IElevators = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IElevators;
using IElevatorsList = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IElevators;

using MercuryReader = GalleLin.Ultra.ViewModels.Mercury.MercuryReader;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    /// <summary>
    /// Handles elevators cache and related operations
    /// </summary>
    public class ElevatorsCache : CacheBase
    {
        /// <summary>
        /// Logger for this class
        /// </summary>
        private readonly ILoggerAdapter<ElevatorsCache> logger;

        /// <summary>
        /// Elevators interface for server client communication
        /// </summary>
        private readonly IElevators elevators;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="globalData">Global data object containing server client and other services</param>
        /// <param name="logger">Logger for this class</param>
        /// <param name="elevators">Elevators interface for server client communication</param>
        public ElevatorsCache(
            GlobalData globalData,
            ILoggerAdapter<ElevatorsCache> logger,
            IElevators elevators) : base(globalData)
        {
            this.logger = logger;
            this.elevators = elevators;
        }

        /// <summary>
        /// Pre-loads cache for elevators screen
        /// </summary>
        /// <param name="form">Tree form instance</param>
        internal async Task PreLoadCache(ITreeForm form)
        {
            // If the form is not showing the Elevators control, nothing is loaded or bound.
            if (((ContentControl)form.ContentHolder).Content is not Elevators control) { return; }
            // Each call resolves these services from the application's provider, and
            // GetRequiredService throws if a registration is missing.
            IControllers controllers = ((App)Application.Current).serviceProvider.GetRequiredService<IControllers>();
            IReaders readers = ((App)Application.Current).serviceProvider.GetRequiredService<IReaders>();
            IOutputs outputs = ((App)Application.Current).serviceProvider.GetRequiredService<IOutputs>();
            IInputs inputs = ((App)Application.Current).serviceProvider.GetRequiredService<IInputs>();
            // All four loads run at the same time, and binding waits for every one of them because
            // the views below read the caches they fill.
            await Task.WhenAll(new List<Task>()
            {
                DataReceiverHelper.GetServerData<MercuryController>(this, form, globalData, () => controllers.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData<MercuryReader>(this, form, globalData, () => readers.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData<MercuryOutput>(this, form, globalData, () => outputs.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData<MercuryInput>(this, form, globalData, () => inputs.GetList(form.ContentHolder, form)),
            });

            // The cached collection becomes the source, so items added to or removed from the
            // cache later appear in the view.
            control.InputsSource.Source = globalData.Cache.Get<MercuryInput>();
            ListCollectionView view = (ListCollectionView)control.InputsSource.View;
            view.CustomSort = new ByNameSorter();
            view.Filter = new Predicate<object>(control.InputsFilter);
            // Removes every entry except the first, so calling this method again does not stack up
            // input containers; for example, three entries become one, and the Add below makes
            // two.
            while (control.InputsCompositeCollection.Count > 1)
            {
                control.InputsCompositeCollection.RemoveAt(control.InputsCompositeCollection.Count - 1);
            }
            control.InputsCompositeCollection.Add(new CollectionContainer()
            {
                Collection = view,
            });

            // Outputs get the same name sort and the control's own filter, but unlike inputs they
            // are not placed in a composite collection.
            control.OutputsSource.Source = globalData.Cache.Get<MercuryOutput>();
            view = (ListCollectionView)control.OutputsSource.View;
            view.CustomSort = new ByNameSorter();
            view.Filter = new Predicate<object>(control.OutputsFilter);
            // Readers are sorted by name and are not filtered.
            control.ReadersSource.Source = globalData.Cache.Get<MercuryReader>();
            view = (ListCollectionView)control.ReadersSource.View;
            view.CustomSort = new ByNameSorter();
            // The controller cache becomes the form's filter source.
            await form.SetFilterBySource<MercuryController>(globalData.Cache.Get<MercuryController>());
        }

        /// <summary>
        /// Get elevators data from server
        /// </summary>
        /// <param name="form"> Form instance</param>
        internal async Task GetItems(ITreeForm form)
        {
            IElevatorsList list = ((App)Application.Current).serviceProvider.GetRequiredService<IElevatorsList>();
            // GetServerData fills the elevator cache that the lines below read.
            await DataReceiverHelper.GetServerData<MercuryElevator>(this, form, globalData, () =>
            list.GetList(form.ContentHolder, form));
            // The completion flag is cleared before the source and sort are replaced, and it is
            // set again only after both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<MercuryElevator>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Saves elevator using server client
        /// </summary>
        /// <param name="form">Tree form instance</param>
        /// <param name="data">Elevator to be saved</param>
        /// <returns>Task that returns boolean value which indicates is saving successful</returns>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            ObservableCollection<MercuryElevator> ElevatorsCache = globalData.Cache.Get<MercuryElevator>();
            MercuryElevator elevator = (MercuryElevator)data;
            string errortext = string.Empty;
            // Names are compared without regard to case, and the elevator's own ID is skipped so
            // it is never counted as its own duplicate; for example, "Lobby" conflicts with
            // another elevator named "lobby".
            if (ElevatorsCache.Any(x => x.Name.ToLower() == elevator.Name.ToLower() && x.ID != elevator.ID))
            {
                errortext = string.Format("Elevator with name '{0}' already exists", elevator.Name);
            }
            // This check runs after the name check and overwrites its message, so when both fail,
            // only the reader message is shown.
            if (ElevatorsCache.Any(x => x.ReaderID == elevator.ReaderID && x.ID != elevator.ID))
            {
                errortext = $"Selected Reader already assigned to another elevator";
            }
            if (!string.IsNullOrEmpty(errortext))
            {
                ThemedMessageBox.Show("Elevator validation", errortext, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Exclamation, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });
                // Returns before LongTask.Start, so there is no busy state to finish.
                return false;
            }
            form.LongTask.Start(LongTaskType.SaveElevator);
            try
            {
                // An ID of int.MaxValue marks an elevator not yet saved; the server's reply to Add
                // is copied back into it, and only new elevators are added to the cache.
                if (elevator.ID == int.MaxValue)
                {
                    elevator.Update(await elevators.Add(elevator));
                    elevator.IsFullObject = true;
                    ElevatorsCache.Add(elevator);
                }
                else
                {
                    // The server's reply to Update is copied into the existing elevator.
                    elevator.Update(await elevators.Update(elevator));
                }
                // EndEdit commits the current edit and BeginEdit opens a new one, so later changes
                // start from the saved values.
                elevator.EndEdit();
                elevator.BeginEdit();
            }
            catch (Exception ex)
            {
                // Busy state is finished before the error is reported; if Add failed, the elevator
                // was never added to the cache.
                form.LongTask.Finish(LongTaskType.SaveElevator);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }
            form.LongTask.Finish(LongTaskType.SaveElevator);
            return true;
        }

        /// <summary>
        /// Delete selected item
        /// </summary>
        /// <param name="form">Form instance</param>
        /// <param name="data">Item to delete</param>
        /// <returns>Task that returns boolean value which indicates is deleting successful</returns>
        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            // Any answer other than Yes, including closing the box, cancels the delete without
            // contacting the server.
            if (ThemedMessageBox.Show("Elevator deleting...", "Do you really want to delete current elevator?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            }) != MessageBoxResult.Yes) { return false; }
            form.LongTask.Start(LongTaskType.DeleteElevator);
            try
            {
                // The cached item is found before the server call; if it is missing, First throws,
                // the catch below runs, and the server delete is never attempted.
                MercuryElevator toRemove = globalData.Cache.Get<MercuryElevator>().First(x => x.ID == data.ID);
                await elevators.Delete(data.ID);
                // The cache is changed only after the server delete succeeds, so a failed delete
                // leaves the list unchanged.
                globalData.Cache.Get<MercuryElevator>().Remove(toRemove);
                form.LongTask.Finish(LongTaskType.DeleteElevator);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteElevator);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Initialize new object
        /// </summary>
        /// <param name="baseClass">object to initialize</param>
        internal void InitNewObject(BaseClass baseClass)
        {
            // Objects that are not elevators are left untouched.
            if (baseClass is not MercuryElevator elevator) { return; }
            // Defaults are filled in only when no controller is set, using the first cached
            // reader; for example, reader 7 on controller 3 gives ControllerID 3 and ReaderID 7,
            // while an empty or missing cache leaves both at 0.
            if (elevator.ControllerID == 0)
            {
                MercuryReader? reader = globalData.Cache.Get<MercuryReader>()?.FirstOrDefault();
                elevator.ControllerID = reader?.ControllerID ?? 0;
                elevator.ReaderID = reader?.ID ?? 0;
            }
        }

        /// <summary>
        /// Keys passed to LongTask.Start and Finish; each Start in this class is matched by a
        /// Finish with the same value on both the success path and the failure path.
        /// </summary>
        private enum LongTaskType
        {
            SaveElevator = 0,
            CheckDeleteElevator,
            DeleteElevator,
        }
    }
}
