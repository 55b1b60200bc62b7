using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Interface for output configuration
    /// </summary>
    public interface IMercuryOutputs
    {
        #region MercuryOutputs_Add
        /// <summary>
        /// Synchronous version of MercuryOutputs_AddAsync()
        /// </summary>
        /// <param name="Output">MercuryOutput collection to add</param>
        /// <returns>The return MercuryOutput object with the ID added to the result</returns>
        MercuryOutput MercuryOutputs_Add(MercuryOutput Output);

        /// <summary>
        /// Asynchronously add item to the Outputs
        /// </summary>
        /// <param name="Output">MercuryOutput collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The return MercuryOutput object with the ID added to the result</returns>
        Task<MercuryOutput> MercuryOutputs_AddAsync(MercuryOutput Output, CancellationToken ct = default);
        #endregion

        #region MercuryOutputs_CheckDelete
        /// <summary>
        /// Synchronous version of MercuryOutputs_CheckDeleteAsync()
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <returns>A list of strings for all problems in deleting relations</returns>
        IList<string> MercuryOutputs_CheckDelete(int ID);

        /// <summary>
        /// Asynchronously check if item can be deleted from the Outputs
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A list of strings for all problems in deleting relations</returns>
        Task<IList<string>> MercuryOutputs_CheckDeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryOutputs_Delete
        /// <summary>
        /// Synchronous version of MercuryOutputs_DeleteAsync()
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        void MercuryOutputs_Delete(int ID);

        /// <summary>
        /// Asynchronously delete item from the Outputs
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryOutputs_DeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryOutputs_GetList
        /// <summary>
        /// Synchronous version of MercuryOutputs_GetListAsync()
        /// </summary>
        /// <param name="ID">MercuryOutput ID (optional, defaults all)</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above near 0</param>
        /// <param name="OperatorID">ID of current operator, Optional defaults to 0 (all available)</param>
        /// <returns>A loist fo MercuryOutput instances</returns>
        IList<MercuryOutput> MercuryOutputs_GetList(int? ID = default, int? ControllerID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Load all outputs in selected regions
        /// </summary>
        /// <param name="ID">MercuryOutput ID (optional, defaults all)</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above near 0</param>
        /// <param name="OperatorID">ID of current operator, Optional defaults to 0 (all available)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A loist fo MercuryOutput instances</returns>
        Task<IList<MercuryOutput>> MercuryOutputs_GetListAsync(int? ID = default, int? ControllerID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryOutputs_Update
        /// <summary>
        /// Synchronous version of MercuryOutputs_UpdateAsync()
        /// </summary>
        /// <param name="Output">MercuryOutput to verify</param>
        /// <returns>Returns MercuryOutput with 'IsInUse' now flagged (calculated)</returns>
        MercuryOutput MercuryOutputs_Update(MercuryOutput Output);

        /// <summary>
        /// Asynchronously update item from the Outputs
        /// </summary>
        /// <param name="Output">MercuryOutput to verify</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns MercuryOutput with 'IsInUse' now flagged (calculated)</returns>
        Task<MercuryOutput> MercuryOutputs_UpdateAsync(MercuryOutput Output, CancellationToken ct = default);
        #endregion

        #region MercuryOutputs_ValidateAddress
        /// <summary>
        /// Synchronous version of MercuryOutputs_ValidateAddressAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="MRModelID">Identifier of the controller chipset</param>
        /// <param name="Channel">Channel in the controller</param>
        /// <param name="Sio">SIO in the controller</param>
        /// <param name="Number">Number on the SIO</param>
        /// <param name="ID">Optional - is used for updating existing Outputs as new record to compare with ID=0 old</param>
        /// <returns>True if the address is valid, false if the address already used</returns>
        bool MercuryOutputs_ValidateAddress(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = default);

        /// <summary>
        /// Asynchronously check the address taken or not
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="MRModelID">Identifier of the controller chipset</param>
        /// <param name="Channel">Channel in the controller</param>
        /// <param name="Sio">SIO in the controller</param>
        /// <param name="Number">Number on the SIO</param>
        /// <param name="ID">Optional - is used for updating existing Outputs as new record to compare with ID=0 old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the address is valid, false if the address already used</returns>
        Task<bool> MercuryOutputs_ValidateAddressAsync(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = default, CancellationToken ct = default);
        #endregion

        #region MercuryOutputs_ValidateName
        /// <summary>
        /// Synchronous version of MercuryOutputs_ValidateNameAsync()
        /// </summary>
        /// <param name="Name">Name of the Output to check</param>
        /// <param name="ID">Optional - is used for updating existing Outputs as new record to compare with ID=null old</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        bool MercuryOutputs_ValidateName(string Name, int? ID = default);

        /// <summary>
        /// Asynchronously check the Name taken or not
        /// </summary>
        /// <param name="Name">Name of the Output to check</param>
        /// <param name="ID">Optional - is used for updating existing Outputs as new record to compare with ID=null old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        Task<bool> MercuryOutputs_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default);
        #endregion
    }
}
