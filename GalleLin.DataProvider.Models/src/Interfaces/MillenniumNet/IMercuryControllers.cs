/*
 * Declares the contract for Mercury controllers: add, a delete check, delete, list, update and
 * validation of address and name, each with a blocking call and a cancellable async twin. Add
 * returns a MercuryController and listing filters by optional ID and OperatorID. Both validators
 * return a bool.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IMercuryControllers
{
	MercuryController MercuryControllers_Add(MercuryController controller);
	Task<MercuryController> MercuryControllers_AddAsync(MercuryController controller, CancellationToken ct = default);

	/// <summary>
	/// CheckDelete returns a list of strings and is a separate call from Delete.
	/// </summary>
	IList<string> MercuryControllers_CheckDelete(int ID);
	Task<IList<string>> MercuryControllers_CheckDeleteAsync(int ID, CancellationToken ct = default);

	void MercuryControllers_Delete(int ID);
	Task MercuryControllers_DeleteAsync(int ID, CancellationToken ct = default);

	IList<MercuryController> MercuryControllers_GetList(int? ID = null, int? OperatorID = null);
	Task<IList<MercuryController>> MercuryControllers_GetListAsync(int? ID = null, int? OperatorID = null,
		CancellationToken ct = default);

	void MercuryControllers_Update(MercuryController controller);
	Task MercuryControllers_UpdateAsync(MercuryController controller, CancellationToken ct = default);

	/// <summary>
	/// Only the int Address is required; ID, IPAddress, IPPort and ControllerToHost all default to
	/// null. IPPort is a short, whose range is -32768 to 32767.
	/// </summary>
	bool MercuryControllers_ValidateAddress(int Address, int? ID = null, string IPAddress = null,
		short? IPPort = null, bool? ControllerToHost = null);

	Task<bool> MercuryControllers_ValidateAddressAsync(int Address, int? ID = null, string IPAddress = null,
		short? IPPort = null, bool? ControllerToHost = null, CancellationToken ct = default);

	/// <summary>
	/// Takes the name and an optional ID that defaults to null.
	/// </summary>
	bool MercuryControllers_ValidateName(string Name, int? ID = null);
	Task<bool> MercuryControllers_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);
}
