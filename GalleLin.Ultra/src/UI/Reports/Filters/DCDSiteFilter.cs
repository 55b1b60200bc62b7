/*
 * Loads the site list for a report filter. The filter finds its enclosing tree window and asks a
 * helper to fetch sites from the server through that window. It then reads the sites back from the
 * shared cache and exposes them as base hardware items.
 */
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Reports.Filters;



public class DCDSiteFilter : ObjectsFilter {
    readonly GlobalData          globalData;
    readonly ISites              sites;
    public DCDSiteFilter(GlobalData globalData, ISites sites) {
        SelectedAllbyDefaultMessage = "All Sites selected by default";
        SelectedObjectsMessage      = "Selected Sites";
        AvailableObjectsMessage     = "Available Sites";
        this.globalData             = globalData;
        this.sites                  = sites;
    }
    /// <summary>
    /// Without an enclosing ITreeForm, the filter falls back to the base filter's data.
    /// </summary>
    protected override async Task<System.Collections.ObjectModel.ObservableCollection<BaseHardwareClass>> GetData() {
        ITreeForm window    = this.FindParent<ITreeForm>();
        if (window == null) return await base.GetData();
        await DataReceiverHelper.GetServerData<DCDSite>(this, window, globalData, () => sites.GetList(window.ContentHolder, window));
        // The items come from the globalData cache, not from the fetch call's return value; a null
        // cache entry yields an empty collection.
        return new System.Collections.ObjectModel.ObservableCollection<BaseHardwareClass>((globalData.Cache.Get<DCDSite>() ?? new System.Collections.ObjectModel.ObservableCollection<DCDSite>()).Cast<BaseHardwareClass>());
    }

}
