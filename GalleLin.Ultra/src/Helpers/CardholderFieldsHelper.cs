using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// Tells whether the lists the cardholder screens look up (templates, tenants, card formats, access
    /// levels, drop-down entries, custom fields) are in the shared cache.
    /// </summary>
    public class CardholderFieldsHelper
    {
        private readonly GlobalData globalData;

        public CardholderFieldsHelper(GlobalData globalData)
        {
            this.globalData = globalData;
        }

        /// <summary>
        /// True when the content holder is set and every lookup list is cached (its PreloadCache has run).
        /// </summary>
        public bool LoadCardholderCollections(ContentControl contentHolder)
        {
            return contentHolder != null
                && globalData.Cache.Get<CardholderTemplate>() != null
                && globalData.Cache.Get<Tenant>() != null
                && globalData.Cache.Get<CardFormat>() != null
                && globalData.Cache.Get<AccessLevel>() != null
                && globalData.Cache.Get<CardholderDropDownEntity>() != null
                && globalData.Cache.Get<CardholderCustomField>() != null;
        }
    }
}
