using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Interface for region configuration
    /// </summary>
    public interface IMercuryRegions
    {
        #region MercuryRegions_Add
        /// <summary>
        /// Synchronous version of MercuryRegions_AddAsync()
        /// </summary>
        /// <param name="Region">MercuryRegion collection to add</param>
        /// <returns>The return MercuryRegion object with the ID added to the result</returns>
        MercuryRegion MercuryRegions_Add(MercuryRegion Region);

        /// <summary>
        /// Asynchronously add item to the Regions
        /// </summary>
        /// <param name="Region">MercuryRegion collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The return MercuryRegion object with the ID added to the result</returns>
        Task<MercuryRegion> MercuryRegions_AddAsync(MercuryRegion Region, CancellationToken ct = default);
        #endregion

        #region MercuryRegions_Delete
        /// <summary>
        /// Synchronous version of MercuryRegions_DeleteAsync()
        /// </summary>
        /// <param name="ID">ID of the region</param>
        void MercuryRegions_Delete(int ID);

        /// <summary>
        /// Asynchronously delete item from the Regions
        /// </summary>
        /// <param name="ID">ID of the region</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryRegions_DeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryRegions_GetList
        /// <summary>
        /// Synchronous version of MercuryRegions_GetListAsync()
        /// </summary>
        /// <param name="ID">ID of desired record</param>
        /// <param name="OperatorID">ID of current operator (0 for all operators)</param>
        /// <returns>Returns list of MercuryRegion instances</returns>
        IList<MercuryRegion> MercuryRegions_GetList(int? ID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Load all data about regions allowed to the operator
        /// </summary>
        /// <param name="ID">ID of desired record</param>
        /// <param name="OperatorID">ID of current operator (0 for all operators)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns list of MercuryRegion instances</returns>
        Task<IList<MercuryRegion>> MercuryRegions_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryRegions_Update
        /// <summary>
        /// Synchronous version of MercuryRegions_UpdateAsync()
        /// </summary>
        /// <param name="Region">MercuryRegion collection to verify</param>
        void MercuryRegions_Update(MercuryRegion Region);

        /// <summary>
        /// Asynchronously update item from the Regions
        /// </summary>
        /// <param name="Region">MercuryRegion collection to verify</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryRegions_UpdateAsync(MercuryRegion Region, CancellationToken ct = default);
        #endregion

        #region MercuryRegions_ValidateName
        /// <summary>
        /// Synchronous version of MercuryRegions_ValidateNameAsync()
        /// </summary>
        /// <param name="Name">Name of the Region to check</param>
        /// <param name="ID">Optional - is used for updating existing Regions as new record to compare with ID=0 old</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        bool MercuryRegions_ValidateName(string Name, int? ID = default);

        /// <summary>
        /// Asynchronously check the Name taken or not
        /// </summary>
        /// <param name="Name">Name of the Region to check</param>
        /// <param name="ID">Optional - is used for updating existing Regions as new record to compare with ID=0 old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        Task<bool> MercuryRegions_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default);
        #endregion
    }
}
