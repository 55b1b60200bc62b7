/*
 * Keeps the client's shared DCD site list in step with the server for a tree-style editing form.
 * It loads tenants and sites, binds the form's sorted views to them, validates and saves a site,
 * confirms and performs deletion, and moves a site to another tenant. Each server call runs
 * between form.LongTask Start and Finish calls keyed by the private LongTaskType enum, and
 * failures go to HttpExceptionParcer instead of being thrown. Site and door state lives in
 * globalData.Cache, inherited from CacheBase, and this class edits those lists in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common.DCD;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using ITenants = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.ITenants;
using ISitesList = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.ISites;
using ISitesWeb = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.ISites;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    public class SitesCache : CacheBase
    {
        private readonly ILoggerAdapter<SitesCache> logger;
        /// <summary>
        /// sitesList supplies the full site list on load, while sites makes the per-site add,
        /// update, delete, delete-check and tenant-change requests.
        /// </summary>
        private readonly ISitesList sitesList;
        private readonly ISitesWeb sites;

        public SitesCache(ILoggerAdapter<SitesCache> logger, ISitesList sitesList, ISitesWeb sites, GlobalData globalData) :base(globalData)
        {
            this.logger = logger;
            this.sitesList = sitesList;
            this.sites = sites;
        }

        internal async Task PreLoadCache(ITreeForm form)
        {
            // Does nothing unless the form currently hosts the Sites control.
            if (form.ContentHolder.Content is not Sites control) return;

            var app = ((App)System.Windows.Application.Current);
            // The tenant service is resolved from the App's service provider at call time rather
            // than injected through the constructor.
            var tennats = app.serviceProvider.GetService<ITenants>();
            // Tenants are fetched before the list source and the filter below are set from
            // globalData.Cache.Get<Tenant>().
            await this.GetServerData<Tenant>(form, globalData, () => tennats.Get(form.ContentHolder, form));

            control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            ((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();

            await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
        }

        internal async Task GetItems(ITreeForm form)
        {
            await this.GetServerData<DCDSite>(form, globalData, () => sitesList.GetList(form.ContentHolder, form));
            // The flag is cleared while the source is swapped and its sort applied, and set again
            // afterwards, so the form can tell a half-set source from a finished one.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<DCDSite>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;

        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var SiteCache = globalData.Cache.Get<DCDSite>();
            var site = (DCDSite)data;
            string requestErrorMessage = string.Empty;
            // Names are compared case-insensitively and the site itself is skipped by ID, so
            // "Main" clashes with another site's "main" but not with its own saved name.
            if (SiteCache.Any(x => x.Name.ToLower() == site.Name.ToLower() && x.ID != site.ID))
            {
                requestErrorMessage = string.Format("Site with name '{0}' already exists",
                    site.Name);
            }

            // Each check overwrites requestErrorMessage, so when several conflicts exist only the
            // last one found is reported.
            if (!site.ControllerToHost)
            {
                // A site that is not controller-to-host must be unique on Address, IPAddress and
                // IPPort across all sites.
                if (SiteCache.Any(x => x.Address == site.Address &&
                                       x.IPAddress == site.IPAddress && x.IPPort == site.IPPort &&
                                       x.ID != site.ID))
                {
                    requestErrorMessage = string.Format(
                        "Site with IP address '{0}' and Port# {1} and Number {2} already exists",
                        site.IPAddress, site.IPPort, site.Address);
                }
            }
            else
            {
                // A controller-to-host site ignores the IP address and must be unique on Address
                // and IPPort only among other controller-to-host sites, so two such sites on port
                // 3001 with number 1 clash even with different IPs.
                if (SiteCache.Any(x => x.Address == site.Address &&
                                       x.IPPort == site.IPPort &&
                                       x.ID != site.ID && x.ControllerToHost))
                {
                    requestErrorMessage = string.Format(
                        "Site with Port# {0} and Number {1} already exists",
                        site.IPPort, site.Address);
                }
            }

            // Any validation message blocks the save before a server request is made.
            if (!string.IsNullOrEmpty(requestErrorMessage))
            {
                ThemedMessageBox.Show("Site validation", requestErrorMessage,
                    MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveSite);
            try
            {
                // An ID of int.MaxValue marks a site not yet saved; the server returns the real
                // ID, and only then is the site added to the cache.
                if (site.ID == int.MaxValue)
                {
                    site.ID = (await sites.Add(site));
                    site.IsFullObject = true;
                    SiteCache.Add(site);
                }
                else
                {
                    await sites.Update(site);

                    // Update door anti-passback
                    var doorCache = globalData.Cache.Get<DCDDoor>();
                    // When the anti-passback mode differs from the Original snapshot, every cached
                    // door whose ControllerID equals this site's ID is reset to None and
                    // committed.
                    if (site.AntiPassbackMode != ((DCDSite)site.Original).AntiPassbackMode && doorCache != null)
                    {
                        foreach (var door in doorCache.Where(x => x.ControllerID == site.ID))
                        {
                            door.AntiPassbackMode = DoorAntiPassbackMode.None;
                            door.EndEdit();
                        }
                    }
                }

                // EndEdit commits the saved values, and BeginEdit opens a new edit so later
                // changes can again be compared with a fresh Original.
                site.EndEdit();
                site.BeginEdit();
            }
            catch (Exception ex)
            {
                // On failure the site's edit stays open and, for a new site, it is not added to
                // the cache.
                form.LongTask.Finish(LongTaskType.SaveSite);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            form.LongTask.Finish(LongTaskType.SaveSite);
            return true;
        }

        internal bool FilterSitesByTenant(object o, object a)
        {
            var site = o as DCDSite;
            var filterTenant = a as Tenant;
            if (site == null || filterTenant == null) return true;
            // Sites pass when either argument is not the expected type; a tenant with ID
            // int.MinValue shows all sites, while tenant 5 shows only sites with TenantID 5.
            return site.TenantID == filterTenant.ID || filterTenant.ID == int.MinValue;
        }

        /// <summary>
        /// Only asks and checks; it returns true when the user agrees, and the caller deletes
        /// afterwards.
        /// </summary>
        internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
        {
            var result = ThemedMessageBox.Show("Site deleting...", "Do you really want to delete current site?",
                MessageBoxButton.YesNo, MessageBoxResult.Yes,
                new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            if (result != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.CheckDeleteSite);
            try
            {
                var d = await sites.CheckForDelete(data.ID);
                // The busy state ends before any second prompt, so it is not shown while the user
                // decides.
                form.LongTask.Finish(LongTaskType.CheckDeleteSite);
                // A non-empty result from CheckForDelete lists what uses the site, and the user
                // must confirm again to delete the site with its child objects.
                if (!string.IsNullOrWhiteSpace(d))
                {
                    result = ThemedMessageBox.Show("Site deleting...",
                        "Current site used by:" + Environment.NewLine + d + Environment.NewLine +
                        "Do you really want to delete current site and all child objects?",
                        MessageBoxButton.YesNo, MessageBoxResult.Yes,
                        new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });

                    if (result != MessageBoxResult.Yes)
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.CheckDeleteSite);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
        }

        /// <summary>
        /// The local TenantID changes only after the server call succeeds, and the list is
        /// refreshed so filters by tenant re-evaluate.
        /// </summary>
        public async Task ChangeTenant(ITreeForm owner, DCDSite site, int TenantID)
        {
            owner.LongTask?.Start(LongTaskType.SiteChangeTenant);

            try
            {
                await sites.ChangeTenant(site.ID, TenantID);
                (site).TenantID = TenantID;
                (site).EndEdit();
                (site).BeginEdit();
                owner?.ItemsListRefresh();
                owner?.LongTask?.Finish(LongTaskType.SiteChangeTenant);
            }
            catch (Exception ex)
            {
                owner.LongTask?.Finish(LongTaskType.SiteChangeTenant);
                HttpExceptionParcer.RequestErrorParce(owner.ContentHolder, ex);
            }
        } // Change sites tenant

        /// <summary>
        /// Keys that pair each form.LongTask Start with its Finish; both calls for one operation
        /// must use the same value.
        /// </summary>
        private enum LongTaskType
        {
            LoadCardFormats,
            SaveCardFormats,
            DeleteCardFormats,
            SaveSite,
            DeleteSite,
            CheckDeleteSite,
            SiteChangeTenant
        }

        internal void InitNewObject(BaseClass baseClass)
        {
            // New objects of any other type are left unchanged.
            if (baseClass is not DCDSite site)
                return;

            site.TimeZoneID = globalData.DefaultTimeZone;
        }

        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.DeleteSite);
            try
            {
                // The cached site is looked up before the server call, so if it is missing First
                // throws and the catch reports it without deleting on the server.
                var remove = globalData.Cache.Get<DCDSite>().First(x => x.ID == data.ID);
                await sites.Delete(data.ID);
                // After the server delete succeeds, RemoveFromCache is called with the site ID for
                // each dependent type, and the site itself leaves the cache last.
                globalData.Cache.RemoveFromCache<DCDDoor>(data.ID);
                globalData.Cache.RemoveFromCache<DCDElevator>(data.ID);
                globalData.Cache.RemoveFromCache<DCDRcd>(data.ID);
                globalData.Cache.RemoveFromCache<DCDRcdRelay>(data.ID);
                globalData.Cache.RemoveFromCache<DCDFloor>(data.ID);
                globalData.Cache.RemoveFromCache<DCDElevatorCar>(data.ID);
                globalData.Cache.Get<DCDSite>().Remove(remove);
                form.LongTask.Finish(LongTaskType.DeleteSite);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteSite);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            return true;
        }
    }
}
