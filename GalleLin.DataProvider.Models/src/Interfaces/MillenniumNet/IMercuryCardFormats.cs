/*
 * Declares only listing and updating for MercuryCardFormat records, with no add or delete, each in
 * a synchronous and a cancellable async form.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IMercuryCardFormats
{
	IList<MercuryCardFormat> MercuryCardFormats_GetList(int? ID = null);
	Task<IList<MercuryCardFormat>> MercuryCardFormats_GetListAsync(int? ID = null, CancellationToken ct = default);

	void MercuryCardFormats_Update(MercuryCardFormat CardFormat);
	Task MercuryCardFormats_UpdateAsync(MercuryCardFormat CardFormat, CancellationToken ct = default);
}
