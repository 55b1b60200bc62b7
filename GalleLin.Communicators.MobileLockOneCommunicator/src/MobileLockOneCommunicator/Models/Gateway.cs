namespace GalleLin.Communicators.MobileLockOneCommunicator.Models
{
    /// <summary>
    /// A gateway as the device map caches it, taken from its database row.
    /// </summary>
    public class Gateway
    {
        public int ID { get; }

        public Gateway(GalleLin.DataProvider.Models.MillenniumNet.MobileLockOneGateway row)
        {
            ID = row.ID;
        }
    }
}
