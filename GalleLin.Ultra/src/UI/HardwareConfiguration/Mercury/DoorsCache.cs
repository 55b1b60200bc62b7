/*
 * Requests Mercury door data and its related controller, time period, tenant, reader, output and
 * input lists from the server, then binds them from the shared globalData cache to the Doors
 * editing control and the tree form. PreLoadCache fetches the six lookup lists concurrently and
 * only then builds filtered, name-sorted views over the cached lists; GetItems does the same for
 * the doors themselves. Save checks the edited door against cached doors before calling the server
 * and adds a new door to the cache on success. Delete confirms with the user, deletes on the
 * server, then drops the cached door. InitNewObject fills defaults on a new door, including the
 * lowest free door number.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Mercury;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels;
using IDoors = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IDoors;
using IReaders = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IReaders;
using IOutputs = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IOutputs;
using IInputs = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IInputs;

using MercuryReader = GalleLin.Ultra.ViewModels.Mercury.MercuryReader;

using IControllers = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IControllers;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    /// <summary>
    /// globalData is handed to CacheBase and also used directly here; the injected doors service
    /// performs the server-side Add, Update and Delete.
    /// </summary>
    public class DoorsCache(GlobalData globalData, ILoggerAdapter<DoorsCache> logger, IDoors doors) : CacheBase(globalData)
    {
        /// <summary>
        /// Keys passed to form.LongTask.Start and Finish so each long operation is started and
        /// finished under the same key.
        /// </summary>
        private enum LongTaskType { SaveDoor, CheckDeleteDoor, DeleteDoor };

        /// <summary>
        /// Does nothing unless the form currently shows a Doors control, since every view below is
        /// attached to that control's sources.
        /// </summary>
        internal async Task PreLoadCache(ITreeForm form)
        {
            if (form.ContentHolder.Content is not Doors control)
                return;

            var ControllerList = App.Current.serviceProvider.GetRequiredService<IControllers>();
            var TimePeriodList = App.Current.serviceProvider.GetRequiredService<ITimePeriods>();
            var TenantList = App.Current.serviceProvider.GetRequiredService<ITenants>();
            var ReadersList = App.Current.serviceProvider.GetRequiredService<IReaders>();
            var OutputsList = App.Current.serviceProvider.GetRequiredService<IOutputs>();
            var InputsList = App.Current.serviceProvider.GetRequiredService<IInputs>();

            // All six requests run concurrently and are awaited together, so the views built below
            // read the cache only after every list has been requested.
            await Task.WhenAll(new List<Task>(){
                DataReceiverHelper.GetServerData<MercuryController>(this, form, globalData, () => {
                    return ControllerList.GetList(form.ContentHolder, form);
                }),
                DataReceiverHelper.GetServerData<TimePeriod>(this, form, globalData, () => {
                    return TimePeriodList.GetList(form.ContentHolder, form);
                }),
                DataReceiverHelper.GetServerData<Tenant>(this, form, globalData, () => {
                    return TenantList.Get(form.ContentHolder, form);
                }),
                DataReceiverHelper.GetServerData<MercuryReader>(this, form, globalData, () => {
                    return ReadersList.GetList(form.ContentHolder, form);
                }),
                DataReceiverHelper.GetServerData<MercuryOutput>(this, form, globalData, () => {
                    return OutputsList.GetList(form.ContentHolder, form);
                }),
                DataReceiverHelper.GetServerData<MercuryInput>(this, form, globalData, () => {
                    return InputsList.GetList(form.ContentHolder, form);
                })
            });

            // Each source gets a ListCollectionView with a name sort and a control-supplied
            // filter; several sources share one cached list but keep separate views so each can
            // filter on its own.
            control.TenantsListSource.Source = globalData.Cache.Get<Tenant>();
            var v = (ListCollectionView)control.TenantsListSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.TenantFilter;
            // Keeps only the first entry of the composite collection and appends a fresh container
            // for the new view, so calling this again does not stack duplicate containers.
            while (control.TenantListCompositeCollection.Count > 1)
                control.TenantListCompositeCollection.RemoveAt(control.TenantListCompositeCollection.Count - 1);
            control.TenantListCompositeCollection.Add(new CollectionContainer() { Collection = v });

            // Inputs back three pickers (Rex, Egress, contact monitor), each filtered by
            // controller through its own view.
            control.RexSource.Source = globalData.Cache.Get<MercuryInput>();
            v = (ListCollectionView)control.RexSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.FilterByController;
            while (control.RexCompositeCollection.Count > 1)
                control.RexCompositeCollection.RemoveAt(control.RexCompositeCollection.Count - 1);
            control.RexCompositeCollection.Add(new CollectionContainer() { Collection = v });

            control.RexTimePeriodSource.Source = globalData.Cache.Get<TimePeriod>();
            v = (ListCollectionView)control.RexTimePeriodSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.TimePeriodFilter;

            control.EgressSource.Source = globalData.Cache.Get<MercuryInput>();
            v = (ListCollectionView)control.EgressSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.FilterByController;
            while (control.EgressCompositeCollection.Count > 1)
                control.EgressCompositeCollection.RemoveAt(control.EgressCompositeCollection.Count - 1);
            control.EgressCompositeCollection.Add(new CollectionContainer() { Collection = v });

            control.EgressTimePeriodSource.Source = globalData.Cache.Get<TimePeriod>();
            v = (ListCollectionView)control.EgressTimePeriodSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.TimePeriodFilter;

            control.ContactMonitorSource.Source = globalData.Cache.Get<MercuryInput>();
            v = (ListCollectionView)control.ContactMonitorSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.FilterByController;

            // Outputs back the lock relay and secondary shunt relay pickers.
            control.LockRelaySource.Source = globalData.Cache.Get<MercuryOutput>();
            v = (ListCollectionView)control.LockRelaySource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.FilterByController;

            control.SecondaryShuntRelaySource.Source = globalData.Cache.Get<MercuryOutput>();
            v = (ListCollectionView)control.SecondaryShuntRelaySource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.FilterByController;
            while (control.SecondaryShuntRelayCompositeCollection.Count > 1)
                control.SecondaryShuntRelayCompositeCollection.RemoveAt(control.EgressCompositeCollection.Count - 1);
            control.SecondaryShuntRelayCompositeCollection.Add(new CollectionContainer() { Collection = v });

            // Readers back both the in and out reader pickers, each with its own
            // controller-filtered view.
            control.InReaderIDSource.Source = globalData.Cache.Get<MercuryReader>();
            v = (ListCollectionView)control.InReaderIDSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.FilterByController;

            control.UnlockTimePeriodSource.Source = globalData.Cache.Get<TimePeriod>();
            v = (ListCollectionView)control.UnlockTimePeriodSource.View;
            v.Filter = control.TimePeriodFilter;
            v.CustomSort = new ByNameSorter();

            control.ToggleTimePeriodSource.Source = globalData.Cache.Get<TimePeriod>();
            v = (ListCollectionView)control.ToggleTimePeriodSource.View;
            v.Filter = control.TimePeriodFilter;
            v.CustomSort = new ByNameSorter();

            control.OutReaderIDSource.Source = globalData.Cache.Get<MercuryReader>();
            v = (ListCollectionView)control.OutReaderIDSource.View;
            v.CustomSort = new ByNameSorter();
            v.Filter = control.FilterByController;

            while (control.OutReadersCompositeCollection.Count > 1)
                control.OutReadersCompositeCollection.RemoveAt(control.OutReadersCompositeCollection.Count - 1);
            control.OutReadersCompositeCollection.Add(new CollectionContainer() { Collection = v });

            control.ControllersSource.Source = globalData.Cache.Get<MercuryController>();
            v = (ListCollectionView)control.ControllersSource.View;
            v.CustomSort = new ByNameSorter();

            // Gives the form the cached controller list as the source for its filter.
            await form.SetFilterBySource(globalData.Cache.Get<MercuryController>());
        }

        /// <summary>
        /// Loads the doors themselves into the cache and makes them the form's sorted item source.
        /// </summary>
        internal async Task GetItems(ITreeForm form)
        {
            // This is the business-layer IDoors, distinct from the server-client IDoors alias
            // injected through the constructor.
            var list = App.Current.serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IDoors>();
            await DataReceiverHelper.GetServerData<MercuryDoor>(this, form, globalData, () => {
                return list.GetList(form.ContentHolder, form);
            });

            // The flag is false exactly while the source is replaced and its name sort attached,
            // and is set again once both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<MercuryDoor>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Returns false without starting a long task when validation fails, and false after
        /// reporting the error when the server call throws.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var DoorsCache = globalData.Cache.Get<MercuryDoor>();
            var door = (MercuryDoor)data;

            var message = string.Empty;
            // Names are compared case-insensitively, and the door's own ID is excluded so an
            // unchanged name does not match itself.
            if (DoorsCache.Any(x => x.Name.ToLower() == door.Name.ToLower() && x.ID != door.ID))
            {
                message = string.Format("Door with name '{0}' already exists", door.Name);
            }
            // A door address is the controller plus MR model, channel, Sio and number; if both
            // checks match, this message replaces the name message, so only the address conflict
            // is shown.
            if (DoorsCache.Any(x => x.ControllerID == door.ControllerID &&
                   x.MRModelID == door.MRModelID && x.Channel == door.Channel && x.Sio == door.Sio &&
                   x.Number == door.Number && x.ID != door.ID))
            {
                message = string.Format($"Door with address '{door.MRModelID}:{door.Channel}:{door.Sio}:{door.Number}' already exists");
            }
            if (!string.IsNullOrEmpty(message))
            {
                _ = ThemedMessageBox.Show(title: $"Door validation", messageBoxText: message,
                    button: MessageBoxButton.OK, icon: MessageBoxResult.OK,
                    parameters: new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    { 
                        Owner = Window.GetWindow(form.ContentHolder), 
                        ShowActivated = true, 
                        AllowTextSelection = true, 
                        WindowStartupLocation = WindowStartupLocation.CenterOwner 
                    });

                return false;
            }

            form.LongTask.Start(LongTaskType.SaveDoor);
            try
            {
                // An ID of int.MaxValue marks a door that has never been saved; Add returns the
                // server-assigned ID, and only then is the door added to the cache.
                if (door.ID == int.MaxValue)
                {
                    door.ID = await doors.Add(door);
                    door.IsFullObject = true;
                    DoorsCache.Add(door);
                }
                else
                {
                    await doors.Update(door);
                }
                // Reached only after the server call succeeds, so a failed save leaves the door in
                // its current edit state.
                door.EndEdit();
                door.BeginEdit();
            }
            catch (Exception ex)
            {
                // Finish is called before the error is reported so the long-task state is closed
                // on the failure path too.
                form.LongTask.Finish(LongTaskType.SaveDoor);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            form.LongTask.Finish(LongTaskType.SaveDoor);
            return true;
        }

        /// <summary>
        /// Only acts on MercuryDoor instances; other objects are left untouched.
        /// </summary>
        internal void InitNewObject(BaseClass baseClass)
        {
            if (baseClass is not MercuryDoor door)
                return;

            door.MRModelID = MRModel.MR80;
            // A ControllerID of 0 is treated as unset and replaced by the first cached controller,
            // staying 0 when no controllers are cached.
            if (door.ControllerID == 0)
                door.ControllerID = globalData.Cache.Get<MercuryController>()?.FirstOrDefault()?.ID ?? 0;
            // Collects the sorted numbers already used by doors on the same controller, channel
            // and Sio; MRModelID is not part of this match.
            int[] numbers = globalData.Cache.Get<MercuryDoor>()?.Where(x => x.ControllerID == door.ControllerID &&
                x.Channel == door.Channel && x.Sio == door.Sio).OrderBy(x => x.Number).Select(x => (int)x.Number).ToArray();
            // Get may yield null, which the null-conditional chain turns into a null array; an
            // empty array keeps the logic below uniform.
            if (numbers == null) numbers = [];

            if (numbers.Length == 0) door.Number = 0;
            else if (numbers.Length > 0)
            {
                // Range covers 0 up to one below the highest used number, so Except yields the
                // gaps; for used numbers {0,1,3} the range is 0,1,2 and the first gap 2 is chosen.
                int[] intNumbers = Enumerable.Range(0, numbers[^1]).Except(numbers).ToArray();
                if (intNumbers.Length > 0)
                {
                    door.Number = (byte)intNumbers[0];
                }
                else
                {
                    // With no gaps the numbers are contiguous from 0, so their count is the next
                    // number; for {0,1,2} the result is 3, and for {0} the range is empty and the
                    // result is 1.
                    door.Number = (byte)numbers.Length;
                }
            }
            if (door.Number > 255)
                door.Number = 0;
        }

        /// <summary>
        /// Returns false when the user declines, without starting a long task or touching the
        /// cache.
        /// </summary>
        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            if (ThemedMessageBox.Show(title: "Door deleting...",
                messageBoxText: "Do you really want to delete current door?", button: MessageBoxButton.YesNo,
                icon: MessageBoxResult.Yes, parameters: new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                { 
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true, 
                    AllowTextSelection = true, 
                    WindowStartupLocation = WindowStartupLocation.CenterOwner 
                }) != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.DeleteDoor);
            try
            {
                // The cached door is looked up before the server call; if it is missing, First
                // throws and the error path reports it without calling the server.
                var toRemove = globalData.Cache.Get<MercuryDoor>().First(x => x.ID == data.ID);
                await doors.Delete(data.ID);
                // The door leaves the cache only after the server delete succeeds, so a failed
                // delete keeps the cache in step with the server.
                _ = globalData.Cache.Get<MercuryDoor>().Remove(toRemove);
                form.LongTask.Finish(LongTaskType.DeleteDoor);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteDoor);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            return true;
        }
    }
}
