/*
 * Loads, saves and synchronizes the MobileLockOne configuration shown in a tree form's
 * Configuration control. PreLoadCache first fills the tenant and card-format lists from the global
 * cache, sorted by name, and then fetches the configuration and reopens its edit session. Save
 * hashes the password if needed, sends the update and reopens the edit session. BeforeSynchronize
 * offers to save pending changes and is meant to run before Synchronize. Each server operation is
 * bracketed by form.LongTask Start/Finish keyed by LongTaskType, and caught errors are reported
 * through HttpExceptionParcer instead of being rethrown.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne
{
    /// <summary>
    /// globalData goes to CacheBase and is also used directly below to read the shared cache.
    /// </summary>
    public class ConfigurationCache(GlobalData globalData, IMobileLockOneConfiguration config, ITenants tenants, ICardFormats cardFormats) : CacheBase(globalData)
    {
        private readonly IMobileLockOneConfiguration _Configuration = config;
        private readonly ITenants _Tenants = tenants;
        private readonly ICardFormats _CardFormats = cardFormats;

        public MobileLockOneConfiguration? Configuration { get; private set; }

        private async Task _PreLoadTenants(ITreeForm form, Configuration control)
        {
            try
            {
                // The fetch is expected to fill globalData.Cache. On failure the error is reported
                // and the list source is left as it was.
                await DataReceiverHelper.GetServerData(this, form, globalData, () => _Tenants.Get(form.ContentHolder, form));
            }
            catch (Exception e)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return;
            }

            // The source is read back from the global cache rather than taken from the request.
            // The cast to ListCollectionView is needed to set CustomSort.
            control.TenantListSource.Source = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.Tenant>();
            ((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();
        }

        private async Task _PreloadCardFormats(ITreeForm form, Configuration control)
        {
            try
            {
                await DataReceiverHelper.GetServerData(this, form, globalData, () => _CardFormats.Get(form.ContentHolder, form));
            }
            catch (Exception e)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return;
            }

            control.CardFormatListSource.Source = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.CardFormat>();
            ListCollectionView listView = (ListCollectionView)control.CardFormatListSource.View;
            listView.CustomSort = new ByNameSorter();

            // Trims the composite collection down to its first item, so a repeated preload
            // replaces the card-format container instead of appending a second one. For example, a
            // count of 3 removes index 2, then index 1, leaving 1.
            while (control.CardFormatListCompositeCollection.Count > 1)
            {
                control.CardFormatListCompositeCollection.RemoveAt(control.CardFormatListCompositeCollection.Count - 1);
            }

            control.CardFormatListCompositeCollection.Add(new CollectionContainer() { Collection = listView });
        }

        public async Task PreLoadCache(ITreeForm form)
        {
            try
            {
                // The finally block finishes this task even when the content check below returns
                // early.
                form.LongTask.Start(LongTaskType.LoadConfiguration);

                // Returns without loading anything when the form is not showing a Configuration
                // control.
                if (form.ContentHolder.Content is not Configuration
                    control)
                    return;

                // Both preloads handle their own errors and return normally, so the configuration
                // still loads if a list fails. Both lists are filled before the configuration is
                // assigned.
                await _PreLoadTenants(form, control);
                await _PreloadCardFormats(form, control);
                control.MobileLockOneConfiguration = await _Configuration.Get(default);
                // The null-conditional calls cover Get returning null. Ending and then beginning
                // an edit starts a fresh edit session on the loaded object.
                control.MobileLockOneConfiguration?.EndEdit();
                control.MobileLockOneConfiguration?.BeginEdit();
            }
            catch (Exception e)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.LoadConfiguration);
            }
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            // Any other type returns false before a long task is started.
            if (data is not MobileLockOneConfiguration
                config)
                return false;

            // Runs outside the try, so an exception here propagates and no LongTask is started.
            config.HashPasswordIfNeeded();

            form.LongTask.Start(LongTaskType.SaveConfiguration);

            try
            {
                await _Configuration.Update(config, default);
                // The edit is closed and reopened only after a successful update. On failure it
                // stays open, so the changes remain pending.
                config.EndEdit();
                config.BeginEdit();
                return true;
            }
            catch (Exception e)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.SaveConfiguration);
            }
        }

        public async Task<bool> BeforeSynchronize(ITreeForm form, IBaseClass? cls)
        {
            // A null argument, or one with no changes, returns true and synchronization proceeds.
            // Answering No returns false. Answering Yes returns the result of Save.
            if (cls?.HasChanges ?? false)
            {
                if (DevExpress.Xpf.Core.ThemedMessageBox.Show("Configuration",
                        "Before synchronization you have to save changes you made.\r\nDo you want to save the changes?",
                        MessageBoxButton.YesNo,
                        MessageBoxResult.Yes, new(MessageBoxImage.Question, false)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        }) == MessageBoxResult.No)
                    return false;

                return await Save(form, cls);
            }

            return true;
        }

        public async Task<bool> Synchronize(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.Synchronize);
            try
            {
                await _Configuration.Synchronize(default);
                // The long task is finished before the modal success box, so the indicator is
                // cleared while the box is shown.
                form.LongTask.Finish(LongTaskType.Synchronize);
                DevExpress.Xpf.Core.ThemedMessageBox.Show("Configuration", "Synchronize command successfully sent.",
                    MessageBoxButton.OK,
                    MessageBoxResult.OK, new(MessageBoxImage.Information, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return true;
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.Synchronize);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }
            finally
            {
                form.LongTask.Finish(LongTaskType.Synchronize);
            }
        }

        /// <summary>
        /// Keys passed to form.LongTask to pair each Start with its Finish.
        /// </summary>
        enum LongTaskType
        {
            SaveConfiguration,
            LoadConfiguration,
            Synchronize,
        }
    }
}
