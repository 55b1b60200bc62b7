/*
 * Carries one VingCard door row: its names, the ID of the controller it belongs to, its VingCardID
 * and a nullable AltTenantID.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// VingCard door (lock) of a controller.
    /// </summary>
    public class VingCardDoor
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ControllerID { get; set; }
        public int? AltTenantID { get; set; }
        public string VingCardID { get; set; }
    }
}
