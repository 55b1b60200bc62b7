/*
 * Carries the ID and name of a door and nothing more.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DoorUpdated
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
