namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// Command parameter that opens a window on one record: the record ID and the screen to activate.
    /// </summary>
    public class ObjectToOpen
    {
        public ObjectToOpen(int id, Type userControlToActivate = null)
        {
            ID = id;
            UserControlToActivate = userControlToActivate;
        }

        public int ID { get; }

        public Type UserControlToActivate { get; }
    }
}
