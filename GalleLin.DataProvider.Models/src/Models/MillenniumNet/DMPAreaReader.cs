/*
 * Links a reader to an area. ReaderID, ObjectTypeID, AreaID and IsEntryReader together form the
 * key, so TimeOut is the only non-key field.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DMPAreaReader
    {   
        [Key]
        public int ReaderID { get; set; }

        [Key]
        public Common.ObjectType ObjectTypeID { get; set; }

        [Key]
        public int AreaID { get; set; }

        public Int16 TimeOut { get; set; }

        [Key]
        public bool IsEntryReader { get; set; }
    }
}
