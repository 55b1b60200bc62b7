/*
 * Declares operations on cards held on Mercury controllers: listing controllers and cards to
 * download or delete, and deleting or updating a single card by controller ID and encoded card
 * number. Each call has a synchronous form and a Task form taking an optional CancellationToken.
 * Card numbers are longs, while controller IDs are ints.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IMercuryCardsOnControllers
{

	/// <summary>
	/// EncodedCardNumber is nullable here but required in UpdateCard below.
	/// </summary>
	void MercuryCardsOnControllers_DeleteCard(int ControllerID, long? EncodedCardNumber);
	Task MercuryCardsOnControllers_DeleteCardAsync(int ControllerID, long? EncodedCardNumber,
		CancellationToken ct = default);

	/// <summary>
	/// Takes no arguments and returns controller IDs as ints.
	/// </summary>
	IList<int> MercuryCardsOnControllers_GetControllersToDownload();
	Task<IList<int>> MercuryCardsOnControllers_GetControllersToDownloadAsync(CancellationToken ct = default);

	IList<long> MercuryCardsOnControllers_GetToDelete(int ControllerID);
	Task<IList<long>> MercuryCardsOnControllers_GetToDeleteAsync(int ControllerID, CancellationToken ct = default);

	/// <summary>
	/// ControllerID and CardholderID are required; FullControllerDownload is a nullable short that
	/// defaults to null.
	/// </summary>
	IList<MercuryCardsOnController> MercuryCardsOnControllers_GetToDownload(int ControllerID, int CardholderID,
		short? FullControllerDownload = null);

	Task<IList<MercuryCardsOnController>>
		MercuryCardsOnControllers_GetToDownloadAsync(int ControllerID, int CardholderID,
			short? FullControllerDownload = null, CancellationToken ct = default);

	void MercuryCardsOnControllers_UpdateCard(int ControllerID, long EncodedCardNumber);
	Task MercuryCardsOnControllers_UpdateCardAsync(int ControllerID, long EncodedCardNumber,
		CancellationToken ct = default);
}
