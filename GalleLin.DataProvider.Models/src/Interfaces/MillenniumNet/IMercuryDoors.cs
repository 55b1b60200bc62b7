using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Interface for door configuration
    /// </summary>
    public interface IMercuryDoors
    {
        #region MercuryDoors_Add
        /// <summary>
        /// Synchronous version of MercuryDoors_AddAsync()
        /// </summary>
        /// <param name="door">MercuryDoor collection to add</param>
        /// <returns>The added MercuryDoor including new ID of the record</returns>
        MercuryDoor MercuryDoors_Add(MercuryDoor door);

        /// <summary>
        /// Asynchronously add item to the doors
        /// </summary>
        /// <param name="door">MercuryDoor collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The added MercuryDoor including new ID of the record</returns>
        Task<MercuryDoor> MercuryDoors_AddAsync(MercuryDoor door, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_Delete
        /// <summary>
        /// Synchronous version of MercuryDoors_DeleteAsync()
        /// </summary>
        /// <param name="ID">ID of the MercuryDoor record to delete</param>
        void MercuryDoors_Delete(int ID);

        /// <summary>
        /// Asynchronously delete item from the doors
        /// </summary>
        /// <param name="ID">ID of the MercuryDoor record to delete</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryDoors_DeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_GetList
        /// <summary>
        /// Synchronous version of MercuryDoors_GetListAsync()
        /// </summary>
        /// <param name="ID">ID of desired record</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above 0</param>
        /// <param name="OperatorID">ID of current operator (0 - for all operators)</param>
        /// <returns>Returns list of MercuryDoor instances</returns>
        IList<MercuryDoor> MercuryDoors_GetList(int? ID = default, int? ControllerID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Load all data about doors in selected regions
        /// </summary>
        /// <param name="ID">ID of desired record</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above 0</param>
        /// <param name="OperatorID">ID of current operator (0 - for all operators)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns list of MercuryDoor instances</returns>
        Task<IList<MercuryDoor>> MercuryDoors_GetListAsync(int? ID = default, int? ControllerID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_GetListForAccessLevel
        /// <summary>
        /// Synchronous version of MercuryDoors_GetListForAccessLevelAsync()
        /// </summary>
        /// <param name="OperatorID">Operator ID for region selection</param>
        /// <param name="AltTenantID">Alternative tenant for MercuryTenants_GetList()</param>
        /// <returns>List of doors in the ObjectForAccessLevel format</returns>
        IList<ObjectForAccessLevel> MercuryDoors_GetListForAccessLevel(int? OperatorID = default, int? AltTenantID = default);

        /// <summary>
        /// Asynchronously Creates list of doors according to selected regions
        /// </summary>
        /// <param name="OperatorID">Operator ID for region selection</param>
        /// <param name="AltTenantID">Alternative tenant for MercuryTenants_GetList()</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of doors in the ObjectForAccessLevel format</returns>
        Task<IList<ObjectForAccessLevel>> MercuryDoors_GetListForAccessLevelAsync(int? OperatorID = default, int? AltTenantID = default, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_Update
        /// <summary>
        /// Synchronous version of MercuryDoors_UpdateAsync()
        /// </summary>
        /// <param name="door">MercuryDoor object to update</param>

        void MercuryDoors_Update(MercuryDoor door);

        /// <summary>
        /// Asynchronously update MercuryDoor in the database to the new values supplied
        /// </summary>
        /// <param name="door">MercuryDoor object to update</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryDoors_UpdateAsync(MercuryDoor door, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_ValidateAddress
        /// <summary>
        /// Synchronous version of MercuryDoors_ValidateAddressAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="MRModelID">Identifier of the controller chipset</param>
        /// <param name="Channel">Channel in the controller</param>
        /// <param name="Sio">SIO in the controller</param>
        /// <param name="Number">Number on the SIO</param>
        /// <param name="ID">Optional - is used for updating existing MercuryDoors as new record to compare with ID=0 old</param>
        /// <returns>True if the address is valid, false if the address already used</returns>
        bool MercuryDoors_ValidateAddress(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = default);

        /// <summary>
        /// Asynchronously check the address taken or not
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="MRModelID">Identifier of the controller chipset</param>
        /// <param name="Channel">Channel in the controller</param>
        /// <param name="Sio">SIO in the controller</param>
        /// <param name="Number">Number on the SIO</param>
        /// <param name="ID">Optional - is used for updating existing MercuryDoors as new record to compare with ID=0 old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the address is valid, false if the address already used</returns>
        Task<bool> MercuryDoors_ValidateAddressAsync(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = default, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_ValidateInput
        /// <summary>
        /// Synchronous version of MercuryDoors_ValidateInputAsync()
        /// </summary>
        /// <param name="InputID">ID of the Input to check</param>
        /// <param name="ID">Door ID of exclusion (use with update door)</param>
        /// <returns>True if the input is valid, false if the input already used</returns>
        bool MercuryDoors_ValidateInput(int InputID, int? ID = default);

        /// <summary>
        /// Asynchronously check the input taken or not
        /// </summary>
        /// <param name="InputID">ID of the Input to check</param>
        /// <param name="ID">Door ID of exclusion (use with update door)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the input is valid, false if the input already used</returns>
        Task<bool> MercuryDoors_ValidateInputAsync(int InputID, int? ID = default, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_ValidateName
        /// <summary>
        /// Synchronous version of MercuryDoors_ValidateNameAsync()
        /// </summary>
        /// <param name="Name">Name of the Door to check</param>
        /// <param name="ID">Optional - is used for updating existing Doors as new record to compare with ID=0 old</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        bool MercuryDoors_ValidateName(string Name, int? ID = default);

        /// <summary>
        /// Asynchronously check the Name taken or not
        /// </summary>
        /// <param name="Name">Name of the Door to check</param>
        /// <param name="ID">Optional - is used for updating existing Doors as new record to compare with ID=0 old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        Task<bool> MercuryDoors_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_ValidateOutput
        /// <summary>
        /// Synchronous version of MercuryDoors_ValidateOutputAsync()
        /// </summary>
        /// <param name="OutputID">ID of the Output to check</param>
        /// <param name="ID">Door ID of exclusion (use with update door)</param>
        /// <returns>True if the output is valid, false if the output already used</returns>
        bool MercuryDoors_ValidateOutput(int OutputID, int? ID = default);

        /// <summary>
        /// Asynchronously check the output taken or not
        /// </summary>
        /// <param name="OutputID">ID of the Output to check</param>
        /// <param name="ID">Door ID of exclusion (use with update door)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the output is valid, false if the output already used</returns>
        Task<bool> MercuryDoors_ValidateOutputAsync(int OutputID, int? ID = default, CancellationToken ct = default);
        #endregion

        #region MercuryDoors_ValidateReader
        /// <summary>
        /// Synchronous version of MercuryDoors_ValidateReaderAsync()
        /// </summary>
        /// <param name="ReaderID">ID of the Reader to check</param>
        /// <param name="ID">Door ID of exclusion (use with update door)</param>
        /// <returns>True if the reader is valid, false if the reader already used</returns>
        bool MercuryDoors_ValidateReader(int ReaderID, int? ID = default);

        /// <summary>
        /// Asynchronously check the reader taken or not
        /// </summary>
        /// <param name="ReaderID">ID of the Reader to check</param>
        /// <param name="ID">Door ID of exclusion (use with update door)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the reader is valid, false if the reader already used</returns>
        Task<bool> MercuryDoors_ValidateReaderAsync(int ReaderID, int? ID = default, CancellationToken ct = default);
        #endregion

    }
}
