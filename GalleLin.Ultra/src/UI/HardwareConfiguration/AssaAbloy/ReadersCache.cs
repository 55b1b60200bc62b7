/*
 * Loads, saves, deletes and confirms AssaAbloy readers for a tree form, keeping them in the shared
 * cache reached through globalData. PreLoadCache fetches controllers, mag card fields and
 * schedules from the server, then binds them as name-sorted lists on the Readers control. GetItems
 * fills the form's main item list the same way. Save and Delete first validate or ask the user,
 * then call the injected readers service between LongTask.Start and Finish calls.
 * SendConfirmReadersCommand sends a hardware command and polls for its result for up to 30 seconds
 * before marking the reader confirmed.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Models;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    /// <summary>
    /// The shared cache comes from globalData, which is passed to CacheBase; each operation takes
    /// the ITreeForm whose lists, LongTask and error handling it updates.
    /// </summary>
    public class ReadersCache : CacheBase
    {
        private readonly ILoggerAdapter<ReadersCache> logger;
        private readonly IReaders readers;

        /// <summary>
        /// These are the keys passed to form.LongTask, one key for each long-running operation.
        /// </summary>
        private enum LongTaskType
        {
            SaveReader,
            DeleteReader,
            SendConfirmReadersCommand
        }

        public ReadersCache(GlobalData globalData,
            ILoggerAdapter<ReadersCache> logger,
            IReaders readers) : base(globalData)
        { 
            this.logger = logger;
            this.readers = readers;
        }

        internal async Task PreLoadCache(ITreeForm form)
        {
            // If the form's content is not a Readers control, nothing is fetched or bound.
            var control = form.ContentHolder.Content as Readers ?? null;
            if (control == null)
                return;

            var controllers = App.Current.serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IControllers>();
            var magCardFields = App.Current.serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IMagCardFields>();
            var schedules = App.Current.serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.ISchedules>();
            // The three fetches go through DataReceiverHelper together. Binding below starts only
            // after all three finish, and it reads the results from globalData.Cache.
            await Task.WhenAll([
                DataReceiverHelper.GetServerData(this, form, globalData, async () => await controllers.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData(this, form, globalData, async () => await magCardFields.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData(this, form, globalData, async () => await schedules.GetList(form.ContentHolder, form)),
                ]);

            control.ControllerListSource.Source = globalData.Cache.Get<AssaAbloyController>();
            // The cast depends on the bound source producing a ListCollectionView, which WPF does
            // for IList sources; ByNameSorter becomes its custom sort.
            var view = (ListCollectionView)control.ControllerListSource.View;
            view.CustomSort = new ClientCommon.ByNameSorter();
            await form.SetFilterBySource(globalData.Cache.Get<AssaAbloyController>());

            control.MagCardFieldListSource.Source = globalData.Cache.Get<AssaAbloyMagCardField>();
            view = (ListCollectionView)control.MagCardFieldListSource.View;
            view.CustomSort = new ClientCommon.ByNameSorter();
            // Every entry after the first is removed before the view is appended, so repeated
            // preloads do not stack containers. For example, 3 entries become 1 after two RemoveAt
            // calls, and 2 after the Add.
            while (control.MagCardFieldListCompositeCollection.Count > 1)
                control.MagCardFieldListCompositeCollection.RemoveAt(control.MagCardFieldListCompositeCollection.Count - 1);
            control.MagCardFieldListCompositeCollection.Add(new CollectionContainer { Collection = view });

            control.SchedulesListSource.Source = globalData.Cache.Get<AssaAbloySchedule>();
            view = (ListCollectionView)control.SchedulesListSource.View;
            view.CustomSort = new ClientCommon.ByNameSorter();
            // The same trimming keeps only the first schedule entry before the sorted view is
            // added.
            while (control.ScheduleListCompositeCollection.Count > 1)
                control.ScheduleListCompositeCollection.RemoveAt(control.ScheduleListCompositeCollection.Count - 1);
            control.ScheduleListCompositeCollection.Add(new CollectionContainer { Collection = view });
        }

        internal async Task GetItems(ITreeForm form)
        {
            // This IReaders is the business-layer service resolved at call time, not the injected
            // readers field that Update and Delete use.
            var list = App.Current.serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IReaders>();
            await DataReceiverHelper.GetServerData(this, form, globalData, async () => await list.GetList(form.ContentHolder, form));

            // The flag is false while the source and sort are being replaced and true once both
            // are set, so code that reads it can tell whether the list is mid-rebuild.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<AssaAbloyReader>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ClientCommon.ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var cache = globalData.Cache.Get<AssaAbloyReader>();
            AssaAbloyReader reader = (AssaAbloyReader)data;

            var message = string.Empty;
            // The name check ignores case and skips the reader itself. Renaming one's own 'Lobby'
            // to 'LOBBY' passes, but another reader named 'lobby' blocks the save.
            if (cache.Any(x => (x.Name.ToLower() == reader.Name.ToLower()) && (x.ID != reader.ID)))
                message = string.Format("Reader with name '{0}' already exists", reader.Name);

            // This check runs after the name check and overwrites its message, so at most one
            // message is shown.
            if (reader.ID == int.MaxValue)
                message = "Reader can not be created from interface";

            if (!string.IsNullOrEmpty(message))
            {
                ThemedMessageBox.Show("Reader validation",
                    message,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxResult.Cancel,
                    new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error)
                    {
                        Owner = System.Windows.Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    });
                return false;
            }

            // A failed validation returns before this point, so no Finish is needed for that path.
            form.LongTask.Start(LongTaskType.SaveReader);
            try
            {
                await readers.Update(reader);
                // EndEdit followed by BeginEdit commits the saved values and reopens editing, so
                // later edits are tracked from the saved state.
                reader.EndEdit();
                reader.BeginEdit();
            }
            catch (Exception e)
            {
                // On failure the task is finished before the error goes to the content holder, and
                // false tells the caller the save did not happen.
                form.LongTask.Finish(LongTaskType.SaveReader);
                form.ContentHolder.RequestErrorParce(e);
                return false;
            }
            form.LongTask.Finish(LongTaskType.SaveReader);
            return true;
        }

        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            // Any answer other than Yes cancels before the server or the cache is touched.
            if (ThemedMessageBox.Show("Reader deleting...", "Do you really want to delete current reader?",
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxResult.Yes,
                new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Question)
                {
                    Owner = System.Windows.Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                }) != System.Windows.MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.DeleteReader);
            try
            {
                // The cached item is found before the server call. First throws if the ID is
                // missing, which reaches the catch and returns false without calling Delete.
                var itemToRemove = globalData.Cache.Get<AssaAbloyReader>().First(x => x.ID == data.ID);

                await readers.Delete(data.ID);
                // The cache is updated only after the server delete succeeds: the entry is removed
                // by ID, and the object is also removed from the collection that Get returns.
                globalData.Cache.RemoveFromCache<AssaAbloyReader>(data.ID);
                globalData.Cache.Get<AssaAbloyReader>().Remove(itemToRemove);
                form.LongTask.Finish(LongTaskType.DeleteReader);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.DeleteReader);
                form.ContentHolder.RequestErrorParce(e);
                return false;
            }
            return true;
        }

        internal async Task SendConfirmReadersCommand(ITreeForm form, AssaAbloyReader reader)
        {
            OperatorCommandResult? result = null;
            // The 30-second deadline is fixed before the command is sent, so time spent sending
            // counts against it.
            var waitUntil = DateTime.Now.AddSeconds(30);

            form.LongTask.Start(LongTaskType.SendConfirmReadersCommand);
            try
            {
                var operatorCommands = App.Current.serviceProvider.GetRequiredService<IOperatorCommands>();
                var message = new CommandMessage
                {
                    CommandID = HardwareCommands.ConfirmReaders,
                    HardwareType = HardwareType.AssaAbloy,
                    ObjectID = reader.ID,
                    ObjectType = ObjectType.AssaAbloyReader
                };
                await operatorCommands.SendOperatorCommand(message);
                // GetResult is called at least once, then about once a second. The loop stops at
                // the first found result or when the deadline passes, and in the second case
                // result stays null.
                do
                {
                    var res = await operatorCommands.GetResult(message);
                    if (res.Found)
                    {
                        result = res;
                        break;
                    }
                    await Task.Delay(1000);
                }
                while (DateTime.Now < waitUntil);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.SendConfirmReadersCommand);
                form.ContentHolder.RequestErrorParce(e);
                return;
            }

            // A null result means no found result arrived before the deadline.
            if (result == null)
            {
                form.LongTask.Finish(LongTaskType.SendConfirmReadersCommand);
                ThemedMessageBox.Show("Reader confirming...", "Command execution result is not received",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxResult.Cancel,
                    new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error)
                    {
                        Owner = System.Windows.Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    });
            }
            else if (!string.IsNullOrEmpty(result.Result))
            {
                // A non-empty Result text is treated as a failure message and shown as an error.
                form.LongTask.Finish(LongTaskType.SendConfirmReadersCommand);
                ThemedMessageBox.Show("Reader confirming...", result.Result,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxResult.Cancel,
                    new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error)
                    {
                        Owner = System.Windows.Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    });
            }
            else
            {
                // Confirmed is committed with EndEdit and BeginEdit only when the reader had no
                // pending changes. If the user had unsaved edits, the flag joins them and is saved
                // with them later.
                var setEdited = reader.HasChanges;
                reader.Confirmed = true;
                if (!setEdited)
                {
                    reader.EndEdit();
                    reader.BeginEdit();
                }
            }
            form.LongTask.Finish(LongTaskType.SendConfirmReadersCommand);
        }
    }
}
