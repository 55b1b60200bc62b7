/*
 * Backs the acknowledgement-template administration screen. It loads the template list and the
 * alarm acknowledge messages a template can point to, validates and saves one template, and checks
 * and performs deletion. All lists live in the shared globalData.Cache collections, and each
 * server success is mirrored there by adding or removing the edited object. Every save or delete
 * step wraps its server call in form.LongTask.Start and Finish with a private LongTaskType key,
 * and each return after Start first calls Finish. Deletion is split in two: CheckToDelete confirms
 * with the user and asks the server for usages, and Delete then removes the template.
 */
using DevExpress.Xpf.Core;

using Microsoft.Extensions.DependencyInjection;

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

using IAcknowledgementTemplates = GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAcknowledgementTemplates;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Represent UI data/interactions logic for Acknowledgement Templates administration
    /// </summary>
    public class AcknowledgementTemplatesCache : CacheBase
    {
        /// <summary>
        /// Server client for single-template Add, Update, CheckForDelete and Delete. The using
        /// alias gives this interface its short name, and the list loader below needs its full name
        /// because both interfaces share one name.
        /// </summary>
        private readonly IAcknowledgementTemplates templates;

        /// <summary>
        /// Loader used only by GetItemsSource to fill the cached AcknowledgementTemplate collection
        /// through DataReceiverHelper.
        /// </summary>
        private readonly GalleLin.Ultra.Business.Interfaces.EventMonitor.IAcknowledgementTemplates templatesList;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcknowledgementTemplatesCache" /> class.
        /// </summary>
        /// <param name="globalData">The common UI application data.</param>
        /// <param name="templates">The interface to get AcknowledgementTemplate server requests.</param>
        /// <param name="templatesList">The interface to get AcknowledgementTemplateList server requests.</param>
        public AcknowledgementTemplatesCache(GlobalData globalData, IAcknowledgementTemplates templates, GalleLin.Ultra.Business.Interfaces.EventMonitor.IAcknowledgementTemplates templatesList)
          : base(globalData)
        {
            this.templates = templates;
            this.templatesList = templatesList;
        }

        /// <summary>
        /// Preloads needed data for UI from server
        /// </summary>
        /// <param name="form">The Form showed by UI.</param>
        /// <returns>The task for preloading UI.</returns>
        public async Task PreloadCache(ITreeForm form)
        {
            // The cast to ContentControl throws if ContentHolder is another type. The type test
            // then skips preloading unless the hosted view is AcknowledgementTemplates, whose
            // AlarmAckMessageListSource is filled below.
            if (!(((ContentControl)form.ContentHolder).Content is AcknowledgementTemplates content))
            {
                return;
            }

            App app = (App)Application.Current;

            // This loader is taken from the application's service provider at call time, not
            // through the constructor like the two fields.
            var alarmAckMessages = app.serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.EventMonitor.IAlarmAckMessages>();

            await DataReceiverHelper.GetServerData(this, form, this.globalData, async () => await alarmAckMessages.Get(form.ContentHolder, form));

            // The picker shows the same cached AlarmAckMessage collection that the messages screen
            // edits. The view below sorts it by name and filters it down to alarm messages.
            content.AlarmAckMessageListSource.Source = this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage>();
            var view = (System.Windows.Data.ListCollectionView)content.AlarmAckMessageListSource.View;
            view.CustomSort = new ClientCommon.ByNameSorter();
            // Keeps only AlarmAckMessage items whose IsAlarm is true and hides objects of any
            // other type.
            view.Filter = (object o) =>
            {
                if (o is ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage alarmAckMessage)
                {
                    return alarmAckMessage.IsAlarm;
                }

                return false;
            };
        }

        /// <summary>
        /// Get Acknowledgement Templates list from server
        /// </summary>
        /// <param name="form">Parent tree form</param>
        /// <returns>Return awaitable Task</returns>
        public async Task GetItemsSource(ITreeForm form)
        {
            // The server data must be in globalData.Cache before the form's sorted source is
            // pointed at that cached collection.
            await DataReceiverHelper.GetServerData(this, form, this.globalData, async () => await this.templatesList.Get(form.ContentHolder, form));

            // The flag is false for the span in which Source is replaced but CustomSort is not yet
            // applied. It becomes true once both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate>();
            ((System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ClientCommon.ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Save Acknowledgement Template to server
        /// </summary>
        /// <param name="form">Parent tree form</param>
        /// <param name="data">Acknowledgement Template to save</param>
        /// <returns>Return awaitable Task with boolean result</returns>
        public async Task<bool> Save(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            // The cast assumes an AcknowledgementTemplate. Any other IBaseClass throws
            // InvalidCastException before validation.
            var op = (ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate)data;
            string error = string.Empty;

            // Names are compared case-insensitively and the template's own ID is excluded.
            // Renaming "Shift" to "SHIFT" on the same record passes, while a second record named
            // "shift" fails.
            if (this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate>().Any(x => x.Name.ToLower() == op.Name.ToLower() && x.ID != op.ID))
            {
                error = $"Acknowledgement Template message with name '{op.Name}' already exists";
            }

            // A selected message has a positive ID, so 0 fails here, including the 0 that
            // InitNewObject sets when no alarm message exists. Both errors are joined with a
            // newline so they appear together in one dialog.
            if (op.AlarmAckMessagesID < 1)
            {
                if (error != string.Empty)
                {
                    error += Environment.NewLine;
                }

                error += "Alarm Action Message not selected.";
            }

            // Validation failure returns before LongTask starts, so this path needs no Finish.
            if (string.IsNullOrEmpty(error) == false)
            {
                ThemedMessageBox.Show("Acknowledgement Template message validation", error, MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveAcknowledgementTemplate);

            // An ID of int.MaxValue marks a template not yet stored on the server, so it is added.
            // Any other ID updates the existing record.
            if (op.ID == int.MaxValue)
            {
                try
                {
                    ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate result = await this.templates.Add(op);
                    // Only the ID is taken from the server's reply. The caller's own instance
                    // keeps its fields, is marked complete and is the object inserted into the
                    // cache.
                    op.ID = result.ID;
                    op.IsFullObject = true;
                    this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate>().Add(op);
                }
                catch (Exception ex)
                {
                    // Finish runs before the error dialog so the busy state ends. The cache is
                    // untouched because the cache Add comes only after the awaited call succeeds.
                    form.LongTask.Finish(LongTaskType.SaveAcknowledgementTemplate);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }
            }
            else
            {
                try
                {
                    await this.templates.Update(op);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveAcknowledgementTemplate);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // Only updates re-sort, because a renamed template may need to move in the name
                // order.
                form.RefreshItemSorting();
            }

            // Closes the edit session on the values just saved and at once opens a new one, so the
            // object stays editable for the next change.
            op.EndEdit();
            op.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveAcknowledgementTemplate);

            return true;
        }

        /// <summary>
        /// Check Acknowledgement Template for delete
        /// </summary>
        /// <param name="form">Parent tree form</param>
        /// <param name="data">Acknowledgement Template to check</param>
        /// <returns>Return awaitable Task with boolean result</returns>
        public async Task<bool> CheckToDelete(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            // Any answer except Yes cancels without contacting the server.
            if (ThemedMessageBox.Show("Acknowledgement Template deleting...", $"Do you really want to delete Acknowledgement Template?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Question) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner }) != MessageBoxResult.Yes)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.CheckDeleteAcknowledgementTemplate);

            string result = string.Empty;
            try
            {
                // The server returns text describing what still uses the template. Empty or
                // whitespace text lets the method return true.
                result = await this.templates.CheckForDelete(data.ID);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.CheckDeleteAcknowledgementTemplate);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            form.LongTask.Finish(LongTaskType.CheckDeleteAcknowledgementTemplate);

            // Non-blank usage text is shown verbatim between "used by:" and "Delete operation
            // canceled.", and deletion is refused.
            if (!string.IsNullOrWhiteSpace(result))
            {
                ThemedMessageBox.Show("Acknowledgement Template deleting...", $"Current Acknowledgement Template used by:{Environment.NewLine}{result}{Environment.NewLine}Delete operation canceled.", MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Information) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delete Acknowledgement Template form server
        /// </summary>
        /// <param name="form">Parent tree form</param>
        /// <param name="data">Acknowledgement Template to delete</param>
        /// <returns>Return awaitable Task with boolean result</returns>
        public async Task<bool> Delete(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            // This method sends the delete directly; the confirmation and usage check are in
            // CheckToDelete.
            form.LongTask.Start(LongTaskType.AcknowledgementTemplateDelete);

            try
            {
                await this.templates.Delete(data.ID);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.AcknowledgementTemplateDelete);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            // The cache entry is removed only after the server call succeeds, so a failed delete
            // leaves the list unchanged.
            this.globalData.Cache.Get<ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate>().Remove((ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate)data);

            form.LongTask.Finish(LongTaskType.AcknowledgementTemplateDelete);

            return true;
        }

        /// <summary>
        /// Presets a new template's message to the alarm message that comes first by name and
        /// ignores objects of any other type. The ?. chain and ?? 0 give 0 when the cache is null
        /// or holds no alarm message, and Save then rejects the template as having no message
        /// selected.
        /// </summary>
        internal void InitNewObject(GalleLin.ClientCommon.WebServiceModels.BaseClass baseClass)
        {
            if (baseClass is not GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate op)
            {
                return;
            }

            op.AlarmAckMessagesID = this.globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage>()?.OrderBy(x => x.Name)?.FirstOrDefault(x => x.IsAlarm)?.ID ?? 0;
        }

        /// <summary>
        /// Keys for form.LongTask. Each Start in this class is paired with a Finish using the same
        /// key on every exit path.
        /// </summary>
        private enum LongTaskType
        {
            SaveAcknowledgementTemplate,
            CheckDeleteAcknowledgementTemplate,
            AcknowledgementTemplateDelete
        }
    }
}
