/*
 * Declares the contract for Intercom2N devices and their cardholder data. Besides the usual add,
 * delete, list, update and name and address validation, it covers cardholder download lists, PBX
 * extensions, a log ID, a download date and a separate set of Intercom2NCardholders methods. Every
 * operation comes as a blocking call paired with a Task-returning method that takes an optional
 * CancellationToken. Add returns an Intercom2N; the setters return nothing.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IIntercom2N
{
	Intercom2N Intercom2N_Add(Intercom2N intercom);
	Task<Intercom2N> Intercom2N_AddAsync(Intercom2N intercom, CancellationToken ct = default);

	void Intercom2N_Delete(int ID);
	Task Intercom2N_DeleteAsync(int ID, CancellationToken ct = default);

	/// <summary>
	/// Returns IntercomCardholderDownload rows for the int ID given, not Intercom2N records.
	/// </summary>
	IList<IntercomCardholderDownload> Intercom2N_GetCardholdersDownload(int ID);
	Task<IList<IntercomCardholderDownload>> Intercom2N_GetCardholdersDownloadAsync(int ID, CancellationToken ct = default);

	/// <summary>
	/// Takes Select, Where and PbxField strings and a CardholderCustomDataID, and returns nothing.
	/// </summary>
	void Intercom2N_GetCardholdersDownload_Alter(string Select, string Where, string PbxField,
		int CardholderCustomDataID);

	Task Intercom2N_GetCardholdersDownload_AlterAsync(string Select, string Where, string PbxField,
		int CardholderCustomDataID, CancellationToken ct = default);

	IList<Intercom2N> Intercom2N_GetList(int? ID = null, int? OperatorID = null);
	Task<IList<Intercom2N>> Intercom2N_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);

	/// <summary>
	/// Takes no arguments and returns the extensions as a list of strings.
	/// </summary>
	IList<string> Intercom2N_GetPbxExtentions();
	Task<IList<string>> Intercom2N_GetPbxExtentionsAsync(CancellationToken ct = default);

	/// <summary>
	/// Takes a single CardholderID and returns a list of ints rather than a bool.
	/// </summary>
	IList<int> Intercom2N_IsNeedDownload(int CardholderID);
	Task<IList<int>> Intercom2N_IsNeedDownloadAsync(int CardholderID, CancellationToken ct = default);

	/// <summary>
	/// LogID is a long while ID stays an int.
	/// </summary>
	void Intercom2N_SetLogID(int ID, long LogID);
	Task Intercom2N_SetLogIDAsync(int ID, long LogID, CancellationToken ct = default);

	void Intercom2N_Update(Intercom2N intercom);
	Task Intercom2N_UpdateAsync(Intercom2N intercom, CancellationToken ct = default);

	bool Intercom2N_ValidateName(string Name, int? ID = null);
	Task<bool> Intercom2N_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

	/// <summary>
	/// Address is checked as a string here, unlike the int Address used by
	/// MercuryControllers_ValidateAddress.
	/// </summary>
	bool Intercom2N_ValidateAddress(string Address, int? ID = null);
	Task<bool> Intercom2N_ValidateAddressAsync(string Address, int? ID = null, CancellationToken ct = default);

	void Intercom2NCardholders_Add(int CardholderID, int GroupID);
	Task Intercom2NCardholders_AddAsync(int CardholderID, int GroupID, CancellationToken ct = default);

	/// <summary>
	/// Clear is keyed by OperatorID only.
	/// </summary>
	void Intercom2NCardholders_Clear(int OperatorID);
	Task Intercom2NCardholders_ClearAsync(int OperatorID, CancellationToken ct = default);

	/// <summary>
	/// Both filters default to null and OperatorID comes first, the reverse of the order used by
	/// Intercom2N_GetList.
	/// </summary>
	IList<Intercom2NCardholder> Intercom2NCardholders_GetList(int? OperatorID = null, int? ID = null);
	Task<IList<Intercom2NCardholder>> Intercom2NCardholders_GetListAsync(int? OperatorID = null, int? ID = null,
		CancellationToken ct = default);

	/// <summary>
	/// DownloadDate is passed as a DateTime for the int ID given.
	/// </summary>
	void Intercom2N_UpdateDownloadDate(int ID, DateTime DownloadDate);
	Task Intercom2N_UpdateDownloadDateAsync(int ID, DateTime DownloadDate, CancellationToken ct = default);
}
