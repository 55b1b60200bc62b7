/*
 * Stores one custom field value for one cardholder.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderCustomFieldData
    {
        /// <summary>
        /// Two properties carry Key, so CardholderID and Field together identify the row. FieldID
        /// is not part of that key.
        /// </summary>
        [Key]
        public Int32 CardholderID { get; set; }
        [Key]
        public String Field { get; set; }
        public Int32 FieldID { get; set; }
        public String Value { get; set; }
    }
}
