/*
 * Keeps the client-side cache of operator event filters in step with the server for a tree form.
 * GetItemsSource loads the list and binds the form to the cached collection. Save, Delete and
 * GetFull call the server first, and they change the cache or the edited object only when that
 * call succeeds. Failures are reported through HttpExceptionParcer and then either return false or
 * leave the object as it was. CheckToDelete asks the user to confirm, shows any usages the server
 * reports, and returns whether to go ahead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using GalleLin.Common;
using GalleLin.ClientCommon;
using static GalleLin.ClientCommon.EventNamesHelper;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;
using IOperatorEventFilters = GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IOperatorEventFilters;

namespace GalleLin.Ultra.UI.SystemAdministration;

public class OperatorEventFiltersCache : CacheBase
{
    /// <summary>
    /// Loads the full filter list from the server for GetItemsSource.
    /// </summary>
    private readonly GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperatorEventFilters operatorEventFiltersList;
    /// <summary>
    /// Server client for calls on a single filter: add, update, delete, delete check and full
    /// fetch.
    /// </summary>
    private readonly IOperatorEventFilters eventFilters;

    public OperatorEventFiltersCache(GlobalData globalData, GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperatorEventFilters operatorEventFiltersList, IOperatorEventFilters eventFilters) : base(globalData)
    {
        this.operatorEventFiltersList = operatorEventFiltersList;
        this.eventFilters = eventFilters;
    }

    /// <summary>
    /// Loads filters from the server through DataReceiverHelper, then binds the form's sorted view
    /// to the shared cached collection. Later Add, Remove and name changes made by Save and Delete
    /// therefore appear in the tree without another load.
    /// </summary>
    public async Task GetItemsSource(ITreeForm form)
    {
        await DataReceiverHelper.GetServerData(this, form, globalData, () => operatorEventFiltersList.GetList(form.ContentHolder, form));

        // The completely-set flag is lowered while the source and sort are swapped, and raised
        // only after both are in place.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<OperatorEventFilter>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    public async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        OperatorEventFilter op = (OperatorEventFilter)data;
        string message = string.Empty;
        // Names are compared without regard to case, and the filter's own ID is excluded. Renaming
        // 'Night' to 'night' on the same filter passes, while a second filter named 'NIGHT' is
        // rejected. With no cache the check is skipped.
        if (globalData.Cache.Get<OperatorEventFilter>()?.Any(x => x.Name.ToLower() == op.Name.ToLower() && x.ID != op.ID) == true)
            message = $"Operator event filter with name '{op.Name}' already exists";

        if (!string.IsNullOrEmpty(message))
        {
            ThemedMessageBox.Show("Operator event filter validation", message,
                MessageBoxButton.OK, MessageBoxResult.OK,
                new ThemedMessageBoxParameters(MessageBoxImage.Error)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    AllowTextSelection = true,
                    ShowActivated = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            return false;
        }

        // Each Start is matched by a Finish with the same key on every way out of the method,
        // including the catch blocks.
        form.LongTask.Start(LongTaskType.SaveOperatorEventFilter);
        // An ID of int.MaxValue marks a filter not yet stored on the server. The ID returned by
        // Add replaces it, and the filter joins the cache only after the call succeeds.
        if (op.ID == int.MaxValue)
        {
            try
            {
                op.ID = await eventFilters.Add(op).ConfigureAwait(true);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.SaveOperatorEventFilter);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
                return false;
            }

            globalData.Cache.Get<OperatorEventFilter>()?.Add(op);
        }
        else
        {
            OperatorEventFilter? change;
            try
            {
                await eventFilters.Update(op).ConfigureAwait(true);
                // The cached entry may be a different instance from op. The name is copied onto
                // it, and the form then re-sorts so the renamed item moves to its place.
                if (globalData.Cache.Get<OperatorEventFilter>() != null)
                {
                    change = globalData.Cache.Get<OperatorEventFilter>()?.FirstOrDefault(x => x.ID == op.ID);
                    if (change != null)
                    {
                        change.Name = op.Name;
                    }
                }
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.SaveOperatorEventFilter);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
                return false;
            }

            form.RefreshItemSorting();
        }

        // Ending and restarting the edit makes the saved values the new baseline, so the item no
        // longer reports pending changes.
        op.EndEdit();
        op.BeginEdit();
        form.LongTask.Finish(LongTaskType.SaveOperatorEventFilter);

        return true;
    }

    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        // The cache is changed only after the server delete succeeds. On failure it is left
        // untouched and false is returned.
        form.LongTask.Start(LongTaskType.DeleteOperatorEventFilter);
        try
        {
            await eventFilters.Delete(data.ID);
            // Operators pointing at the deleted filter get OperatorFilterID 0 and have that edit
            // committed. When there is no operator cache, the empty collection makes the loop do
            // nothing.
            foreach (Operator op in globalData.Cache.Get<Operator>()?.Where(x => x.OperatorFilterID == data.ID) ??
                                    new ObservableCollection<Operator>())
            {
                op.OperatorFilterID = 0;
                op.EndEdit();
            }
        }
        catch (Exception e)
        {
            form.LongTask.Finish(LongTaskType.DeleteOperatorEventFilter);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
            return false;
        }

        globalData.Cache.Get<OperatorEventFilter>()?.Remove((OperatorEventFilter)data);
        form.LongTask.Finish(LongTaskType.DeleteOperatorEventFilter);
        return true;
    }

    /// <summary>
    /// Returns true only when the user confirms, and, if the server reports usages, confirms a
    /// second time after seeing them.
    /// </summary>
    public async Task<bool> CheckToDelete(ITreeForm form, IBaseClass data)
    {
        if (ThemedMessageBox.Show("Operator event filter deleting...",
                "Do you really want to delete current Operator event filter?", MessageBoxButton.YesNo,
                MessageBoxResult.Yes,
                new ThemedMessageBoxParameters(MessageBoxImage.Question)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    AllowTextSelection = true,
                    ShowActivated = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes)
        {
            return false;
        }

        form.LongTask.Start(LongTaskType.CheckDeleteFilter);
        try
        {
            var message = await eventFilters.CheckForDelete(data.ID);
            // The busy state ends before the second dialog so that it does not stay on during the
            // prompt.
            form.LongTask.Finish(LongTaskType.CheckDeleteFilter);
            if (!string.IsNullOrWhiteSpace(message))
            {
                if (ThemedMessageBox.Show("Operator event filter deleting...",
                        "Current operator event filter used by:" + Environment.NewLine + message + Environment.NewLine + "Do you really want to delete current event filter?", MessageBoxButton.YesNo,
                        MessageBoxResult.Yes,
                        new ThemedMessageBoxParameters(MessageBoxImage.Question)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            AllowTextSelection = true,
                            ShowActivated = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        }) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
        }
        catch (Exception e)
        {
            form.LongTask.Finish(LongTaskType.CheckDeleteFilter);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
            return false;
        }

        return true;
    }
    
    internal async Task GetFull(ITreeForm form, IBaseClass data)
    {
        // Nothing is loaded for other types, for filters that are already full, or for an unsaved
        // filter whose ID is int.MaxValue.
        if (data is not OperatorEventFilter level || level.IsFullObject || level.ID == int.MaxValue)
        {
            return;
        }

        form.LongTask.Start(LongTaskType.LoadLevelInfo);
        try
        {
            OperatorEventFilter ch;
            // ID 0 is not fetched. Instead a clone is filled with every event from
            // EventNamesHelper for each licensed hardware type other than Unknown and for each
            // enabled optional feature.
            if (level.ID == 0)
            {
                ch = (OperatorEventFilter)level.Clone();
                ch.Events.Clear();
                var list = new List<HardwareType>();
                foreach (HardwareType hType in Enum.GetValues<HardwareType>().Distinct())
                {
                    if (hType != HardwareType.Unknown && globalData.License.IsHardwareEnabled(hType))
                        list.Add(hType);
                }
                
                foreach (EventCategory eventCategory in EventNamesHelper.GetEvents(list.ToList(), globalData.License.OptionalFeatures.Where(x=>x.IsEnabled).Select(x=>x.Feature)))
                {
                    foreach (EventType eventItem in eventCategory.Events)
                    {
                        ch.Events.Add(new()
                        {
                            EventCategoryID = eventCategory.Category,
                            EventTypeID = (short)eventItem.EventTypeID
                        });
                    }
                }
            }
            else
            {
                ch = await eventFilters.Get(level.ID);
            }
            
            // Pending changes are read before Update. If there were none, EndEdit commits the
            // loaded data so it does not show as a user edit; otherwise the earlier edits stay
            // pending.
            bool hasChanged = level.HasChanges;
            level.Update(ch);
            level.IsFullObject = true;
            if (!hasChanged)
                level.EndEdit();
            form.LongTask.Finish(LongTaskType.LoadLevelInfo);
        }
        catch (Exception e)
        {
            form.LongTask.Finish(LongTaskType.LoadLevelInfo);
            // The error is shown to the user and IsFullObject stays false, so a later call tries
            // the load again.
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
        }
    }

    /// <summary>
    /// Keys that pair each LongTask Start with its Finish.
    /// </summary>
    private enum LongTaskType
    {
        SaveOperatorEventFilter,
        DeleteOperatorEventFilter,
        CheckDeleteFilter,
        LoadLevelInfo
    }
}
