using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Define methods needed to handle operator tenants
    /// </summary>
    public interface IOperatorTenants
    {
        /// <summary>
        /// Add available tenants to given operator
        /// </summary>
        /// <param name="operatorTenant">Operator tenant to save</param>
        void OperatorTenants_Add(OperatorTenant operatorTenant);
        /// <inheritdoc cref="OperatorTenants_Add"/>
        /// <returns>TASK</returns>
        Task OperatorTenants_AddAsync(OperatorTenant operatorTenant, CancellationToken ct = default);


        /// <summary>
        /// Delete specific tenant for given operator
        /// </summary>
        /// <param name="operatorTenant">Operator tenant to remove</param>
        void OperatorTenants_Delete(OperatorTenant operatorTenant);
        /// <inheritdoc cref="OperatorTenants_Delete"/>
        /// <returns>TASK</returns>
        Task OperatorTenants_DeleteAsync(OperatorTenant operatorTenant, CancellationToken ct = default);


        /// <summary>
        /// Get tenants for selected operator
        /// </summary>
        /// <param name="OperatorID">Operator identification</param>
        /// <returns>collection of tenants for selected operator</returns>
        IList<OperatorTenant> OperatorTenants_GetList(int? OperatorID = null);
        /// <inheritdoc cref="OperatorTenants_GetList"/>
        /// <returns>TASK</returns>
        Task<IList<OperatorTenant>> OperatorTenants_GetListAsync(int? OperatorID = null, CancellationToken ct = default);
    }
}
