using GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks;

namespace GalleLin.Communicators.MobileLockOneCommunicator.Models
{
    /// <summary>
    /// A lock as the device map caches it, taken from its database row. FeatureValue is the set of
    /// features the row's feature string names.
    /// </summary>
    public class Lock
    {
        public int ID { get; }
        public int TenantID { get; }
        public string Name { get; }
        public bool OnLine { get; }
        public HashSet<FeatureValue> FeatureValue { get; }

        public Lock(GalleLin.DataProvider.Models.MillenniumNet.MobileLockOneLock row)
        {
            ID = row.ID;
            TenantID = row.TenantID;
            Name = row.Name;
            OnLine = row.OnLine ?? false;
            FeatureValue = FeatureValueTranslator.StringToFeatureValue(row.FeatureValue);
        }
    }
}
