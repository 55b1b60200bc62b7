/*
 * Backs the Intercom 2N editor: it loads tenants and intercoms into the shared global cache, binds
 * them to sorted views, and sends verify, add, update, delete and camera-resolution requests
 * through the server-client interface. Each server call that uses form.LongTask is wrapped in a
 * matching Start/Finish pair keyed by the private LongTask enum, on both the success and the
 * failure path. On failure, the exception goes to RequestErrorParce with the form's content
 * holder, and the method returns a fallback value (false or a default resolution) rather than
 * throwing. GetItems is the exception: it has no catch, so its errors reach the caller. Save and
 * Delete also change the cached ObservableCollection in place, so views bound to it see new and
 * removed intercoms without a reload.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Linq;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using System.Collections.ObjectModel;

namespace GalleLin.Ultra.UI.ExternalSystems.Intercom2N
{
    /// <summary>
    /// Two different IIntercom2Ns interfaces are injected. The business one only supplies the item
    /// list in GetItems, and the server-client one handles every verify, add, update, delete and
    /// resolution call.
    /// </summary>
    public class Intercom2NCache : CacheBase
    {
        readonly ILoggerAdapter<Intercom2NCache> logger;
        readonly GalleLin.Ultra.Business.Interfaces.ExternalSystems.IIntercom2Ns intercomBusineess;
        readonly ITenants tenants;
        readonly GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.IIntercom2Ns intercoms;
        public Intercom2NCache(GlobalData globalData, ILoggerAdapter<Intercom2NCache> logger, GalleLin.Ultra.Business.Interfaces.ExternalSystems.IIntercom2Ns intercomBusineess, ITenants tenants, GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.IIntercom2Ns intercoms) : base(globalData)
        {
            this.logger = logger;
            this.intercomBusineess = intercomBusineess;
            this.tenants = tenants;
            this.intercoms = intercoms;
        }
        public async Task PreLoadCache(ITreeForm form)
        {
            // Does nothing unless the form is currently showing the Intercom2N editor, because the
            // result is bound to that window's tenant list.
            if (!(form.ContentHolder.Content is Intercom2N window)) return;
            try
            {
                // Fills the global cache with tenants. If this fails, the method returns before
                // binding, so the tenant list keeps whatever source it had.
                await this.GetServerData<Tenant>(form, this.globalData, () =>
                {
                    return tenants.Get(form.ContentHolder, form);
                });
            }
            catch (System.Exception e1)
            {
                e1.RequestErrorParce(form.ContentHolder);
                return;
            }
            // Binds the cached collection itself rather than a copy, so later cache changes show
            // up in the list. The custom sorter then orders it by name.
            window.TenantsListSource.Source = this.globalData.Cache.Get<Tenant>();
            (window.TenantsListSource.View as System.Windows.Data.ListCollectionView).CustomSort = new ByNameSorter();
        }



        /// <summary>
        /// Unlike the other methods here, this one has no try/catch, so a failed load reaches the
        /// caller.
        /// </summary>
        public async Task GetItems(ITreeForm form)
        {
            this.logger.LogInformation(this.GetFullName(nameof(GetItems)));
            await this.GetServerData<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N>(form, globalData, () =>
            {
                return intercomBusineess.GetList(form.ContentHolder, form);
            });
            // The flag is cleared while the source and sort are being replaced and set again
            // afterwards, so anything that reads it can tell the view is mid-swap.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N>();
            (form.ItemsSortedSource.View as System.Windows.Data.ListCollectionView).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }
        /// <summary>
        /// Keys passed to form.LongTask.Start and Finish; each value marks one kind of pending
        /// server request.
        /// </summary>
        enum LongTask
        {
            VerifyAddress,
            VerifyCredential,
            Save,
            Delete,
            GetResolution
        }
        public async Task<bool> VerifyAddress(ITreeForm form, string address)
        {
            // The window variable is only a type test. Calls from any other view return false
            // without contacting the server.
            if (!(form.ContentHolder.Content is Intercom2N window)) return false;
            form.LongTask.Start(LongTask.VerifyAddress);
            try
            {
                return await this.intercoms.VerifyAddress(address);
            }
            catch (System.Exception e1)
            {
                e1.RequestErrorParce(form.ContentHolder);
                return false;
            }
            finally
            {
                form.LongTask.Finish(LongTask.VerifyAddress);
            }
        }
        /// <summary>
        /// Returns the server's verdict. It also returns false when the form shows another view or
        /// the request throws, so callers cannot tell a rejection from an error.
        /// </summary>
        public async Task<bool> VerifyCredential(ITreeForm form, string address, string Login, string Password)
        {
            if (!(form.ContentHolder.Content is Intercom2N window)) return false;
            form.LongTask.Start(LongTask.VerifyCredential);
            try
            {
                return await this.intercoms.VerifyCredential(new IntercomVerifyCredential() { Address = address, Login = Login, Password = Password });
            }
            catch (System.Exception e1)
            {
                e1.RequestErrorParce(form.ContentHolder);
                return false;
            }
            finally
            {
                form.LongTask.Finish(LongTask.VerifyCredential);
            }
        }
        public async Task<bool> Save(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            if (!(data is GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N device)) return false;
            string validationMessage = string.Empty;
            // Валидация
            ObservableCollection<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N> IntercomCache = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N>();
            // Names are compared case-insensitively, and the record with the same ID is skipped so
            // that an unchanged name passes on update. Example: a cached "Gate" with ID 3 blocks a
            // new "gate", but not a save of ID 3 itself.
            if (IntercomCache.Any(x => x.Name.ToLower() == device.Name.ToLower() && x.ID != device.ID))
            {
                validationMessage = string.Format("Intercom 2N with name '{0}' already exists", device.Name);
            }
            if (!string.IsNullOrEmpty(validationMessage))
            {
                // Shows a modal error dialog centred on the owning window and returns false before
                // any server call or LongTask start.
                ThemedMessageBox.Show("Intercom validation", validationMessage, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });
                return false;
            }

            form.LongTask.Start(LongTask.Save);
            // int.MaxValue marks a device that has not been stored on the server yet.
            bool isnew = device.ID == int.MaxValue;
            try
            {
                if (isnew)
                {
                    // The server assigns the ID. The device is added to the cache only after Add
                    // succeeds, so a failed insert leaves the cache unchanged.
                    device.ID = await intercoms.Add(device);
                    IntercomCache.Add(device);
                }
                else
                {
                    await this.intercoms.Update(device);
                }
            }
            catch (System.Exception e1)
            {
                // Finish runs here because the success path below is skipped when an exception is
                // caught.
                form.LongTask.Finish(LongTask.Save);
                e1.RequestErrorParce(form.ContentHolder);
                return false;
            }
            form.RefreshItemSorting();
            // Ends the current edit and immediately begins a new one, so the device stays in edit
            // mode with the saved values as the new state.
            device.EndEdit();
            device.BeginEdit();
            form.LongTask.Finish(LongTask.Save);
            return true;
        }

        public async Task<bool> Delete(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            if (!(data is GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N device)) return false;
            var CameraCache = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N>();
            var result = ThemedMessageBox.Show("Intercom 2N deleting...", "Do you really want to delete current intercom 2N?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            });
            // Any answer other than Yes cancels the delete with no server call.
            if (result != MessageBoxResult.Yes) return false;
            form.LongTask.Start(LongTask.Delete);
            try
            {
                await this.intercoms.Delete(device.ID);
                // The device is removed from the cached collection only after the server delete
                // succeeds.
                CameraCache.Remove(device);
                form.LongTask.Finish(LongTask.Delete);
            }
            catch (System.Exception e1)
            {
                form.LongTask.Finish(LongTask.Delete);
                e1.RequestErrorParce(form.ContentHolder);
                return false;
            }
            return true;
        }
        /// <summary>
        /// This method never checks which view the form shows; it only needs the form for LongTask
        /// and error reporting.
        /// </summary>
        public async Task<JpegResolution> CameraResolution(ITreeForm form, string address, string Login, string Password)
        {
            try
            {
                form.LongTask.Start(LongTask.GetResolution);
                var result = await this.intercoms.CameraResolution(new IntercomVerifyCredential() { Address = address, Login = Login, Password = Password });
                form.LongTask.Finish(LongTask.GetResolution);
                return result;
            }
            catch (System.Exception e1)
            {
                form.LongTask.Finish(LongTask.GetResolution);
                e1.RequestErrorParce(form.ContentHolder);
                // If the request fails, it returns 640 by 480 so callers always get a usable size.
                return new JpegResolution() { Height = 480, Width = 640 };
            }
        }
    }
}
