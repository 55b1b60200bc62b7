/*
 * Loads hot commands from the server into the shared global cache, binds a tree form to that cache
 * sorted by name, and saves, checks and deletes single commands through the injected hot-command
 * service. Each server call is wrapped by a LongTask Start and a Finish with the same LongTaskType
 * key, and a failed call is handed to HttpExceptionParcer and yields false. The global HotCommand
 * cache is the shared state: Save adds new commands to it, Delete removes them, and GetItemsSource
 * binds the form to it. CheckEnableDelete only asks the user and the server whether deletion may
 * go ahead, and Delete does the removal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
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
    public class HotCommandsCache : CacheBase
    {
        /// <summary>
        /// Keys that tell the form's LongTask which operation started and finished; in each method
        /// below, every path that starts one also finishes it with the same key.
        /// </summary>
        private enum LongTaskType
        {
            SaveHotCommands,
            DeleteHotCommands,
            DeleteCommand
        }

        private readonly IHotCommands hotCommands;

        public HotCommandsCache(GlobalData globalData,
            IHotCommands hotCommands) : base(globalData)
        {
             this.hotCommands = hotCommands;
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var command = (HotCommand)data;
             
            string validationText = String.Empty;

            // The duplicate check ignores case and skips the command itself by ID, so renaming
            // 'Lights' to 'LIGHTS' on the same command passes, while another command named
            // 'lights' blocks the save; a null cache makes the result null, which is not true, so
            // the check passes.
            if (globalData.Cache.Get<HotCommand>()?.Any(x => x.Name.ToLower() == command.Name.ToLower() && x.ID != command.ID) == true)
            {
                validationText = String.Format("Hot command with name '{0}' already exists", command.Name);
            }

            // A validation failure returns before LongTask starts, so this path needs no Finish.
            if (!String.IsNullOrEmpty(validationText))
            {
                ThemedMessageBox.Show("Hot Command validation", validationText, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });

                return false;
            }

            form.LongTask.Start(LongTaskType.SaveHotCommands);

            // An ID of int.MaxValue takes the add path, and the ID returned by the server replaces
            // it.
            if (command.ID == int.MaxValue)
            {  
                try
                {
                    command.ID = await hotCommands.Add(command);
                    command.IsFullObject = true;
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveHotCommands);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // The command joins the cache only after Add succeeds, so a failed request leaves
                // the cache unchanged.
                globalData.Cache.Get<HotCommand>()?.Add(command);
            }
            else
            {
                try
                {
                    await hotCommands.Update(command);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveHotCommands);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }
                // An existing command is already in the cache, so only the sort is refreshed,
                // which moves an edited name into its place.
                form.RefreshItemSorting();
            }

            // Ending and then reopening the edit makes the saved values the starting point for the
            // next round of changes on the same object.
            command.EndEdit();
            command.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveHotCommands);

            return true;
        }

        public async Task GetItemsSource(ITreeForm form)
        {
            // The list comes through the business-layer IHotCommands resolved from the app's
            // service provider, not through the injected server client.
            var hot = App.Current.serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.Common.IHotCommands>();

            await DataReceiverHelper.GetServerData<HotCommand>(this, form, globalData, () => hot.GetList(form.ContentHolder, form));

            // The flag stays false while the source, sort and refresh are replaced, and is set
            // again only once the view is complete.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<HotCommand>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.RefreshItemSorting();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
        {
            // This is the first confirmation; any answer other than Yes cancels before any server
            // call is made.
            if (ThemedMessageBox.Show("Hot Command deleting...", "Do you really want to delete current hot command?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }) != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.DeleteHotCommands);
            string message = String.Empty;


            try
            {
                // The server returns text describing what uses this command; empty or whitespace
                // text skips the second prompt.
                message = await hotCommands.CheckForDelete(data.ID);
                form.LongTask.Finish(LongTaskType.DeleteHotCommands);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteHotCommands);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            if (!String.IsNullOrWhiteSpace(message))
            {
                if (ThemedMessageBox.Show("Hot Command deleting...", $"Current Hot Command used by:{Environment.NewLine}{message}{Environment.NewLine}Delete hot command?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes)
                    return false;
            }

            return true;
        }

        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.DeleteCommand);
            try
            {
                await hotCommands.Delete(data.ID);
                // The cache entry is removed only after the server delete succeeds, so a failure
                // leaves the list as it was.
                globalData.Cache.Get<HotCommand>().Remove((HotCommand)data);
                form.LongTask.Finish(LongTaskType.DeleteCommand);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteCommand);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            return true;
        }
    }
}
