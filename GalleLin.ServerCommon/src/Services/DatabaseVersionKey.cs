/*
 * Sort key for database versions: by version, then by database rank and name, then by Order.
 */
using System;

namespace GalleLin.ServerCommon.Services
{
    public struct DatabaseVersionKey : IComparable<DatabaseVersionKey>
    {
        public Version version;
        public string DatabaseName;
        public int Order;
        /// <summary>
        /// For example, (1.2, "MillenniumLog", 5) sorts before (1.2, "Sales", 0), because rank 1
        /// beats rank 2 before Order is consulted.
        /// </summary>
        public int CompareTo(DatabaseVersionKey other)
        {
            if (version != other.version)
            {
                return version.CompareTo(other.version);
            }
            else if (DatabaseName != other.DatabaseName)
            {
                // MillenniumMaster sorts first, then MillenniumLog, then everything else. Two
                // other databases with different names are then ordered by name.
                int dbCompare = DbOrder(DatabaseName).CompareTo(DbOrder(other.DatabaseName));
                return dbCompare != 0 ? dbCompare : string.CompareOrdinal(DatabaseName, other.DatabaseName);
            }
            else if (other.Order != Order)
            {
                return Order.CompareTo(other.Order);
            }
            return 0;
        }
        /// <summary>
        /// Rank matching ignores case, while the name test above is ordinal and case-sensitive. So
        /// "millenniummaster" and "MillenniumMaster" share rank 0 and are then ordered by
        /// CompareOrdinal.
        /// </summary>
        private int DbOrder(string DbName)
        {
            if (DbName.Equals("MillenniumMaster", StringComparison.InvariantCultureIgnoreCase)) return 0;
            if (DbName.Equals("MillenniumLog", StringComparison.InvariantCultureIgnoreCase)) return 1;
            return 2;
        }
    }
}
