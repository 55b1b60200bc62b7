/*
 * Drives the licensing settings page against the license web client: it loads the license and site
 * code into the shared global data, saves a new site key, checks online for a newer license and
 * reloads the license. Each operation pairs a Start and a Finish on the form's long-task tracker,
 * keyed by the private LongTaskType enum, and sends exceptions to HttpExceptionParcer for display
 * in the form's content holder. PreLoadCache calls GetSiteCode when the loaded license has no site
 * code, so GetSiteCode needs globalData.License already set. After a save or a reload the ribbon
 * is rebuilt, so commands that depend on the license match the new features.
 */
using System;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Settings;
using System.Linq;
using DevExpress.Xpf.Core;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using System.Windows;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using System.Windows.Input;
using GalleLin.Ultra.Helpers;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Ultra.UI.Settings
{
    public class LicensingSupportCache : CacheBase
    {
        /// <summary>
        /// Server client for licensing; every network call in this class goes through it.
        /// </summary>
        private readonly ILicense licenseClient;

        /// <summary>
        /// Keys passed to form.LongTask, so each Start is matched by the Finish of the same
        /// operation.
        /// </summary>
        private enum LongTaskType
        {
            LoadLicense,
            SaveLicense,
            LicenseGetSiteCode,
            CheckLicenseOnline,
            LicenseReload
        }

        public LicensingSupportCache(GlobalData globalData, ILicense licenseClient) : base(globalData)
        {
            this.licenseClient = licenseClient;
        }

        /// <summary>
        /// Acts only when the form shows the LicensingSupport page. The license is fetched once and
        /// kept in globalData, so later visits skip Get unless License has been set back to null.
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            if (!(form.ContentHolder.Content is LicensingSupport))
            {
                return;
            }

            form.LongTask.Start(LongTaskType.LoadLicense);

            try
            {
                if (globalData.License == null)
                {
                    globalData.License = await licenseClient.Get();
                    globalData.License.EndEdit();
                }

                // A missing site code costs a second request; GetSiteCode starts and finishes its
                // own long-task entry inside the LoadLicense one.
                if (globalData.License.SiteCode == null)
                {
                    await GetSiteCode(form);
                }
            }
            catch (Exception exc)
            {
                // Finish comes before the early return because the Finish at the end of the method
                // would be skipped.
                form.LongTask.Finish(LongTaskType.LoadLicense);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
                return;
            }
            form.LongTask.Finish(LongTaskType.LoadLicense);
        }

        /// <summary>
        /// A missing model, or a key that is empty or only whitespace, is refused with a message
        /// box owned by the page's window, and no long task is started.
        /// </summary>
        public async Task Save(ITreeForm form, IBaseClass data, Action action)
        {
            if (!(data is LicenseModel license) || string.IsNullOrEmpty(license.InstalledLicense.SiteKey) || string.IsNullOrEmpty(license.InstalledLicense.SiteKey.Trim()))
            {
                ThemedMessageBox.Show("Licensing Support", "Site Key is empty", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Hand)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return;
            }

            form.LongTask.Start(LongTaskType.SaveLicense);

            LicenseInfo tempLicense;

            // Becomes true when the save turns on CameraConfiguration. Example: the old feature
            // list has it disabled and the response has it enabled, so oldOF is true and the
            // Tableau plugins are loaded after the save.
            var oldOF = false;
            IMainWindow mainWindow = Application.Current.MainWindow as IMainWindow;
            try
            {
                if (mainWindow != null)
                {
                    // The flag is raised under the writer lock, waiting without limit (-1), for
                    // the length of the save request; the finally block clears it whether the
                    // request succeeds or throws.
                    mainWindow.ServicesRestartCommandSentLock.AcquireWriterLock(-1);
                    mainWindow.ServicesRestartCommandSent = true;
                    mainWindow.ServicesRestartCommandSentLock.ReleaseWriterLock();
                }
                tempLicense = await licenseClient.Save(license.InstalledLicense.SiteKey);
                oldOF = !license.InstalledLicense.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.CameraConfiguration)
                    && tempLicense.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.CameraConfiguration);

                // Copies the server's answer into the page model; EndEdit then BeginEdit closes
                // the current edit and opens a new one on the updated values.
                license.InstalledLicense.Update(tempLicense);
                license.EndEdit();
                license.BeginEdit();
                // Not awaited: operator commands for the current session are refreshed in the
                // background while Save goes on, and their errors are logged inside
                // reloadOperatorCommands.
                reloadOperatorCommands(globalData.Operator.SessionID).ConfigureAwait(false);

            }
            catch (Exception exc)
            {
                form.LongTask.Finish(LongTaskType.SaveLicense);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
                return;
            }
            finally
            {
                if (mainWindow != null)
                {
                    mainWindow.ServicesRestartCommandSentLock.AcquireWriterLock(-1);
                    mainWindow.ServicesRestartCommandSent = false;
                    mainWindow.ServicesRestartCommandSentLock.ReleaseWriterLock();
                }
            }

            // After a successful save, the typed key is cleared from the page model and the global
            // license takes the server response.
            license.InstalledLicense.SiteKey = String.Empty;
            globalData.License.Update(tempLicense);
            globalData.License.EndEdit();
            globalData.License.BeginEdit();

            // The ribbon and the speech control settings are refreshed from the new license; the
            // speech command is looked up in application resources and skipped if it is absent.
            mainWindow?.RibbonHelper.ReInitRibbonbar(mainWindow);
            (Application.Current.Resources["SpeechControllSettingsChanged"] as ICommand)?.Execute(null);

            form.LongTask.Finish(LongTaskType.SaveLicense);

            // Plugins are loaded only after the long task has finished, and only when
            // CameraConfiguration went from off to on.
            if (oldOF)
            {
                ((App)Application.Current).serviceProvider.GetRequiredService<ITableau>().LoadThemeauPlugins();
            }
            action?.Invoke();
        }

        /// <summary>
        /// Fetches the command list without returning to the UI context (ConfigureAwait(false)),
        /// then assigns it through the dispatcher; failures are logged, not shown.
        /// </summary>
        private async Task reloadOperatorCommands(string SessionID)
        {
            try
            {
                var t = await ((App)Application.Current).serviceProvider.GetRequiredService<IOperatorCommands>().GetList(SessionID).ConfigureAwait(false);
                Application.Current.Dispatcher.Invoke(() => globalData.OperatorCommands = t);
            }
            catch (Exception Ex)
            {
                ((App)Application.Current).serviceProvider.GetRequiredService<ILoggerAdapter<LicensingSupportCache>>().LogError(Ex, this.GetFullName());
            }

        }

        /// <summary>
        /// Needs globalData.License to be non-null, because the site code is written straight into
        /// it.
        /// </summary>
        public async Task GetSiteCode(ITreeForm form)
        {
            form.LongTask.Start(LongTaskType.LicenseGetSiteCode);

            try
            {
                globalData.License.SiteCode = await licenseClient.GetSiteCode();
                globalData.License.EndEdit();
                globalData.License.BeginEdit();
            }
            catch (Exception exc)
            {
                form.LongTask.Finish(LongTaskType.LicenseGetSiteCode);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
                return;
            }
            form.LongTask.Finish(LongTaskType.LicenseGetSiteCode);
        }

        /// <summary>
        /// Returns the client's task itself; the default LicenseCheck, with both flags false and an
        /// empty Error, is returned only when CheckOnline throws before it hands back a task.
        /// LongTask and form may both be null.
        /// </summary>
        public Task<LicenseCheck> CheckLicenseOnline(ITreeForm form, LongTaskHelper LongTask, bool ApplyNewLicense)
        {
            LicenseCheck tempLicense = new LicenseCheck
            {
                SuccessfullyUpdated = false,
                NewLicensePresent = false,
                Error = String.Empty
            };

            LongTask?.Start(LongTaskType.CheckLicenseOnline);

            try
            {
                return licenseClient.CheckOnline(ApplyNewLicense);
            }
            catch (Exception exc)
            {
                LongTask?.Finish(LongTaskType.CheckLicenseOnline);
                if (form?.ContentHolder != null)
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
            }
            finally
            {
                LongTask?.Finish(LongTaskType.CheckLicenseOnline);
            }

            return Task.FromResult(tempLicense);
        }

        /// <summary>
        /// Unlike PreLoadCache, this always fetches the license again, and every use of form is
        /// null-conditional, so it also runs without a page.
        /// </summary>
        public async Task LicenseReload(ITreeForm form, Action action)
        {
            form?.LongTask?.Start(LongTaskType.LicenseReload);

            LicenseInfo license;
            try
            {
                license = await licenseClient.Get();
                license.EndEdit();
            }
            catch (Exception exc)
            {
                form?.LongTask?.Finish(LongTaskType.LicenseReload);
                if (form?.ContentHolder != null)
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
                return;
            }
            // The fetched SiteKey is cleared before the license is merged into globalData.License.
            license.SiteKey = String.Empty;
            globalData.License.Update(license);
            globalData.License.EndEdit();

            if (Application.Current.MainWindow is IMainWindow mainWindow)
                mainWindow.RibbonHelper.ReInitRibbonbar(mainWindow);

            form?.LongTask?.Finish(LongTaskType.LicenseReload);
            action?.Invoke();
        }
    }
}
