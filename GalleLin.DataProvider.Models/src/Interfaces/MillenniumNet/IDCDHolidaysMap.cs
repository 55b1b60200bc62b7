/*
 * Declares reading and updating of DCDHolidaysMap entries for a given controller, each in sync and
 * async form.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDHolidaysMap
    {
        IList<DCDHolidaysMap> DCDHolidaysMap_GetList(int ControllerID);

        Task<IList<DCDHolidaysMap>> DCDHolidaysMap_GetListAsync(int ControllerID, CancellationToken ct = default);

        /// <summary>
        /// Takes its values as separate arguments: three ints, then the two DateTime values
        /// DateDownload and DateHoliday.
        /// </summary>
        void DCDHolidaysMap_Update(int ControllerID, int HolidayID, int HardwareID, DateTime DateDownload, DateTime DateHoliday);

        Task DCDHolidaysMap_UpdateAsync(int ControllerID, int HolidayID, int HardwareID, DateTime DateDownload, DateTime DateHoliday, CancellationToken ct = default);
    }
}
