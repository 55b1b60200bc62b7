/*
 * Describes how a cardholder field is labelled and placed: its default and display names, screen,
 * order, type, export and import position, and separate visibility flags for cardholders and
 * visitors.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderFieldName
    {
        /// <summary>
        /// There is no identity option here, so the caller supplies the key.
        /// </summary>
        [Key]
        public Int32 ID { get; set; }
        [MaxLength(150)]
        [Required]
        public String DefaultFieldName { get; set; }
        [MaxLength(150)]
        [Required]
        public String DisplayFieldName { get; set; }
        /// <summary>
        /// ScreenNumber and OrderBy are Bytes, which limits each to 0 through 255.
        /// </summary>
        public Byte ScreenNumber { get; set; }
        public Byte OrderBy { get; set; }
        public CardholderFieldType FieldTypeID { get; set; }
        public Int32 ExportImportOrder { get; set; }
        public Boolean Visibility { get; set; }
        public Boolean VisitorVisibility { get; set; }
    }
}
