/*
 * Backs the administration screen for alarm acknowledge messages, which holds two kinds of entry
 * told apart by IsAlarm. It loads the list into globalData.Cache, validates and saves one entry,
 * and checks and performs deletion, mirroring each server success in the cached collection.
 * Whether the user is working on comments or messages is inferred from the name of the tree's
 * selected root item, and that choice only changes dialog wording. Every server step is wrapped in
 * form.LongTask Start and Finish with a private LongTaskType key. CheckToDelete handles
 * confirmation and the usage check before Delete is called.
 */
using DevExpress.Xpf.Core;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition;
using GalleLin.Ultra.Models;

using IAlarmAckMessages = GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAlarmAckMessages;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Represent UI data/interactions logic for Alarm Acknowledge Messages administration
    /// </summary>
    public class AlarmAckMessagesCache : CacheBase
    {
        /// <summary>
        /// Server client for single-entry Add, Update, CheckForDelete and Delete. The using alias
        /// gives this interface its short name, and the list loader below needs its full name
        /// because both interfaces share one name.
        /// </summary>
        private readonly IAlarmAckMessages alarmAckMessages;

        /// <summary>
        /// Loader used only by GetItemsSource. AcknowledgementTemplatesCache resolves this same
        /// business interface from the service provider to fill its message picker from the shared
        /// cache.
        /// </summary>
        private readonly GalleLin.Ultra.Business.Interfaces.EventMonitor.IAlarmAckMessages alarmAckMessagesList;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmAckMessagesCache" /> class.
        /// </summary>
        /// <param name="globalData">The common UI application data.</param>
        /// <param name="alarmAckMessages">The interface to get AlarmAckMessages server requests.</param>
        /// <param name="alarmAckMessagesList">The interface to get AlarmAckMessageList server requests.</param>
        public AlarmAckMessagesCache(GlobalData globalData, IAlarmAckMessages alarmAckMessages, GalleLin.Ultra.Business.Interfaces.EventMonitor.IAlarmAckMessages alarmAckMessagesList)
          : base(globalData)
        {
            this.alarmAckMessages = alarmAckMessages;
            this.alarmAckMessagesList = alarmAckMessagesList;
        }

        /// <summary>
        /// Get Comment/Alarm list from server
        /// </summary>
        /// <param name="form">Parent tree form</param>
        /// <returns>Return awaitable Task</returns>
        public async Task GetItemsSource(ITreeForm form)
        {
            // Does nothing unless the hosted view is EventMessages. The ContentControl cast throws
            // if ContentHolder is another type.
            if (((ContentControl)form.ContentHolder).Content is not EventMessages)
            {
                return;
            }

            // The server data must be in globalData.Cache before the form's sorted source is
            // pointed at that cached collection.
            await DataReceiverHelper.GetServerData(this, form, this.globalData, async () => await this.alarmAckMessagesList.Get(form.ContentHolder, form));

            // The flag is false while Source is replaced but CustomSort is not yet set, and
            // becomes true once both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage>();
            ((System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ClientCommon.ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Save Comment/Alarm to server
        /// </summary>
        /// <param name="form">Parent tree form</param>
        /// <param name="data">Comment/Alarm to save</param>
        /// <returns>Return awaitable Task with boolean result</returns>
        public async Task<bool> Save(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            // Uses a case-insensitive, culture-aware ordering against "alarm". A root named
            // "Acknowledge Comments" sorts before it ("c" before "l") and gives true. "Alarm
            // Messages" sorts after it because "alarm" is its prefix, giving false.
            bool isComment = string.Compare(form.RootTreeSelectedItem.Name, "alarm", true) < 0;

            // The cast assumes an AlarmAckMessage. Any other IBaseClass throws before validation.
            var op = (ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage)data;
            string error = string.Empty;

            // Names must be unique, ignoring case, only within one kind. A comment and an alarm
            // message may both be "Reset", but two alarm messages "Reset" and "RESET" with
            // different IDs conflict.
            if (this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage>().Any(x => x.Name.ToLower() == op.Name.ToLower() && x.ID != op.ID && x.IsAlarm == op.IsAlarm))
            {
                if (isComment)
                {
                    error = $"Acknowledge Comment with name '{op.Name}' already exists";
                }
                else
                {
                    error = $"Message with name '{op.Name}' already exists";
                }
            }

            // A duplicate name returns before LongTask starts, so this path needs no Finish.
            if (string.IsNullOrEmpty(error) == false)
            {
                ThemedMessageBox.Show(isComment ? "Acknowledge Comment message validation" : "Message validation", error, MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveAlarmAckMessage);

            // An ID of int.MaxValue marks an entry not yet stored on the server, so it is added.
            // Any other ID updates the existing record.
            if (op.ID == int.MaxValue)
            {
                try
                {
                    ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage result = await this.alarmAckMessages.Add(op);
                    // Only the server's ID is taken. The same instance the caller passed in keeps
                    // its edits, is marked complete and is added to the cache.
                    op.ID = result.ID;
                    op.IsFullObject = true;
                    this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage>().Add(op);
                }
                catch (Exception ex)
                {
                    // Finish runs before the error dialog so the busy state ends. Nothing was
                    // added to the cache because the cache Add follows the awaited call.
                    form.LongTask.Finish(LongTaskType.SaveAlarmAckMessage);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }
            }
            else
            {
                try
                {
                    await this.alarmAckMessages.Update(op);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveAlarmAckMessage);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // Only updates re-sort, because a renamed entry may need to move in the name
                // order.
                form.RefreshItemSorting();
            }

            // Closes the edit session on the saved values and at once opens a new one, so the
            // entry stays editable.
            op.EndEdit();
            op.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveAlarmAckMessage);

            return true;
        }

        /// <summary>
        /// Check Comment/Alarm for delete
        /// </summary>
        /// <param name="form">Parent tree form</param>
        /// <param name="data">Comment/Alarm to check</param>
        /// <returns>Return awaitable Task with boolean result</returns>
        public async Task<bool> CheckToDelete(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            // The same root-name test as in Save. Here it picks between the comment and message
            // confirmation texts.
            bool isComment = string.Compare(form.RootTreeSelectedItem.Name, "alarm", true) < 0;

            if (isComment)
            {
                if (ThemedMessageBox.Show("Acknowledge Comment deleting...", $"Do you really want to delete current Acknowledge Comment?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Question) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner }) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            else
            {
                if (ThemedMessageBox.Show("Message deleting...", $"Do you really want to delete current Message?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Question) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner }) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            // The long task starts only after a Yes, so a cancelled dialog needs no Finish.
            form.LongTask.Start(LongTaskType.CheckDeleteAlarmAckMessage);

            string result = string.Empty;
            try
            {
                // Non-blank text lists what still uses the entry and blocks deletion. Blank or
                // whitespace text lets the method return true.
                result = await this.alarmAckMessages.CheckForDelete(data.ID);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.CheckDeleteAlarmAckMessage);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            form.LongTask.Finish(LongTaskType.CheckDeleteAlarmAckMessage);

            if (!string.IsNullOrWhiteSpace(result))
            {
                // The title and text follow isComment, and the server's usage text is inserted
                // unchanged.
                ThemedMessageBox.Show(isComment ? "Acknowledge Comment message deleting..." : "Message deleting...", isComment ? $"Acknowledge Comment message used by:{Environment.NewLine}{result}{Environment.NewLine}Delete operation canceled." : $"Current Message used by:{Environment.NewLine}{result}{Environment.NewLine}Delete operation canceled.", MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Information) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delete Comment/Alarm form server
        /// </summary>
        /// <param name="form">Parent tree form</param>
        /// <param name="data">Comment/Alarm to delete</param>
        /// <returns>Return awaitable Task with boolean result</returns>
        public async Task<bool> Delete(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            // This method sends the delete directly; the confirmation and usage check are in
            // CheckToDelete.
            form.LongTask.Start(LongTaskType.AlarmAckMessagesDelete);

            try
            {
                await this.alarmAckMessages.Delete(data.ID);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.AlarmAckMessagesDelete);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            // The passed instance is removed from the cache only after the server accepts the
            // delete, so a failure leaves the list intact.
            this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage>().Remove((ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage)data);

            form.LongTask.Finish(LongTaskType.AlarmAckMessagesDelete);

            return true;
        }

        /// <summary>
        /// Keys for form.LongTask. Each Start in this class is paired with a Finish using the same
        /// key on every exit path.
        /// </summary>
        private enum LongTaskType
        {
            SaveAlarmAckMessage,
            CheckDeleteAlarmAckMessage,
            AlarmAckMessagesDelete
        }
    }
}
