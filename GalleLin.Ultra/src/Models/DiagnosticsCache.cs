/*
 * Restarts server services and communicator or extra-task modules, and loads component versions
 * and extra-task types into their diagnostics controls. Both restart methods cast the edited
 * IBaseClass to their command type and parse comma-separated enum names from it. They call a
 * restart client resolved from the service provider inside a form long task, and on success end
 * and reopen editing of the data. Failures are passed to HttpExceptionParcer and the method
 * returns false. Each load method returns at once unless the form's content is the control it
 * expects.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Diagnostics;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.Diagnostics;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;
using GalleLin.Ultra.UI;
using GalleLin.Ultra.UI.Diagnostics;
using GalleLin.Ultra.ViewModels.Diagnostics;

namespace GalleLin.Ultra.Models
{
  using Services = GalleLin.Common.Services;
  using IComponentVersion = GalleLin.Ultra.Business.Interfaces.Diagnostics.IComponentVersion;
  using IExTasks = GalleLin.Ultra.Business.Interfaces.Diagnostics.IExTasks;

  /// <summary>
  /// Shares globalData through CacheBase; serviceProvider is kept only to resolve server clients on
  /// each call.
  /// </summary>
  public class DiagnosticsCache : CacheBase
  {
    private readonly IServiceProvider serviceProvider;

    public DiagnosticsCache(GlobalData globalData, IServiceProvider serviceProvider) : base(globalData)
    {
      this.serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Keys for form.LongTask; each Start here is matched by a Finish with the same value in the
    /// catch and on the success path.
    /// </summary>
    enum LongTaskType
    {
      RestartServices,
      RestartCommunuicators
    }

    /// <summary>
    /// Returns false when the user declines or the restart throws, and true otherwise. The
    /// confirmation is asked only when AuthorizationHolder is named, since that restart ends the
    /// session; in that case the Logout command runs after success.
    /// </summary>
    public async Task<bool> RestartServices(ITreeForm form, IBaseClass data)
    {
      var cmd = (RestartServicesData)data;

      // IndexOf is a substring test on the raw string, so the name is found anywhere in a list
      // such as "X,AuthorizationHolder".
      if (cmd.RestartServices.IndexOf(Services.AuthorizationHolder.ToString()) > -1)
      {
        var ret = ThemedMessageBox.Show("Restart services",
                                  "You must log in again after services restarted.\r\nPlease, wait 10 seconds before login.\r\nDo you want to restart services?",
                                  MessageBoxButton.YesNo, MessageBoxResult.Yes,
                        new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                        {
                          Owner = Window.GetWindow(form.ContentHolder),
                          ShowActivated = true,
                          AllowTextSelection = true,
                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
        if (ret == MessageBoxResult.No)
          return false;
      }

      form.LongTask.Start(LongTaskType.RestartServices);
      var win = (IMainWindow)(App.Current.MainWindow);
      // Keeps the first value of each group, so "A,B,A" yields A,B. The query is lazy, so parsing
      // runs again each time it is enumerated, including the Contains check after the restart.
      var serviceseToRestart = cmd.RestartServices.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                      .Select<string, Services>(t => Converter.ToEnum<Services>(t)).
                                      GroupBy(x => x).Select(g => g.First());
      try
      {
        // The -1 timeout waits without limit for the writer lock, and the flag is set only while
        // the lock is held.
        win.ServicesRestartCommandSentLock.AcquireWriterLock(-1);
        win.ServicesRestartCommandSent = true;
        var instance = serviceProvider.GetService<IRestartServices>();
        await instance.Restart(serviceseToRestart);
        await Task.Delay(1000);
        // wait for login service restart
        if (cmd.RestartServices.IndexOf(Services.ApiIntegration.ToString()) > -1)
        {
          // Runs only when ApiIntegration is in the list, passing a 30-second timeout to Test
          // before the lock is released.
          var result = serviceProvider.GetRequiredService<ITestWebAvailable>();
          await result.Test(TimeSpan.FromSeconds(30));
        }
        // The lock is released here on success and in the catch on failure.
        win.ServicesRestartCommandSentLock.ReleaseWriterLock();
      }
      catch (System.Exception ex)
      {
        win.ServicesRestartCommandSentLock.ReleaseWriterLock();
        form.LongTask.Finish(LongTaskType.RestartServices);

        HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);

        return false;
      }

      // Reached only after a successful restart; the catch returns first, so a failed command
      // leaves the data in its current edit state.
      data.EndEdit();
      data.BeginEdit();

      form.LongTask.Finish(LongTaskType.RestartServices);

      // Uses the parsed, de-duplicated values, so this is an exact enum match rather than the
      // substring test above. Logout receives the message text as its parameter and the main
      // window as its target.
      if (serviceseToRestart.Contains(Services.AuthorizationHolder) == true)
      {
        var logout = App.Current.Resources["Logout"] as RoutedCommand;
        logout?.Execute("Your session has expired.", App.Current.MainWindow);
      }

      return true;
    }

    /// <summary>
    /// Fetches versions through DataReceiverHelper with the IComponentVersion list call, then binds
    /// VersionSource to the ComponentVersion entries in globalData.Cache and sorts the view by
    /// ProductName, ascending.
    /// </summary>
    internal async Task ComponentVersion_PreLoadCache(ITreeForm form)
    {
      var control = form.ContentHolder.Content as ComponentVersions;
      if (control == null)
        return;

      var versions = serviceProvider.GetService<IComponentVersion>();
      await DataReceiverHelper.GetServerData<ComponentVersion>(this, form, globalData, () => versions.GetList(form.ContentHolder, form));

      control.VersionSource.Source = globalData.Cache.Get<ComponentVersion>();

      var view = control.VersionSource.View;
      // The cast requires the view built for the cached collection to be a ListCollectionView; any
      // other view type throws InvalidCastException.
      var lcw = (ListCollectionView)view;

      // Clearing first keeps repeated loads from stacking duplicate ProductName sort entries.
      lcw.SortDescriptions.Clear();
      lcw.SortDescriptions.Add(new System.ComponentModel.SortDescription("ProductName", System.ComponentModel.ListSortDirection.Ascending));
    }

    /// <summary>
    /// Adds only the types the license enables, each labeled with its Description attribute text,
    /// then invokes action if it is not null.
    /// </summary>
    internal async Task ExTaskGetList(ITreeForm form, Action action)
    {
      var control = form.ContentHolder.Content as RestartCommunicators;
      if (control == null)
        return;

      var exTasks = serviceProvider.GetService<IExTasks>();
      var exTaskTypes = await exTasks.GetList(form.ContentHolder, form);

      foreach (ExTaskType type in exTaskTypes)
      {
        if (globalData.License.IsExTaskEnabled(type))
          control.ExTaskTypeSource.Add(new UniversalItem<ExTaskType>(type, AttributeHelper.GetDescriptionAttribute(type)));
      }

      action?.Invoke();
    }

    /// <summary>
    /// Follows the same flow as RestartServices, but without the confirmation, the lock or the
    /// logout; both lists are sent together in one CommunicatorsToRestart.
    /// </summary>
    public async Task<bool> RestartCommunicators(ITreeForm form, IBaseClass data)
    {
      var cmd = (RestartCommunicatorsData)data;

      form.LongTask.Start(LongTaskType.RestartCommunuicators);

      try
      {
        var instance = serviceProvider.GetService<IRestartCommunicators>();

        // A GroupBy with a result selector yields one value per distinct name, so "A,A,B" gives
        // A,B. Empty entries are dropped, so an empty string gives an empty sequence.
        var list = cmd.RestartCommunicators.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                      .Select<string, HardwareType>(t => Converter.ToEnum<HardwareType>(t))
                                      .GroupBy(x => x, (y, z) => z.First());

        var list_ex = cmd.RestartExTaskModules.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                              .Select<string, ExTaskType>(t => Converter.ToEnum<ExTaskType>(t))
                                              .GroupBy(x => x, (y, z) => z.First());
        CommunicatorsToRestart comms = new CommunicatorsToRestart
        {
          Communicators = list,
          ExTasks = list_ex
        };

        await instance.Restart(comms);
      }
      catch (System.Exception ex)
      {
        form.LongTask.Finish(LongTaskType.RestartCommunuicators);

        HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);

        return false;
      }

      data.EndEdit();
      data.BeginEdit();

      form.LongTask.Finish(LongTaskType.RestartCommunuicators);

      return true;
    }
  }
}
