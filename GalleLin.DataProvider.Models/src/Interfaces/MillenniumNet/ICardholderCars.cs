using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder cars interface.
    /// </summary>
    public interface ICardholderCars
    {
        /// <summary>
        /// Gets the cardholder cars container.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="CarID">The car identifier.</param>
        /// <param name="cardholderType">Type of the cardholder.</param>
        /// <returns><see cref="IList{CardholderCar}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderCar> CardholderCars_GetList(
            int? CardholderID = null,
            int? CarID = null,
            GalleLin.Common.CardholderType? cardholderType = null);

        /// <summary>
        /// Gets the cardholder cars container.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="CarID">The car identifier.</param>
        /// <param name="cardholderType">Type of the cardholder.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderCar}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderCar>> CardholderCars_GetListAsync(
            int? CardholderID = null,
            int? CarID = null,
            GalleLin.Common.CardholderType? cardholderType = null,
            CancellationToken ct = default);

        /// <summary>
        /// Adds the specified cardholder car.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="CarID">The car identifier.</param>
        void CardholderCars_Add(int CardholderID, int CarID);

        /// <summary>
        /// Adds the specified cardholder car.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="CarID">The car identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderCars_AddAsync(
            int CardholderID,
            int CarID,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified cardholder car.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="CarID">The car identifier.</param>
        void CardholderCars_Delete(
            int? CardholderID,
            int? CarID);

        /// <summary>
        /// Deletes the specified cardholder car.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="CarID">The car identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderCars_DeleteAsync(
            int? CardholderID,
            int? CarID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets cardholder cars.
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <returns><see cref="IList{Car}"/> container.</returns>
        IList<Models.MillenniumNet.Car> CardholderCars_GetCars(int? OperatorID = null);

        /// <summary>
        /// Gets cardholder cars.
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{Car}"/> container.</returns>
        Task<IList<Models.MillenniumNet.Car>> CardholderCars_GetCarsAsync(
            int? OperatorID = null,
            CancellationToken ct = default);
    }
}
