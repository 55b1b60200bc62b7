using System.Threading.Tasks;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Ultra.Business.Interfaces.Maps;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Maps
{
    /// <summary>
    /// The operators signed in to the server, listed by the active operators form.
    /// </summary>
    public class ActiveOperatorsCache : CacheBase
    {
        private readonly IActiveOperators activeOperators;

        public ActiveOperatorsCache(GlobalData globalData, IActiveOperators activeOperators) : base(globalData)
        {
            this.activeOperators = activeOperators;
        }

        public async Task GetList(ITreeForm form)
        {
            // The list is read afresh each time the form opens: who is signed in changes.
            globalData.Cache.Remove<ActiveOperator>();
            await this.GetServerData(form, globalData, () => activeOperators.GetList(form.ContentHolder, form));

            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<ActiveOperator>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }
    }
}
