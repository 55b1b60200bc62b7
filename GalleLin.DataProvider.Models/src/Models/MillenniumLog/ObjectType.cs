/*
 * Row class pairing a Common.ObjectType ID with a name.
 */
using GalleLin.DataProvider.Models;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class ObjectType
    {
        public Common.ObjectType ID { get; set; }
        public string Name { get; set; }
    }
}
