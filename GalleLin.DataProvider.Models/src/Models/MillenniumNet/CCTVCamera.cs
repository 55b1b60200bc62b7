/*
 * Describes a camera record that the mapper stores with a database-generated key, a required name
 * of up to 150 characters and a tenant. Its optional door link is held as a nullable pair: a door
 * ID together with that door's object type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CCTVCamera
    {
        /// <summary>
        /// A new instance reports ID Int32.MaxValue (2147483647) instead of 0 until a key is
        /// assigned.
        /// </summary>
        public CCTVCamera()
        {
            ID = Int32.MaxValue;
        }
        /// <summary>
        /// The identity option means the database supplies the stored key on insert.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int32 ID { get; set; }
        [MaxLength(150)]
        [Required]
        public String Name { get; set; }
        [MaxLength(150)]
        public String Description { get; set; }
        public CCTVType CCTVType { get; set; }
        public Int32 TenantID { get; set; }
        public String Extra { get; set; }
        public Int32? DoorID { get; set; }
        public ObjectType? DoorObjectTypeID { get; set; }
    }
}
