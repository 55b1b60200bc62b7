/*
 * Joins a card with its cardholder, PIN and access level, together with separate active flags for
 * the card and for the access level.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDCardsMap
    {
        public Int32 CardID { get; set; }
        public Int64 EncodedCardNumber { get; set; }
        public Int16 FacilityCode { get; set; }
        public Int32 CardFormat { get; set; }
        /// <summary>
        /// CardActive and AccessLevelActive are independent, so a card can be active while its
        /// access level is not, and the other way round.
        /// </summary>
        public Boolean CardActive { get; set; }
        public Int32 CardholderID { get; set; }
        public Int32 Pin { get; set; }
        public Int32 AccessLevelID { get; set; }
        public Boolean AccessLevelActive { get; set; }
        public DateTime DateUpdate { get; set; }
    }
}
