/*
 * Compares holiday groups by ID, address and holiday set regardless of order; hashing uses only ID
 * and address, leaving holiday differences to Equals.
 */
namespace GalleLin.Communicators.AssaAbloyCommunicator
{ 
    class ModifyHolidayGroupComparer : IEqualityComparer<HolidayGroup.Item>
    {
        public bool Equals(HolidayGroup.Item x, HolidayGroup.Item y)
        {
            return x.ID == y.ID && x.Address == y.Address && x.Holidays.SetEquals(y.Holidays);
        }

        public int GetHashCode(HolidayGroup.Item obj)
        {
            return obj.ID.GetHashCode() ^ obj.Address.GetHashCode();
        }
    }
}
