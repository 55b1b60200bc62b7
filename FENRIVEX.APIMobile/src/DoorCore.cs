/*
 * Door identity made of an ID and a type ID, shared by Door and visitor requests.
 */
namespace FENRIVEX.APIMobile
{
    public class DoorCore
    {
        public int ID { get; set; }
        public int TypeID { get; set; }
    }
}
