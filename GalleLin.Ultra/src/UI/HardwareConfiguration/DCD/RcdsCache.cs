/*
 * RCDsCache keeps the shared RCD cache in step with the server for a tree form. PreLoadCache loads
 * sites and GetItemsSource loads RCDs, and each binds its list to a view sorted by name. Save
 * validates a new or edited RCD, then adds or updates it on the server. Delete confirms with the
 * user, removes the RCD on the server and then drops it and its relays from the cache.
 * InitNewObject picks a default site and a free address for a new RCD. Save and Delete pair each
 * form.LongTask.Start with a Finish on every exit after the start, and change the cache only after
 * the server call succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Business;
using System.Windows;
using System.Windows.Data;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using Microsoft.Extensions.DependencyInjection;
using DevExpress.Xpf.Core;

using ISites = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.ISites;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    public class RCDsCache : CacheBase
    {
        /// <summary>
        /// Keys for form.LongTask, so that each Finish names the same task as its Start.
        /// </summary>
        enum LongTaskType
        {
            SaveRcds,
            DeleteRcds
        }

        /// <summary>
        /// Server client used for Add, Update and Delete, while GetItemsSource resolves a different
        /// IRCDs to load the list.
        /// </summary>
        private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IRCDs rcds;

        public RCDsCache(GlobalData globalData, GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IRCDs rcds) : base(globalData)
        {
            this.rcds = rcds;
        }

        /// <summary>
        /// The checks run in order and each overwrites message, so only the last failing one is
        /// shown. For example, a duplicate name together with a missing address 0 shows only the
        /// address-0 text. Names are compared case-insensitively, and addresses need only be unique
        /// within the same ControllerID.
        /// </summary>
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var rcd = (DCDRcd)data;

            string message = string.Empty;
            var RcdCache = globalData.Cache.Get<DCDRcd>();
            if (RcdCache.Any(x => x.Name.ToLower() == rcd.Name.ToLower() && x.ID != rcd.ID))
            {
                message = string.Format("RCD with name '{0}' already exists", rcd.Name);
            }
            if (RcdCache.Any(x => x.Address == rcd.Address && x.ID != rcd.ID && x.ControllerID == rcd.ControllerID))
            {
                message = string.Format("RCD with number '{0}' already exists", rcd.Address);
            }
            // Unless the cache already holds an address-0 RCD for this controller, only address 0
            // is accepted.
            if (!RcdCache.Any(x => x.Address == 0 && x.ControllerID == rcd.ControllerID) && rcd.Address != 0)
            {
                message = "First RCD per site should have number '0'";
            }
            if (!string.IsNullOrEmpty(message))
            {
                ThemedMessageBox.Show(title: "RCD validation", text: message,
                    messageBoxButtons: System.Windows.MessageBoxButton.OK,
                    defaultResult: System.Windows.MessageBoxResult.OK,
                    parameters: new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return false;
            }

            // An ID of int.MaxValue marks an RCD not yet on the server.
            form.LongTask.Start(LongTaskType.SaveRcds);

            //добавление нового RCD
            if (rcd.ID == int.MaxValue)
            {
                // The server returns the real ID, which replaces the marker before the RCD goes
                // into the cache.
                try
                {
                    //добавление RCD на сервер
                    rcd.ID = await rcds.Add(rcd);

                    rcd.IsFullObject = true;
                }
                catch (Exception ex)
                {
                    // Finish is called before reporting the error, so the started task is closed
                    // on this exit too.
                    form.LongTask.Finish(LongTaskType.SaveRcds);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);

                    return false;
                }

                // Relays are only fetched for an address-0 RCD and only when the relay cache is
                // loaded. A failure here is reported but still lets the save succeed, because the
                // RCD already exists on the server.
                var rcdRelaysCached = globalData.Cache.Get<DCDRcdRelay>();
                //добавление реле для RCD
                if (rcd.Address == 0 && rcdRelaysCached != null)
                {
                    try
                    {
                        // Fetches the whole relay list and keeps those whose RCDID matches the new
                        // ID.
                        foreach (var relay in (await ((App)Application.Current).serviceProvider.GetService<IRcdRelays>().GetList()).Where(x => x.RCDID == rcd.ID))
                            rcdRelaysCached.Add(relay);
                    }
                    catch (Exception ex)
                    {
                        HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    }
                }

                //добавление RCD в кеш
                RcdCache.Add(rcd);
            }
            else
            {
                //обновление данных об RCD на сервере
                try { await rcds.Update(rcd); }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveRcds);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);

                    return false;
                }
                    // The view uses ByNameSorter, and an edit may change the name, so the items
                    // are re-sorted.
                    form.RefreshItemSorting();

            }

            // EndEdit closes the current edit and BeginEdit opens a fresh one, so the saved values
            // become the starting point of the next edit.
            rcd.EndEdit();
            rcd.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveRcds);

            return true;
        }

        /// <summary>
        /// Does nothing unless the form shows the RCDs control. It loads sites, binds them to the
        /// sites view sorted by name, and then sets the form's filter from the same site list.
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            var control = form.ContentHolder.Content as RCDs;
            if (control == null)
                return;
            var serviceProvider = ((App)Application.Current).serviceProvider;

            var sites = serviceProvider.GetService<ISites>();

            await DataReceiverHelper.GetServerData(this, form, globalData, () =>
            { 
                return sites.GetList(form.ContentHolder, form); 
            });
            
            control.SitesListSource.Source = globalData.Cache.Get<DCDSite>();
            ((ListCollectionView)control.SitesListSource.View).CustomSort = new ByNameSorter();
            await form.SetFilterBySource(globalData.Cache.Get<DCDSite>());
        }

        public async Task GetItemsSource(ITreeForm form)
        {
            var serviceProvider = ((App)Application.Current).serviceProvider;

            // This local shadows the rcds field; it is the business-layer interface whose GetList
            // takes the content holder and form.
            var rcds = serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IRCDs>();
            await DataReceiverHelper.GetServerData(this, form, globalData, () =>
            {
                return rcds.GetList(form.ContentHolder, form); 
                 
            });

            // The flag is false while the source is swapped and re-sorted, and true once the view
            // is fully set.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<DCDRcd>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Delete RCD by ID
        /// </summary>
        /// <param name="form"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            var rcd = (DCDRcd)data;

            var RcdCache = globalData.Cache.Get<DCDRcd>();

            // RCD 0 may only be deleted when it is the last RCD of its controller. For example,
            // with RCDs 0 and 1 on a site, deleting 0 is refused.
            if (rcd.Address == 0 && RcdCache.Any(x => x.ID != rcd.ID && x.ControllerID == rcd.ControllerID))
            {
                ThemedMessageBox.Show(title: "RCD deleting...", text: "RCD 0 must be the last RCD you remove for a Site.",
                       messageBoxButtons: System.Windows.MessageBoxButton.OK,
                       defaultResult: System.Windows.MessageBoxResult.OK,
                       parameters: new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                       {
                           Owner = Window.GetWindow(form.ContentHolder),
                           ShowActivated = true,
                           AllowTextSelection = true,
                           WindowStartupLocation = WindowStartupLocation.CenterOwner
                       });
                return false;
            }

            if (ThemedMessageBox.Show(title: "RCD deleting...", text: "Do you really want to delete current RCD?",
                                    messageBoxButtons: System.Windows.MessageBoxButton.YesNo,
                                    defaultResult: System.Windows.MessageBoxResult.Yes,
                                    parameters: new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                                    {
                                        Owner = Window.GetWindow(form.ContentHolder),
                                        ShowActivated = true,
                                        AllowTextSelection = true,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                                    }) != System.Windows.MessageBoxResult.Yes)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.DeleteRcds);
            try
            {
                await rcds.Delete(data.ID);

                // The RCD is removed from the cache only after the server delete succeeded.
                RcdCache.Remove(rcd);

                // Matching relays are copied with ToArray first, so removing them does not change
                // the collection being enumerated.
                if (globalData.Cache.Get<DCDRcdRelay>() != null)
                    foreach (var rcdRelay in globalData.Cache.Get<DCDRcdRelay>()?.Where(x => x.RCDID == rcd.ID).ToArray() ?? new DCDRcdRelay[0])
                        globalData.Cache.Get<DCDRcdRelay>().Remove(rcdRelay);

                form.LongTask.Finish(LongTaskType.DeleteRcds);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteRcds);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);

                return false;
            }

            return true;
        }

        public void InitNewObject(BaseClass baseClass)
        {
            var newRCD = baseClass as DCDRcd;
            if (newRCD == null)
                return;

            // A ControllerID of 0 means no site was chosen. The first cached site is used, or 0
            // stays if there is none.
            if (newRCD.ControllerID == 0)
            {
                var sc = globalData.Cache.Get<DCDSite>()?.FirstOrDefault();
                newRCD.ControllerID = sc?.ID ?? 0;
            }

            // Addresses already used on the same controller, sorted ascending.
            var addresses = globalData.Cache.Get<DCDRcd>()?.Where(x => 
                        x.ControllerID == newRCD.ControllerID).OrderBy(x => x.Address).Select(x => (int)x.Address).ToArray()
                        ?? new int[0];

            if (addresses.Length == 0)
                newRCD.Address = 0;
            else if (addresses.Length > 0)
            {
                // Range(0, highest) covers 0 to highest-1, so the lowest gap is taken. For
                // {0,1,3}, the range {0,1,2} leaves {2}, giving address 2. For {0,1,2} there is no
                // gap, so the count, 3, is used.
                var freeAddresses = Enumerable.Range(0, addresses[addresses.Length - 1]).Except(addresses).ToArray();
                if (freeAddresses.Length > 0)
                    newRCD.Address = (byte)freeAddresses[0];
                else
                    newRCD.Address = (byte)addresses.Length;
            }

            // Values above 6 fall back to 0. For example, seven RCDs at 0 to 6 would give 7, which
            // becomes 0.
            if (newRCD.Address > 6)
                newRCD.Address = 0;

            return;
        }


    }
}
