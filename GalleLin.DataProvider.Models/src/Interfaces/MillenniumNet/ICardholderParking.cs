using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder parking interface.
    /// </summary>
    public interface ICardholderParking
    {
        /// <summary>
        /// Determines whether the specified car is valid for the specified door.
        /// </summary>
        /// <param name="carID">The car identifier.</param>
        /// <param name="doorID">The door identifier.</param>
        /// <param name="doorTypeID">The door type identifier.</param>
        /// <returns>
        ///   <c>true</c> if <paramref name="carID"/> is valid for <paramref name="doorID"/>; otherwise, <c>false</c>.
        /// </returns>
        bool CardholderParking_ValidCard(int carID, int doorID, GalleLin.Common.ObjectType doorTypeID);

        /// <summary>
        /// Determines whether the specified car is valid for the specified door.
        /// </summary>
        /// <param name="carID">The car identifier.</param>
        /// <param name="doorID">The door identifier.</param>
        /// <param name="doorTypeID">The door type identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>
        ///   <c>true</c> if <paramref name="carID"/> is valid for <paramref name="doorID"/>; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> CardholderParking_ValidCardAsync(
            int carID,
            int doorID,
            GalleLin.Common.ObjectType doorTypeID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the free places container.
        /// </summary>
        /// <param name="carID">The car identifier.</param>
        /// <param name="doorID">The door identifier.</param>
        /// <param name="doorTypeID">The door type identifier.</param>
        /// <returns>The free places container.</returns>
        Models.MillenniumNet.CardholderParkingPlaces CardholderParking_GetFreePlaces(
            int carID,
            int doorID,
            GalleLin.Common.ObjectType doorTypeID);

        /// <summary>
        /// Gets the free places container.
        /// </summary>
        /// <param name="carID">The car identifier.</param>
        /// <param name="doorID">The door identifier.</param>
        /// <param name="doorTypeID">The door type identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for The free places container.</returns>
        Task<Models.MillenniumNet.CardholderParkingPlaces> CardholderParking_GetFreePlacesAsync(
            int carID,
            int doorID,
            GalleLin.Common.ObjectType doorTypeID,
            CancellationToken ct = default);
    }
}
