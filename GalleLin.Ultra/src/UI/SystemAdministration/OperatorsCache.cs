/*
 * Loads, saves and deletes operators through the server client, and keeps the shared operator
 * cache in step with the server. PreloadCache must run first, because the screen's combo lists,
 * the level filter and the password policy come from it. GetItemsSource then fills the tree from
 * the cached operators. Save rejects login names that differ only in case, then adds or updates on
 * the server. Delete removes an operator from the cache only after the server accepts the delete.
 * Each server call runs between a LongTask Start and Finish pair keyed by LongTaskType.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Settings.EventColors;

namespace GalleLin.Ultra.UI.SystemAdministration;

/// <summary>
/// Loads, saves and deletes the operators; the tree can be filtered by operator level.
/// </summary>
public class OperatorsCache : CacheBase
{
    /// <summary>
    /// Server client: Add, Update, Delete and the password policy.
    /// </summary>
    private readonly GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IOperators operators;
    /// <summary>
    /// Supplies the operator list that GetItemsSource loads into the cache.
    /// </summary>
    private readonly GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperators operatorsList;

    public OperatorsCache(GlobalData globalData, GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IOperators operators, GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperators operatorsList) : base(globalData)
    {
        this.operators = operators;
        this.operatorsList = operatorsList;
    }

    /// <summary>
    /// Fills the screen's lists (levels, tenants, event filters, colour schemes), the level filter
    /// and the password policy the screen checks new passwords against.
    /// </summary>
    public async Task PreloadCache(ITreeForm form)
    {
        // Only the Operators control has the list sources filled below; any other content leaves
        // everything untouched.
        if (((ContentControl)form.ContentHolder).Content is not Operators control)
        {
            return;
        }

        // The four list services are resolved from the application's container rather than
        // injected.
        var serviceProvider = ((App)Application.Current).serviceProvider;
        var levels = serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperatorLevels>();
        var tenants = serviceProvider.GetRequiredService<ITenants>();
        var filters = serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperatorEventFilters>();
        var colorSchemes = serviceProvider.GetRequiredService<IEventColorSchemes>();

        // The Finish in the finally block closes this task even when a load fails.
        form.LongTask.Start(LongTaskType.LoadPasswordPolicy);
        try
        {
            // The four lists load in parallel, and the password policy is requested only after all
            // four finish. A failure reports the error and skips the policy request.
            await Task.WhenAll(new List<Task>()
            {
                this.GetServerData<OperatorLevel>(form, globalData, () => levels.GetList(form.ContentHolder, form)),
                this.GetServerData<Tenant>(form, globalData, () => tenants.Get(form.ContentHolder, form)),
                this.GetServerData<OperatorEventFilter>(form, globalData, () => filters.GetList(form.ContentHolder, form)),
                this.GetServerData<EventGridColorViewModel>(form, globalData, () => colorSchemes.Get(form.ContentHolder, form)),
            });
            globalData.PasswordPolicy = await operators.OperatorPasswordPolicy_Get();
        }
        catch (Exception ex)
        {
            // The code goes on after an error, so the lists below are bound to whatever the cache
            // holds.
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
        }
        finally
        {
            form.LongTask.Finish(LongTaskType.LoadPasswordPolicy);
        }

        // Each list is sorted by name through its view's CustomSort.
        control.PrivelegeListSource.Source = globalData.Cache.Get<OperatorLevel>();
        ((ListCollectionView)control.PrivelegeListSource.View).CustomSort = new ByNameSorter();
        control.TenantsListSource.Source = globalData.Cache.Get<Tenant>();
        ((ListCollectionView)control.TenantsListSource.View).CustomSort = new ByNameSorter();
        control.OperatorEventFilterSource.Source = globalData.Cache.Get<OperatorEventFilter>();
        ((ListCollectionView)control.OperatorEventFilterSource.View).CustomSort = new ByNameSorter();
        control.EventColorSchemeSource.Source = globalData.Cache.Get<EventGridColorViewModel>();
        ((ListCollectionView)control.EventColorSchemeSource.View).CustomSort = new ByNameSorter();
        // The tree's filter is offered the operator levels, which FilterOperatorsByLevel matches
        // against.
        await form.SetFilterBySource(globalData.Cache.Get<OperatorLevel>());
    }

    public async Task GetItemsSource(ITreeForm form)
    {
        await this.GetServerData<Operator>(form, globalData, () => operatorsList.GetList(form.ContentHolder, form));

        // The flag is cleared while the source is replaced and set again once the sort is in
        // place, bracketing the change.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<Operator>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    public async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        var op = (Operator)data;
        // May be null; the duplicate check then passes and no cache add happens.
        var cache = globalData.Cache.Get<Operator>();

        // Login names are unique, whatever their case.
        if (cache?.Any(x => string.Equals(x.Name, op.Name, StringComparison.InvariantCultureIgnoreCase) && x.ID != op.ID) ?? false)
        {
            // Example: saving "admin" while "Admin" exists under another ID is rejected here.
            // Saving the same operator again is allowed, because its own ID is excluded.
            ThemedMessageBox.Show("Operator validation", $"Operator with login name '{op.Name}' already exists", MessageBoxButton.OK, MessageBoxResult.OK,
                new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Window.GetWindow(form.ContentHolder) });
            return false;
        }

        form.LongTask.Start(LongTaskType.SaveOperator);
        try
        {
            // int.MaxValue marks an operator not stored yet; it enters the cache with the server's ID.
            if (op.ID == int.MaxValue)
            {
                // The server's ID replaces the int.MaxValue marker before the operator enters the
                // cache.
                op.ID = (await operators.Add(op)).ID;
                op.IsFullObject = true;
                cache?.Add(op);
            }
            else
            {
                await operators.Update(op);
                // An update can change the name, so the tree is sorted again.
                form.RefreshItemSorting();
            }
        }
        catch (Exception ex)
        {
            // Finish is called before the error box, so the busy state ends first.
            form.LongTask.Finish(LongTaskType.SaveOperator);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            return false;
        }

        // Closes the finished edit and opens a new one on the saved values.
        op.EndEdit();
        op.BeginEdit();
        form.LongTask.Finish(LongTaskType.SaveOperator);
        return true;
    }

    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        form.LongTask.Start(LongTaskType.DeleteOperator);
        try
        {
            await operators.Delete(data.ID);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.DeleteOperator);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            return false;
        }

        // Runs only after the server delete succeeds, so a failed delete leaves the operator in
        // the tree.
        globalData.Cache.Get<Operator>()?.Remove((Operator)data);
        form.LongTask.Finish(LongTaskType.DeleteOperator);
        return true;
    }

    /// <summary>
    /// A new operator starts with the operator's own tenants.
    /// </summary>
    internal void InitNewObject(BaseClass baseClass)
    {
        ((Operator)baseClass).Tenants = new List<int>(globalData.Operator?.Tenants ?? []);
    }

    /// <summary>
    /// The tree's level filter: an operator shows when it has the chosen level, or when no level is chosen.
    /// </summary>
    public bool FilterOperatorsByLevel(object item, object level)
    {
        if (item is not Operator op || level is not OperatorLevel operatorLevel)
            return true;
        return op.OperatorLevelID == operatorLevel.ID;
    }

    /// <summary>
    /// Keys that pair each LongTask.Start with its Finish.
    /// </summary>
    private enum LongTaskType
    {
        LoadPasswordPolicy,
        SaveOperator,
        DeleteOperator
    }
}
