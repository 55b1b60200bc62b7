/*
 * Holds the criteria for a cardholder search: the inherited cardholder fields, nullable card
 * filters, thirty-two free-text fields, paging and result options, and two DataTable parameters.
 * It has no behaviour of its own, so any meaning given to a value, such as zero or null, comes
 * from whoever fills it in or reads it.
 */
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
        /// <summary>
        /// The attribute limits the printed number to 150 characters, but only when DataAnnotations
        /// validation is run on the object; assigning the property does not check it.
        /// </summary>
        [MaxLength(150)]
        public String CardPrintedNumber { get; set; }
        public Int16? CardFacilityCode { get; set; }
        /// <summary>
        /// The nullable flag gives three states: null means no filter, true matches active cards
        /// and false matches inactive ones.
        /// </summary>
        public Boolean? CardActive { get; set; }
        public DateTime? CardActivationDate { get; set; }
        public DateTime? CardExpirationDate { get; set; }
        public Int32? CardCardFormat { get; set; }
        public Int32? CardBadgeType { get; set; }
        public Int32? CardCardClass { get; set; }
        /// <summary>
        /// Because the PIN is held as an integer, leading zeros cannot be kept; a PIN of 0042
        /// arrives as 42.
        /// </summary>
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
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public int? Id { get; set; }
        /// <summary>
        /// Field1 to Field32 are plain strings with no length limit, unlike CardPrintedNumber, and
        /// each defaults to null.
        /// </summary>
        public String Field1 { get; set; }
        public String Field2 { get; set; }
        public String Field3 { get; set; }
        public String Field4 { get; set; }
        public String Field5 { get; set; }
        public String Field6 { get; set; }
        public String Field7 { get; set; }
        public String Field8 { get; set; }
        public String Field9 { get; set; }
        public String Field10 { get; set; }
        public String Field11 { get; set; }
        public String Field12 { get; set; }
        public String Field13 { get; set; }
        public String Field14 { get; set; }
        public String Field15 { get; set; }
        public String Field16 { get; set; }
        public String Field17 { get; set; }
        public String Field18 { get; set; }
        public String Field19 { get; set; }
        public String Field20 { get; set; }
        public String Field21 { get; set; }
        public String Field22 { get; set; }
        public String Field23 { get; set; }
        public String Field24 { get; set; }
        public String Field25 { get; set; }
        public String Field26 { get; set; }
        public String Field27 { get; set; }
        public String Field28 { get; set; }
        public String Field29 { get; set; }
        public String Field30 { get; set; }
        public String Field31 { get; set; }
        public String Field32 { get; set; }
        /// <summary>
        /// These flags are non-nullable, so an unset flag is false and cannot mean "no filter" the
        /// way the nullable card fields can.
        /// </summary>
        public bool OnlyDisabled { get; set; }
        /// <summary>
        /// Page and PageSize are shorts, so each tops out at 32767, and both are 0 until set.
        /// </summary>
        public short Page { get; set; }
        public short PageSize { get; set; }
        public bool GetUDF { get; set; }
        public bool GetPhoto { get; set; }
        public bool FilterByCustomFieldTables { get; set; }
        /// <summary>
        /// Both DataTable properties are null until assigned.
        /// </summary>
        public System.Data.DataTable CustomFieldsTablesDataTable { get; set; }
        public System.Data.DataTable SortCols { get; set; }
        public string CustomFilter { get; set; }
        public int? AccessGroupID { get; set; }
        public bool IncludeVisitors { get; set; }
        public bool CardholdersOnly { get; set; }
    }
}
