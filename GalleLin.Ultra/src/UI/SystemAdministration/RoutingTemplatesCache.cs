/*
 * Loads and edits routing templates for a tree form, keeping the lists in globalData.Cache in step
 * with the server. PreloadCache fetches time periods, tenants and operators in parallel and binds
 * them as sorted views on a RoutingTemplates control, and GetItemsSource fetches the templates
 * themselves into the form's sorted source. Save, CheckToDelete and Delete each wrap one server
 * call between form.LongTask.Start and Finish under their own LongTaskType, calling Finish on both
 * the success and the failure path. CheckToDelete asks the user and the server whether a template
 * may go, and Delete then removes it without asking again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.UI.SystemAdministration;
using DataReceiverHelper = GalleLin.Ultra.Extentions.DataReceiverHelper;
using IOperators = GalleLin.Ultra.Business.Interfaces.SystemAdministration.IOperators;
using TimePeriod = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod;
using ITreeForm = GalleLin.Ultra.Interfaces.ITreeForm;
using IBaseClass = GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass;

namespace GalleLin.Ultra.UI.SystemAdministration;

public class RoutingTemplatesCache : Models.CacheBase
{    
    /// <summary>
    /// Serves to manipulate with routing template data
    /// </summary>
    private readonly Interfaces.ServerClient.AlarmEventDefinition.IRoutingTemplates routingTemplates;

    /// <summary>
    /// Serves to get list of routing templates
    /// </summary>
    private readonly Business.Interfaces.SystemAdministration.IRoutingTemplates routingTemplatesList;

    /// <summary>
    /// Keys for form.LongTask, so each operation starts and finishes its busy state under the same
    /// key.
    /// </summary>
    private enum LongTaskType
    {
        SaveRoutingTemplate,
        CheckDeleteRoutingTemplate,
        RoutingTemplateDelete
    }

    public RoutingTemplatesCache(Models.GlobalData globalData,Interfaces.ServerClient.AlarmEventDefinition.IRoutingTemplates routingTemplates, IRoutingTemplates routingTemplatesList) : base(globalData)
    {
        this.routingTemplates = routingTemplates;
        this.routingTemplatesList = routingTemplatesList;
    }

    internal async Task PreloadCache(ITreeForm form)
    {
        // Only a form showing a RoutingTemplates control gets lookup lists; any other content
        // returns before any fetch.
        if (((ContentControl)form.ContentHolder).Content is not RoutingTemplates control) 
        {
            return;
        }
        
        var service = ((App)Application.Current).serviceProvider;
        var operators = service.GetService<IOperators>();
        var tenants = service.GetService<ITenants>();
        var timePeriods = service.GetService<ITimePeriods>();

        // The three fetches run concurrently, and the bindings below read globalData.Cache only
        // after all of them have completed.
        await Task.WhenAll(
            DataReceiverHelper.GetServerData<TimePeriod>(this, form, globalData, () => timePeriods.GetList(form.ContentHolder, form)),
            DataReceiverHelper.GetServerData<Tenant>(this, form, globalData, () => tenants.Get(form.ContentHolder, form)),
            DataReceiverHelper.GetServerData<Operator>(this, form, globalData, () => operators.GetList(form.ContentHolder, form)));
        
        control.TimePeriodListSource.Source = globalData.Cache.Get<TimePeriod>();
        // The cast throws InvalidCastException if the view is not a ListCollectionView; CustomSort
        // and Filter are set on the view, not on the source.
        var timePeriodsView = (ListCollectionView)control.TimePeriodListSource.View;
        timePeriodsView.CustomSort = new ByNameSorter();
        timePeriodsView.Filter = control.TimePeriodFilter;

        control.OperatorsListSource.Source = globalData.Cache.Get<Operator>();
        var operatorView = (ListCollectionView)control.OperatorsListSource.View;
        operatorView.CustomSort = new ByNameSorter();
        operatorView.Filter = control.OperatorsFilter;

        // Tenants get name sorting but no filter, unlike time periods and operators.
        control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
        var tenantView = (ListCollectionView)control.TenantListSource.View;
        tenantView.CustomSort = new ByNameSorter();
        
        // The tenant filter on the form is set only when the license has TenantSupport enabled.
        if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.TenantSupport))
        {
            await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
        }
    }

    /// <summary>
    /// Returns true, keeping the item, when either argument is not the expected type. A tenant with
    /// ID int.MinValue matches every template; for example, a template with TenantID 3 passes for
    /// tenant 3 or int.MinValue and fails for tenant 5.
    /// </summary>
    public bool FilterTemplatesByTenant(object cls, object owner)
    {
        if (cls is not RoutingTemplate template ||
            owner is not Tenant tenant)
        {
            return true;
        }

        return template.TenantID == tenant.ID || tenant.ID == int.MinValue;
    }

    public async Task GetItemsSource(ITreeForm form)
    {
        await DataReceiverHelper.GetServerData<RoutingTemplate>(this, form, globalData, () => routingTemplatesList.GetList(form.ContentHolder, form));

        // The flag stays false while Source is replaced and the sort is set, marking the window in
        // which the source is not fully set up.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<RoutingTemplate>();
        var view = (ListCollectionView)form.ItemsSortedSource.View;
        view.CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    public async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        var op = (RoutingTemplate)data;
        var eText = string.Empty;

        // Names must be unique regardless of case; a match on the same ID is ignored, so saving a
        // template under its own name is allowed, while "Night" is rejected if another template is
        // named "night".
        if (globalData.Cache.Get<RoutingTemplate>().Any(x =>
                x.Name.ToLower() == op.Name.ToLower() && x.ID != op.ID))
        {
            eText = $"Routing Template with login name '{op.Name}' already exists";
        }

        if (!string.IsNullOrEmpty(eText))
        {
            ThemedMessageBox.Show("Routing Template validation",
                                  eText,
                                  MessageBoxButton.OK, MessageBoxResult.OK,
                                  new ThemedMessageBoxParameters(MessageBoxImage.Stop)
                                  {
                                      Owner = Window.GetWindow(form.ContentHolder),
                                      ShowActivated = true,
                                      AllowTextSelection = true,
                                      WindowStartupLocation =
                                          WindowStartupLocation.CenterOwner
                                  });
            // Returns before LongTask.Start, so no Finish is needed on this path.
            return false;
        }

        form.LongTask.Start(LongTaskType.SaveRoutingTemplate);


        RoutingTemplate answer;

        // ID int.MaxValue marks a template not yet on the server; only this branch adds it to the
        // cached list, after copying the server's answer into it.
        if (op.ID == int.MaxValue) // new op can be saved only once
        {
            try
            {                
                answer = await routingTemplates.Add(op);
                op.Update(answer);
                op.IsFullObject = true;
                globalData.Cache.Get<RoutingTemplate>().Add(op);
            }
            catch (Exception e)
            {
                // Finish runs before the error is reported, so a failed call does not leave the
                // busy state running.
                form.LongTask.Finish(LongTaskType.SaveRoutingTemplate);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
                return false;
            }
        }
        else
        {
            try
            {
                answer = await routingTemplates.Update(op);
                op.Update(answer);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.SaveRoutingTemplate);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
                return false;
            }

            // Only an update re-sorts the items, since the edited template is already in the list.
            form.RefreshItemSorting();
        }

        // Ending and then reopening the edit session makes the saved state the new starting point
        // for later edits.
        op.EndEdit();
        op.BeginEdit();
        form.LongTask.Finish(LongTaskType.SaveRoutingTemplate);
        return true;
    }

    public async Task<bool> CheckToDelete(ITreeForm form, IBaseClass data)
    {
        // Any answer other than Yes cancels before any server call or busy state.
        if (ThemedMessageBox.Show("Routing template deleting...", "Do you really want to delete routing template?",
                                  MessageBoxButton.YesNo, MessageBoxResult.Yes,
                                  new ThemedMessageBoxParameters(MessageBoxImage.Question)
                                  {
                                      Owner = Window.GetWindow(form.ContentHolder),
                                      ShowActivated = true,
                                      AllowTextSelection = true,
                                      WindowStartupLocation = WindowStartupLocation.CenterOwner
                                  }) != MessageBoxResult.Yes)
        {
            return false;
        }

        form.LongTask.Start(LongTaskType.CheckDeleteRoutingTemplate);

        var text = string.Empty;

        try
        {
            // The server returns a description of what uses the template; empty or whitespace text
            // means nothing blocks the delete.
            text = await routingTemplates.CheckForDelete(data.ID);
        }
        catch (Exception e)
        {
            form.LongTask.Finish(LongTaskType.CheckDeleteRoutingTemplate);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
            return false;
        }

        // The busy state ends before any usage message is shown, on both the blocked and the
        // allowed path.
        form.LongTask.Finish(LongTaskType.CheckDeleteRoutingTemplate);

        if (!string.IsNullOrWhiteSpace(text))
        {
            ThemedMessageBox.Show("Routing template deleting...", $"Current routing template used by:{Environment.NewLine}" +
                                                                  $"{text}{Environment.NewLine}" +
                                                                  $"Delete operation canceled.",
                                  MessageBoxButton.OK, MessageBoxResult.OK,
                                  new ThemedMessageBoxParameters(MessageBoxImage.Information)
                                  {
                                      Owner = Window.GetWindow(form.ContentHolder),
                                      ShowActivated = true,
                                      AllowTextSelection = true,
                                      WindowStartupLocation = WindowStartupLocation.CenterOwner
                                  });
            return false;
        }

        return true;
    }

    /// <summary>
    /// Asks nothing itself; the confirmation and usage check are done by CheckToDelete.
    /// </summary>
    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        form.LongTask.Start(LongTaskType.RoutingTemplateDelete);

        try
        {
            await routingTemplates.Delete(data.ID);
        }
        catch (Exception e)
        {
            form.LongTask.Finish(LongTaskType.RoutingTemplateDelete);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e, null);
            return false;
        }

        // The cached entry is removed only after the server delete succeeds; the null-conditional
        // call skips removal when no template list is cached.
        globalData.Cache.Get<RoutingTemplate>()?.Remove((RoutingTemplate)data);
        form.LongTask.Finish(LongTaskType.RoutingTemplateDelete);
        return true;
    }   
}
