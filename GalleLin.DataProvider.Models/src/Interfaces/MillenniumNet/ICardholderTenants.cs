using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder tenants interface.
    /// </summary>
    public interface ICardholderTenants
    {
        /// <summary>
        /// Adds the specified cardholder tenant.
        /// </summary>
        /// <param name="cardholderTenant">An instance of <see cref="Models.MillenniumNet.CardholderTenant"/> to be added.</param>
        void CardholderTenants_Add(Models.MillenniumNet.CardholderTenant cardholderTenant);

        /// <summary>
        /// Adds the specified cardholder tenant.
        /// </summary>
        /// <param name="cardholderTenant">An instance of <see cref="Models.MillenniumNet.CardholderTenant"/> to be added.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderTenants_AddAsync(
            Models.MillenniumNet.CardholderTenant cardholderTenant,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified cardholder tenant.
        /// </summary>
        /// <param name="cardholderTenant">An instance of <see cref="Models.MillenniumNet.CardholderTenant"/> to be deleted.</param>
        void CardholderTenants_Delete(Models.MillenniumNet.CardholderTenant cardholderTenant);

        /// <summary>
        /// Deletes the specified cardholder tenant.
        /// </summary>
        /// <param name="cardholderTenant">An instance of <see cref="Models.MillenniumNet.CardholderTenant"/> to be deleted.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderTenants_DeleteAsync(
            Models.MillenniumNet.CardholderTenant cardholderTenant,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the cardholder tenant list.
        /// </summary>
        /// <param name="ID"><see cref="Models.MillenniumNet.CardholderTenant"/> identifier.</param>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <returns><see cref="IList{CardholderTenant}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderTenant> CardholderTenants_GetList(
            int ID, int? OperatorID = null);

        /// <summary>
        /// Gets the cardholder tenant list.
        /// </summary>
        /// <param name="ID"><see cref="Models.MillenniumNet.CardholderTenant"/> identifier.</param>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderTenant}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderTenant>> CardholderTenants_GetListAsync(
            int ID,
            int? OperatorID = null,
            CancellationToken ct = default);
    }
}
