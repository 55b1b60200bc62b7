/*
 * Maps a cardholder and an image type to a required stored file name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderImage
    {
        /// <summary>
        /// CardholderID and ImageTypeID together form the key, giving one file name per image type
        /// per cardholder.
        /// </summary>
        [Key]
        public Int32 CardholderID { get; set; }
        [Key]
        public ImageType ImageTypeID { get; set; }
        [MaxLength(150)]
        [Required]
        public String FileName { get; set; }
    }
}
