/*
 * Drives the Lanlato configuration screen through three long-running operations: loading tenants
 * and the configuration into the Configuration control, saving an edited configuration, and
 * sending a synchronize command. Each operation starts its own LongTaskType entry on the form's
 * tracker and finishes it on success and on failure, and errors are passed to the content holder
 * instead of being thrown. BeforeSynchronize checks for unsaved changes: when the edited object
 * has any, it asks the user and saves through Save. A successful synchronize removes cached hubs
 * and locks from the shared global cache.
 */
using DevExpress.Xpf.Core;
using System;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Lanlato
{
    /// <summary>
    /// Loads, saves and synchronizes the Lanlato configuration for the configuration screen, and
    /// shows progress through the form's long-task tracker.
    /// </summary>
    public class ConfigurationCache : CacheBase
    {
        /// <summary>
        /// Keys for the form's long-task tracker; each operation starts and finishes the same key.
        /// </summary>
        private enum LongTaskType { SaveConfiguration, LoadConfiguration, Synchronize }

        private readonly ILanlatoConfiguration      _Configuration;

        private readonly ITenants                  _Tenants;
        private readonly ICardFormats              _CardFormats;

        public ConfigurationCache(GlobalData globalData, ILanlatoConfiguration config, ITenants tenants, ICardFormats cardFormats)
            : base(globalData)
        {
            _Configuration = config;

            _Tenants        = tenants;
            _CardFormats    = cardFormats;
        }

        /// <summary>
        /// Fetches tenants into the shared cache and binds them, sorted by name, to the control's
        /// tenant list. A fetch failure is reported and returns early without binding, and the
        /// caller carries on anyway. The View is cast directly to ListCollectionView to set the
        /// custom sort.
        /// </summary>
        private async Task _PreLoadTenants(ITreeForm form, Configuration control)
        {
            try
            {
                await this.GetServerData<Tenant>(form, globalData, async () => await _Tenants.Get(form.ContentHolder, form));
            }
            catch (Exception ex)
            {
                form.ContentHolder.RequestErrorParce(ex);
                return;
            }

            control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            ((System.Windows.Data.ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();
        }

        /// <summary>
        /// Tenants are loaded before the configuration, so the tenant list is already bound when
        /// the configuration object is assigned. If the form's content is not a Configuration
        /// control, nothing is loaded, but the finally block still finishes the long task.
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            try
            {
                form.LongTask.Start(LongTaskType.LoadConfiguration);

                var control = form.ContentHolder.Content as Configuration;
                if (control == null)
                {
                    return;
                }

                await _PreLoadTenants(form, control);

                // The null-conditional casts skip the edit reset when Get returns null; otherwise
                // EndEdit followed by BeginEdit closes any current edit session on the loaded
                // object and opens a new one.
                control.LanlatoConfiguration = await _Configuration.Get(default);
                ((BaseClass)control.LanlatoConfiguration)?.EndEdit();
                ((BaseClass)control.LanlatoConfiguration)?.BeginEdit();
            }
            catch (Exception ex)
            {
                form.ContentHolder.RequestErrorParce(ex);
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.LoadConfiguration);
            }
        }

        /// <summary>
        /// Input that is not an LanlatoConfiguration returns false before any long task starts, so
        /// no Finish call is needed on that path.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var config = data as LanlatoConfiguration;
            if (config == null)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveConfiguration);

            try
            {
                // The edit session is closed and reopened only after the server update succeeds;
                // on failure the object keeps its pending edits and false is returned.
                await _Configuration.Update(config, default);

                ((BaseClass)config).EndEdit();
                ((BaseClass)config).BeginEdit();

                return true;
            }
            catch (Exception ex)
            {
                form.ContentHolder.RequestErrorParce(ex);
                return false;
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.SaveConfiguration);
            }
        }

        /// <summary>
        /// Returns true when cls is null or reports no changes. Otherwise the user is asked to
        /// save: answering No returns false, and any other answer returns the result of Save. A
        /// true result therefore means nothing is left unsaved.
        /// </summary>
        public async Task<bool> BeforeSynchronize(ITreeForm form, IBaseClass cls)
        {
            if (cls?.HasChanges ?? false)
            {
                bool save = ThemedMessageBox.Show("Configuration",
                                                  "Before synchronization you have to save changes you made.\r\nDo you want to save the changes?",
                                                  MessageBoxButton.YesNo, MessageBoxResult.Yes,
                                                  new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                                                  {
                                                      Owner = Window.GetWindow(form.ContentHolder),
                                                      ShowActivated = true,
                                                      AllowTextSelection = true,
                                                      WindowStartupLocation = WindowStartupLocation.CenterOwner
                                                  }) == MessageBoxResult.No;
                if (save)
                {
                    return false;
                }

                return await Save(form, cls);
            }

            return true;
        }

        /// <summary>
        /// The hub and lock caches are cleared only after the server call succeeds; a failed call
        /// leaves both caches in place. The long task is finished before the information box so the
        /// progress display ends before the modal dialog appears.
        /// </summary>
        public async Task<bool> Synchronize(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.Synchronize);
            try
            {
                await _Configuration.Synchronize(default);

                globalData.Cache.Remove<LanlatoHub>();
                globalData.Cache.Remove<LanlatoLock>();

                form.LongTask.Finish(LongTaskType.Synchronize);
                ThemedMessageBox.Show("Configuration", "Synchronize command successfully sent.", MessageBoxButton.OK, MessageBoxResult.OK,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                                      {
                                          Owner = Window.GetWindow(form.ContentHolder),
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                                      });
                return true;
            }
            catch (Exception ex) 
            { 
                form.LongTask.Finish(LongTaskType.Synchronize);
                form.ContentHolder.RequestErrorParce(ex);
                return false;
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.Synchronize);
            }
        }
    }
}
