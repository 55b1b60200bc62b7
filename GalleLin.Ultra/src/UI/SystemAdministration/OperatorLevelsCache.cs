/*
 * Backs the operator-level administration tree form. It loads the level list into the shared cache
 * and binds it to the form sorted by name, validates and saves or deletes a level through the
 * server client, and fetches a level's full details on demand. Each server call is wrapped in a
 * form.LongTask Start/Finish pair keyed by LongTaskType, and a failure goes to HttpExceptionParcer
 * and returns false. An ID of int.MaxValue marks a level not yet stored on the server. Save adds
 * new levels to the cached ObservableCollection and Delete removes them, so the bound view follows
 * both.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Buffers.Text;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Reports;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration;

public class OperatorLevelsCache : CacheBase
{
    /// <summary>
    /// Server client used for add, update, delete, delete checks and single-level fetches; it
    /// shares its interface name with the business-layer type below, hence the full qualification.
    /// </summary>
    private readonly GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IOperatorLevels operatorLevels;
    /// <summary>
    /// Business-layer list loader, used only by GetItemsSource to fill the cache.
    /// </summary>
    private readonly GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperatorLevels operatorLevelsList;

    public OperatorLevelsCache(GlobalData globalData, GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IOperatorLevels operatorLevels, GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperatorLevels operatorLevelsList) : base(globalData)
    {
        this.operatorLevels = operatorLevels;
        this.operatorLevelsList = operatorLevelsList;
    }

    public async Task GetItemsSource(ITreeForm form)
    {
        await DataReceiverHelper.GetServerData<OperatorLevel>(this, form, globalData, () => operatorLevelsList.GetList(form.ContentHolder, form));
        // Cleared while the source is swapped and the name sorter attached, then set again once
        // the view is ready.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<OperatorLevel>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    public async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        ObservableCollection<OperatorLevel> OperatorLevelsCache = globalData.Cache.Get<OperatorLevel>();
        OperatorLevel op = (OperatorLevel)data;
        string CheckMessages = string.Empty;

        // Names are compared case-insensitively and the level itself is excluded by ID, so
        // renaming "Admin" to "admin" passes, but a second level named "ADMIN" fails.
        if (OperatorLevelsCache.Any(x => x.Name.ToLower() == op.Name.ToLower() && x.ID != op.ID))
        {
            CheckMessages = string.Format("Operator Level with login name '{0}' already exists", op.Name);
        }

        // Validation returns before any long task starts, so no Finish call is needed on this
        // path.
        if (!string.IsNullOrEmpty(CheckMessages))
        {
            _ = ThemedMessageBox.Show("Operator Level validation", CheckMessages, MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Window.GetWindow(form.ContentHolder) });

            return false;
        }

        form.LongTask.Start((Enum)LongTaskType.SaveOperatorLevel);

        // AllowedReports is rebuilt from scratch out of the category-grouped ReportRights: each
        // right whose Allow is true becomes one entry carrying its category ID and report ID, and
        // rights whose Allow is not true are left out.
        op.AllowedReports.Clear();
        foreach (var item in op.ReportRights.SelectMany(x => x.ReportRights)
            .Where(x => x.Allow == true))
        {
            op.AllowedReports.Add(new AllowedReport()
            {
                CategoryID = item.ReportCategoryID,
                ReportID = item.ID
            });
        }


        // int.MaxValue marks a level created locally; the server assigns the real ID on Add, and
        // the client already holds every detail, so the level counts as full.
        if (op.ID == int.MaxValue)
        {
            try
            {
                op.ID = await operatorLevels.Add(op);
                op.IsFullObject = true;
            }
            catch (Exception e)
            {
                form.LongTask.Finish((Enum)LongTaskType.SaveOperatorLevel);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
                return false;
            }
            // Added to the cache only after the server accepted it, so a failed add leaves the
            // list unchanged.
            OperatorLevelsCache.Add(op);
        }
        else
        {
            try
            {
                await operatorLevels.Update(op);
            }
            catch (Exception e)
            {
                form.LongTask.Finish((Enum)LongTaskType.SaveOperatorLevel);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
                return false;
            }

            // The level is already in the cache; re-sorting covers a changed name.
            form.RefreshItemSorting();
        }

        ((BaseClass)op).EndEdit();
        ((BaseClass)op).BeginEdit();
        // Reached only on success; the EndEdit/BeginEdit pair above commits the saved values as
        // the new baseline and opens a fresh edit session.
        form.LongTask.Finish((Enum)LongTaskType.SaveOperatorLevel);

        return true;
    }

    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        // The server deletes first; the cached item is removed only after that succeeds, so a
        // failed delete keeps it visible.
        form.LongTask.Start((Enum)LongTaskType.OperatorLevelDelete);
        try
        {
            await operatorLevels.Delete(data.ID);
        }
        catch (Exception e)
        {
            form.LongTask.Finish((Enum)LongTaskType.OperatorLevelDelete);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);

            return false;
        }

        globalData.Cache.Get<OperatorLevel>()?.Remove((OperatorLevel)data);
        form.LongTask.Finish((Enum)LongTaskType.OperatorLevelDelete);
        return true;
    }

    /// <summary>
    /// Returns true only when the user confirms and the server reports no usages of the level; the
    /// caller then proceeds with Delete.
    /// </summary>
    public async Task<bool> CheckToDelete(ITreeForm form, IBaseClass data)
    {
        if (ThemedMessageBox.Show("Operator Level deleting...", "Do you really want to delete operator level?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false) { ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Window.GetWindow(form.ContentHolder) }) != MessageBoxResult.Yes)
        {
            return false;
        }

        form.LongTask.Start((Enum)LongTaskType.CheckDeleteOperatorLevel);

        string toDeleteString;
        try
        {
            toDeleteString = await operatorLevels.CheckForDelete(data.ID);
        }
        catch (Exception e)
        {
            form.LongTask.Finish((Enum)LongTaskType.CheckDeleteOperatorLevel);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
            return false;
        }
        // Finished before the informational dialog, so the busy state does not remain while the
        // dialog is open.
        form.LongTask.Finish((Enum)LongTaskType.CheckDeleteOperatorLevel);
        // A non-blank reply lists what still uses the level and blocks the deletion; an empty or
        // whitespace-only reply means it is free to delete.
        if (!string.IsNullOrWhiteSpace(toDeleteString))
        {
            _ = ThemedMessageBox.Show("Operator Level deleting...", "Current operator level used by:" + Environment.NewLine + toDeleteString + Environment.NewLine + "Delete operation canceled.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Information, false) { ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Window.GetWindow(form.ContentHolder) });
            return false;
        }
        return true;
    }

    public async Task PreloadCache(ITreeForm form)
    {
        // Runs only when the form is showing the OperatorLevels control, which receives the loaded
        // lists.
        if (((ContentControl)form.ContentHolder).Content is not OperatorLevels control)
        {
            return;
        }

        form.LongTask.Start((Enum)LongTaskType.LoadReportCategories);
        globalData.PasswordPolicy = new OperatorPasswordPolicy();

        IEnumerable<ReportCategory> reportCategories = null;
        IEnumerable<ReportType> reportTypes = null;

        try
        {
            IReportTypes reportTypesService = ((App)Application.Current).serviceProvider.GetService<IReportTypes>();
            // Both requests run concurrently. A faulted request rethrows its exception inside
            // Handle, which faults the continuation and makes WhenAll throw into the catch below.
            // A cancelled request leaves its local null.
            await Task.WhenAll(new List<Task>
            {
                reportTypesService.CategoriesGetList(CancellationToken.None)
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        t.Exception.Handle(x =>
                        {
                            throw x;
                        });
                    }
                    else if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result != null)
                    {
                        reportCategories = t.Result;
                    }
                }),
                reportTypesService.GetList(CancellationToken.None)
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        t.Exception.Handle(x =>
                        {
                            throw x;
                        });
                    }
                    else if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result != null)
                    {
                        reportTypes = t.Result;
                    }
                })
            });

            // A null result becomes an empty collection, so the control always receives a sequence
            // ordered by name.
            control.ReportCategories = (reportCategories ?? new ObservableCollection<ReportCategory>()).OrderBy(x => x.Name);
            control.ReportTypes = (reportTypes ?? new ObservableCollection<ReportType>()).OrderBy(x => x.Name);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish((Enum)LongTaskType.LoadReportCategories);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
        }
        form.LongTask.Finish((Enum)LongTaskType.LoadReportCategories);
    }

    /// <summary>
    /// A new level starts from the full user-rights template.
    /// </summary>
    internal void InitNew(BaseClass cls)
    {
        ((OperatorLevel)cls).OperatorRights = UserRight.GetUserRightsTemplate();
    }

    internal async Task GetFull(ITreeForm form, IBaseClass data)
    {
        // Nothing is fetched for other types, for levels already loaded, or for unsaved levels
        // that the server does not know yet.
        if (data is not OperatorLevel level || level.IsFullObject || level.ID == int.MaxValue)
        {
            return;
        }

        form.LongTask.Start((Enum)LongTaskType.LoadLevelInfo);
        try
        {
            OperatorLevel fullInfo = await operatorLevels.Get(level.ID);
            // Recorded before Update merges in the server data. If the level had no pending edits,
            // EndEdit below commits the loaded values, so only edits made before the fetch keep it
            // marked as changed.
            bool isChanged = level.HasChanges;
            level.Update(fullInfo);

            // Fills in display information for each right; the rights are processed in parallel.
            _ = Parallel.ForEach(level.OperatorRights, (item) =>
            {
                UserRight.SetRightInformation(item);
            });

            level.IsFullObject = true;
            if (!isChanged)
            {
                level.EndEdit();
            }

            form.LongTask.Finish((Enum)LongTaskType.LoadLevelInfo);
        }
        catch (Exception e)
        {
            form.LongTask.Finish((Enum)LongTaskType.LoadLevelInfo);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
        }
    }

    /// <summary>
    /// Keys passed to form.LongTask so that each Start is matched by the Finish of the same
    /// operation.
    /// </summary>
    private enum LongTaskType
    {
        SaveOperatorLevel,
        OperatorLevelDelete,
        CheckDeleteOperatorLevel,
        LoadReportCategories,
        LoadLevelInfo
    }
}
