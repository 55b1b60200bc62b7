/*
 * Writes and reads an alarm timestamp per ControllerID. Despite its GetList name, the read returns
 * a single nullable DateTime, so callers must handle null.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IVingCardLastAlarmTime
{
	void VingCardLastAlarmTime_AddOrUpdate(Int32 ControllerID, DateTime DateTime);
	Task VingCardLastAlarmTime_AddOrUpdateAsync(Int32 ControllerID, DateTime DateTime, CancellationToken ct = default);

	DateTime? VingCardLastAlarmTime_GetList(Int32 ControllerID);
	Task<DateTime?> VingCardLastAlarmTime_GetListAsync(Int32 ControllerID, CancellationToken ct = default);
}
