/*
 * Maps a HardwareType ID to a module name and a class name, with an enabled flag; data only.
 */
using GalleLin.Common;
using GalleLin.DataProvider.Models;

namespace GalleLin.DataProvider.Models.MillenniumMaster
{
    public class Communicator
    {
        public HardwareType ID { get; set; }
        public string Module { get; set; }
        public string Class { get; set; }
        public bool Enabled { get; set; }
    }
}
