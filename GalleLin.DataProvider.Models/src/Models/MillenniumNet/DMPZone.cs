/*
 * Describes a zone within one area of a DMPPanel and carries both the area's ID and its name. A
 * new instance starts with ID Int32.MaxValue.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DMPZone
    {
        public DMPZone()
        {
            this.ID = Int32.MaxValue;
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        [MaxLength(150)]
        [Required]
        public string Name { get; set; }

        public int DMPPanelID { get; set; }

        public int DMPAreaID { get; set; }

        /// <summary>
        /// This is required, so validation fails when AreaName is null or empty, even if DMPAreaID
        /// is set.
        /// </summary>
        [MaxLength(150)]
        [Required]
        public string AreaName { get; set; }

        public Int16 Address { get; set; }

        public int TenantID { get; set; }
    }
}
