/*
 * Entity for a Tableau report: a required name, file name and workbook name, plus an optional
 * description, each at most 150 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.DataProvider.Models.MillenniumMaster
{
    public class TableauReport
    {
        /// <summary>
        /// ID is not marked identity-generated, so the int.MaxValue default stays unless the caller
        /// sets it.
        /// </summary>
        public TableauReport()
        {
            ID = int.MaxValue;
        }

        [Key]
        public int ID { get; set; }

        [Required]
        [MaxLength(150)]
        public string Name { get; set; }

        [MaxLength(150)]
        public string Description { get; set; }

        [Required]
        [MaxLength(150)]
        public string FileName { get; set; }

        [Required]
        [MaxLength(150)]
        public string WorkbookName { get; set; }
    }
}
