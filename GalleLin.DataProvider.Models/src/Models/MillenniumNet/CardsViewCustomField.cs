/*
 * Links a card view to one custom field, with both IDs forming the key.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardsViewCustomField
    {
        [Key]
        public Int32 CardsViewID { get; set; }
        [Key]
        public Int32 CustomFieldID { get; set; }
    }
}
