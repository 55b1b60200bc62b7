/*
 * Prepares data for a site configuration tree form: PreLoadCache loads tenant and site lists
 * through GetServerData, and GetItemsSource reads the form's items through the site configuration
 * service. Services are resolved from the running WPF application's service provider on each call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    public class SiteConfigureCache : CacheBase
    {
        public SiteConfigureCache(GlobalData globalData)
            : base(globalData)
        {
        }

        public Task PreLoadCache(ITreeForm form)
        {
            var sp = ((App)System.Windows.Application.Current).serviceProvider;
            var tenantsBus = sp.GetService<ITenants>();
            var sitesBus = sp.GetService<ISites>();
            // Both loads start at once; the returned task completes only after both finish, and it
            // faults if either load fails.
            return Task.WhenAll(new List<Task>()
            {
                this.GetServerData(form, globalData, () => tenantsBus.Get(form.ContentHolder, form)),
                this.GetServerData(form, globalData, () => sitesBus.GetList(form.ContentHolder, form)),

            });
        }

        public Task GetItemsSource(ITreeForm form)
        {
            return ((App)System.Windows.Application.Current).serviceProvider.GetService<ISiteConfiguration>()
               .ReadItems(form, false);
           
        }
    }
}
