using GalleLin.Ultra.Extentions;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Settings.EventColors;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection.Extensions;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
// ReSharper disable StringLiteralTypo

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Keeps the client-side cache of event grid color schemes in step with the server. It saves,
    /// deletes and loads schemes there, and shows a progress marker on the tree form while each
    /// server call runs. When the scheme in use changes, it pushes the new colors into the shared
    /// event colors and refreshes the event monitor.
    /// </summary>
    public class EventGridColorCache : CacheBase
    {
        /// <summary>
        /// The server client that the save, delete and full-load calls use. The list load in
        /// GetItemsSource resolves a separate service instead.
        /// </summary>
        private readonly IEventColorSchemes eventColors;

        private readonly ILoggerAdapter<EventGridColorCache> logger;

        private readonly AppSettings settings;

        /// <summary>
        /// Keys passed to form.LongTask.Start and Finish. Each Start in this class is paired with a
        /// Finish of the same key on both the success path and the failure path.
        /// </summary>
        private enum LongTaskType { UpdateEventColors, LoadEventColors, DeleteEventColors, LoadFullEventColor }


        public EventGridColorCache(GlobalData globalData,
                                   IEventColorSchemes eventColors,
                                   ILoggerAdapter<EventGridColorCache> logger,
                                   AppSettings settings) : base(globalData)
        {
            this.eventColors = eventColors;
            this.logger = logger;
            this.settings = settings;
        }

        /// <summary>
        /// Returns true only when validation passes and the server call succeeds. On any failure it
        /// returns false and leaves the model's edits in place.
        /// </summary>
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            // Data of any other type is rejected without a message.
            if (!(data is EventGridColorViewModel model))
            {
                return false;
            }

            // The cached scheme list is checked for duplicates and is also where a newly added
            // scheme is stored.
            ObservableCollection<EventGridColorViewModel> cache = globalData.Cache.Get<EventGridColorViewModel>();

            // Names are compared case-insensitively. The scheme's own ID is excluded, so saving an
            // existing scheme under its current name, for example "Night" versus "night" with the
            // same ID, is allowed.
            if (cache.Any(x => x.Name.ToLower().Equals(model.Name.ToLower()) && !(x.ID.Equals(model.ID))))
            {
                Window window = Window.GetWindow(form.ContentHolder);

                ThemedMessageBox.Show("Event grid color scheme validation",
                                      "Event grid color scheme with name '" + model.Name + "' already exists",
                                      MessageBoxButton.OK,
                                      MessageBoxResult.OK,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                                      {
                                          Owner = window,
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                      });

                return false;
            }

            // The progress marker starts only after validation, so an early validation return
            // needs no Finish.
            form.LongTask.Start(LongTaskType.UpdateEventColors);

            try
            {
                var color = new EventColorScheme
                                {
                                    ID              = model.ID,
                                    Name            = model.Name,
                                    Description     = model.Description
                                };

                // Entries with EventCategoryID 0 are not sent to the server.
                color.EventColors.AddRange(model.EventColors.Where(x => x.EventCategoryID != 0));

                // An ID of int.MaxValue marks a scheme that does not exist on the server yet. It
                // is added, and any other ID is updated in place.
                if (color.ID != int.MaxValue)
                {
                    await eventColors.Update(color);
                }
                else
                {
                    // The model takes the ID the server assigns, and only then goes into the
                    // cache. After this, further saves of the same model take the update branch.
                    model.ID = await eventColors.Add(color);
                    cache.Add(model);
                }
            }
            catch (Exception e)
            {
                // The marker is closed here because this early return skips the Finish at the end
                // of the method.
                form.LongTask.Finish(LongTaskType.UpdateEventColors);

                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);

                return false;
            }


            // Only the scheme currently in use needs its colors pushed out to the running UI.
            if (data.ID == globalData.ColorSchemeID)
            {
                UpdateCurrentScheme(model);
            }

            // Ending and then beginning the edit takes the saved values as the new baseline, so
            // later changes are tracked from this point.
            model.EndEdit();
            model.BeginEdit();

            form.LongTask.Finish(LongTaskType.UpdateEventColors);
            return true;
        }

        /// <summary>
        /// Merges the scheme's colors into globalData.EventColors: matches are updated in place and
        /// new entries are appended. It then refreshes the event monitor panel's view, if that
        /// panel is open, so the grid repaints with the new colors.
        /// </summary>
        private void UpdateCurrentScheme(EventGridColorViewModel model)
        {
            foreach (EventColor item in model.EventColors)
            {
                GalleLin.ClientCommon.WebServiceModels.EventColor oldItem =
                        globalData.EventColors.FirstOrDefault(x => x == item);

                if (oldItem == null)
                {
                    globalData.EventColors.Add(item);
                }
                else
                {
                    oldItem.Update(item);
                }
            }

            // If the main window is not an IMainWindow, or no event monitor panel is docked, the
            // refresh is skipped.
            IMainWindow window = Application.Current.MainWindow as IMainWindow;

            EventMonitor.EventMonitor eventMonitor =
                    window?.DockManager.GetItems().OfType<DevExpress.Xpf.Docking.LayoutPanel>()
                           .FirstOrDefault(x => x.Name == OpenedWindowTypes.EventMonitor.ToString())
                           ?.Content as EventMonitor.EventMonitor;

            eventMonitor?.EventsSource.View.Refresh();
        }

        /// <summary>
        /// Loads the scheme list from the server into the cache. It then binds the form's sorted
        /// view to that cache, sorted by name.
        /// </summary>
        public async Task GetItemsSource(ITreeForm form)
        {
            var provider = ((App) Application.Current).serviceProvider;

            var colors = provider.GetRequiredService<Business.Interfaces.EventMonitor.IEventColorSchemes>();

            await DataReceiverHelper.GetServerData<EventGridColorViewModel>(this, form, globalData,
                                                                            () => colors.Get(form.ContentHolder, form));

            // The flag stays false while the source, sort and edit state are being replaced, and
            // is set back to true once binding is done.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<EventGridColorViewModel>();
            ((ListCollectionView) form.ItemsSortedSource.View).CustomSort = new ByNameSorter();

            (form.ContentHolder.DataContext as IBaseClass)?.EndEdit();
            (form.ContentHolder.DataContext as IBaseClass)?.BeginEdit();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Returns true only after a confirmed delete succeeds on the server and the scheme is
        /// removed from the cache.
        /// </summary>
        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            // ID 0 is the predefined scheme. It is refused here and, in the code below, is the
            // fallback once the current scheme is deleted.
            if (data.ID == 0)
            {
                ThemedMessageBox.Show("Event grid color scheme deleting...",
                                      "Predefined event grid color scheme can not be deleted.", MessageBoxButton.OK,
                                      MessageBoxResult.OK,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                                      {
                                          Owner = Window.GetWindow(form.ContentHolder),
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                      });

                return false;
            }

            // Anything other than an explicit Yes cancels the delete.
            if (ThemedMessageBox.Show("Event grid color scheme deleting...",
                                      "Do you really want to delete current event grid color scheme?",
                                      MessageBoxButton.YesNo,
                                      MessageBoxResult.Yes,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                                      {
                                          Owner = Window.GetWindow(form.ContentHolder),
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                      }) != MessageBoxResult.Yes)
            {
                return false;
            }

            // The server delete runs first, so the cache is changed only after it succeeds.
            form.LongTask.Start(LongTaskType.DeleteEventColors);
            try
            {
                await eventColors.Delete(data.ID);
                ObservableCollection<EventGridColorViewModel> schemes = globalData.Cache.Get<EventGridColorViewModel>();

                EventGridColorViewModel selectColorViewModel = schemes.First(x => x.ID == data.ID);
                schemes.Remove(selectColorViewModel);

                // Deleting the scheme in use switches the application to the predefined scheme
                // with ID 0.
                if (data.ID == globalData.ColorSchemeID)
                {
                    globalData.ColorSchemeID = 0;

                    EventGridColorViewModel scheme = schemes.First(x => x.ID == 0);

                    // A scheme that was listed but never fully loaded may lack its colors, so they
                    // are fetched before being applied.
                    if (!scheme.IsFullObject)
                    {
                        await GetAsync(form, scheme);
                    }

                    UpdateCurrentScheme(scheme);
                }

                form.LongTask.Finish(LongTaskType.DeleteEventColors);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.DeleteEventColors);

                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills a listed scheme with its full color set from the server, at most once per model.
        /// Errors are reported on the form rather than thrown.
        /// </summary>
        public async Task GetAsync(ITreeForm form, IBaseClass data)
        {
            if (data == null)
            {
                return;
            }

            // Already-loaded models and unsaved new ones, with ID int.MaxValue, have nothing to
            // fetch.
            if (!(data is EventGridColorViewModel model) || model.IsFullObject || model.ID == int.MaxValue)
            {
                return;
            }

            form.LongTask.Start(LongTaskType.LoadFullEventColor);
            try
            {
                EventColorScheme color = await eventColors.Get(data.ID);

                // Whether the user had pending edits is recorded before FillData changes the
                // model.
                bool oldHasChanges = model.HasChanges;

                model.FillData(color.EventColors);

                model.IsFullObject = true;

                // The loaded data becomes the baseline only when there were no user edits before.
                // Otherwise those edits still show as unsaved.
                if (!oldHasChanges)
                {
                    model.EndEdit();
                }

                form.LongTask.Finish(LongTaskType.LoadFullEventColor);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.LoadFullEventColor);

                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
            }
        }

        /// <summary>
        /// Copies the color entries from one scheme model into another. If either side is not an
        /// EventGridColorViewModel, nothing happens.
        /// </summary>
        internal void CopyAction(ITreeForm sender,
                                 GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass source,
                                 GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass destination)
        {
            if (!(source is EventGridColorViewModel sourceModel) || !(destination is EventGridColorViewModel destinationModel))
            {
                return;
            }

            destinationModel.FillData(sourceModel.EventColors);
        }
    }
}
