/*
 * Describes a card format by its facility and user ID sizes, a required format string of up to 250
 * characters, and a card type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDCardFormat
    {
        [Key]
        public Int32 ID { get; set; }
        /// <summary>
        /// Sizes are Bytes here. DCDCardFormatByDevice holds them as Int16.
        /// </summary>
        public Byte FacilityIDSize { get; set; }
        public Byte UserIDSize { get; set; }
        [Required]
        [MaxLength(250)]
        public String CardFormatString { get; set; }
        public CardFormatType CardTypeID { get; set; }
    }
}
