/*
 * Declares a parameterless read of all MercuryControllerType records, offered synchronously or as
 * a cancellable Task.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IMercuryControllerTypes
{
	IList<MercuryControllerType> MercuryControllerTypes_GetList();
	Task<IList<MercuryControllerType>> MercuryControllerTypes_GetListAsync(CancellationToken ct = default);
}
