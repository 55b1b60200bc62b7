using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Interface for input configuration
    /// </summary>
    public interface IMercuryInputs
    {
        #region MercuryInputs_Add
        /// <summary>
        /// Synchronous version of MercuryInputs_AddAsync()
        /// </summary>
        /// <param name="Input">MercuryInput collection to add</param>
        /// <returns>The return MercuryInput object with the ID added to the result</returns>
        MercuryInput MercuryInputs_Add(MercuryInput Input);

        /// <summary>
        /// Asynchronously add item to the Inputs
        /// </summary>
        /// <param name="Input">MercuryInput collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The return MercuryInput object with the ID added to the result</returns>
        Task<MercuryInput> MercuryInputs_AddAsync(MercuryInput Input, CancellationToken ct = default);
        #endregion

        #region MercuryInputs_CheckDelete
        /// <summary>
        /// Synchronous version of MercuryInputs_CheckDeleteAsync()
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <returns>A list of strings for all problems in deleting relations</returns>
        IList<string> MercuryInputs_CheckDelete(int ID);

        /// <summary>
        /// Asynchronously check if item can be deleted from the Inputs
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A list of strings for all problems in deleting relations</returns>
        Task<IList<string>> MercuryInputs_CheckDeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryInputs_Delete
        /// <summary>
        /// Synchronous version of MercuryInputs_DeleteAsync()
        /// </summary>
        /// <param name="ID">ID of the Input to delete</param>
        void MercuryInputs_Delete(int ID);

        /// <summary>
        /// Asynchronously delete item from the Inputs
        /// </summary>
        /// <param name="ID">ID of the Input to delete</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryInputs_DeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryInputs_GetList
        /// <summary>
        /// Synchronous version of MercuryInputs_GetListAsync()
        /// </summary>
        /// <param name="ID">ID of desired record</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above null, 0 for all ins controller</param>
        /// <param name="OperatorID">ID of current operator, Optional defaults to 0 (all available)</param>
        /// <returns>A loist fo MercuryInput instances</returns>
        IList<MercuryInput> MercuryInputs_GetList(int? ID = default, int? ControllerID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Load all inputs in selected regions
        /// </summary>
        /// <param name="ID">ID of desired record</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above null, 0 for all ins controller</param>
        /// <param name="OperatorID">ID of current operator, Optional defaults to 0 (all available)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A loist fo MercuryInput instances</returns>
        Task<IList<MercuryInput>> MercuryInputs_GetListAsync(int? ID = default, int? ControllerID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryInputs_Update
        /// <summary>
        /// Synchronous version of MercuryInputs_UpdateAsync()
        /// </summary>
        /// <param name="Input">MercuryInput to verify</param>
        /// <returns>Returns MercuryInput with 'IsInUse' now flagged (calculated)</returns>
        MercuryInput MercuryInputs_Update(MercuryInput Input);

        /// <summary>
        /// Asynchronously update item from the Inputs
        /// </summary>
        /// <param name="Input">MercuryInput to verify</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns MercuryInput with 'IsInUse' now flagged (calculated)</returns>
        Task<MercuryInput> MercuryInputs_UpdateAsync(MercuryInput Input, CancellationToken ct = default);
        #endregion

        #region MercuryInputs_ValidateAddress
        /// <summary>
        /// Synchronous version of MercuryInputs_ValidateAddressAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="MRModelID">Identifier of the controller chipset</param>
        /// <param name="Channel">Channel in the controller</param>
        /// <param name="Sio">SIO in the controller</param>
        /// <param name="Number">Number on the SIO</param>
        /// <param name="ID">Optional - is used for updating existing Inputs as new record to compare with ID=0 old</param>
        /// <returns>True if the address is valid, false if the address already used</returns>
        bool MercuryInputs_ValidateAddress(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = default);

        /// <summary>
        /// Asynchronously check the address taken or not
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="MRModelID">Identifier of the controller chipset</param>
        /// <param name="Channel">Channel in the controller</param>
        /// <param name="Sio">SIO in the controller</param>
        /// <param name="Number">Number on the SIO</param>
        /// <param name="ID">Optional - is used for updating existing Inputs as new record to compare with ID=0 old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the address is valid, false if the address already used</returns>
        Task<bool> MercuryInputs_ValidateAddressAsync(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = default, CancellationToken ct = default);
        #endregion

        #region MercuryInputs_ValidateName
        /// <summary>
        /// Synchronous version of MercuryInputs_ValidateNameAsync()
        /// </summary>
        /// <param name="Name">Name of the Input to check</param>
        /// <param name="ID">Optional - is used for updating existing Inputs as new record to compare with ID=null old</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        bool MercuryInputs_ValidateName(string Name, int? ID = default);

        /// <summary>
        /// Asynchronously check the Name taken or not
        /// </summary>
        /// <param name="Name">Name of the Input to check</param>
        /// <param name="ID">Optional - is used for updating existing Inputs as new record to compare with ID=0 old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        Task<bool> MercuryInputs_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default);
        #endregion
    }
}
