/*
 * Maps a panel device to a controller. DMPDeviceMap adds the key fields ControllerID, PanelID and
 * ObjectType to the account, ID, address and AlreadyDownloaded flag it inherits.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DMPDeviceMap : DMPDeviceMapAction
    {
        [Key]
        public int ControllerID { get; set; }

        [Key]
        public int PanelID { get; set; }

        [Key]
        public Common.ObjectType ObjectType { get; set; }
    }


    public class DMPDeviceMapAction
    {
        public int Account { get; set; }

        public int ID { get; set; }

        public int Address { get; set; }

        public bool AlreadyDownloaded { get; set; }
    }
}
