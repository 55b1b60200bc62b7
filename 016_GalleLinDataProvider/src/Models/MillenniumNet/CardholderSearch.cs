using System;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Search criteria: the cardholder fields plus optional card filters, where null means no
    /// filter on that field.
    /// </summary>
    public class CardholderSearch : CardholderBase
    {

        /// <summary>
        /// Operator on whose behalf the search runs.
        /// </summary>
        public Int32 OperatorID { get; set; }

        //Cards
        public Int64? CardEncodedCardNumber { get; set; }
        [MaxLength(150)]
        public String CardPrintedNumber { get; set; }
        public Int16? CardFacilityCode { get; set; }
        public Boolean? CardActive { get; set; }
        public DateTime? CardActivationDate { get; set; }
        public DateTime? CardExpirationDate { get; set; }
        public Int32? CardCardFormat { get; set; }
        public Int32? CardBadgeType { get; set; }
        public Int32? CardCardClass { get; set; }
        public Int32? CardPINCode { get; set; }
        public Int32? CardIssueCode { get; set; }
        public String CardAccessLevel { get; set; }
        public String UserFields { get; set; }
        public CardUserFlag? CardAssaAbloyUserFlag { get; set; }

        /// <summary>
        /// Nullable so a search can span all cardholder types, unlike the non-null CardholderType
        /// inherited from the base.
        /// </summary>
        public CardholderType? CardholderTypeSearch { get; set; }
    }
}
