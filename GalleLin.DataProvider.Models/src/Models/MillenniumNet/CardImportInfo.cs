/*
 * Carries the IDs that link one imported card to its cardholder, tenant and access level.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardImportInfo
    {
        public Int32 CardholderID { get; set; }
        public Int32 CardID { get; set; }
        public Int32 AccessLevelNameID { get; set; }
        public Int32 TenantID { get; set; }
        public Int32 AccessLevelID { get; set; }
        /// <summary>
        /// Held in a Byte, so only 0 to 255 fit.
        /// </summary>
        public Byte CardNumber { get; set; }
    }
}
