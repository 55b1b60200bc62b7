using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Interface for reader configuration
    /// </summary>
    public interface IMercuryReaders
    {
        #region MercuryReaders_Add
        /// <summary>
        /// Synchronous version of MercuryReaders_AddAsync()
        /// </summary>
        /// <param name="Reader">MercuryReader collection to add</param>
        /// <returns>The return MercuryReader object with the ID added to the result</returns>
        MercuryReader MercuryReaders_Add(MercuryReader Reader);

        /// <summary>
        /// Asynchronously add item to the Readers
        /// </summary>
        /// <param name="Reader">MercuryReader collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The return MercuryReader object with the ID added to the result</returns>
        Task<MercuryReader> MercuryReaders_AddAsync(MercuryReader Reader, CancellationToken ct = default);
        #endregion

        #region MercuryReaders_CheckDelete
        /// <summary>
        /// Synchronous version of MercuryReaders_CheckDeleteAsync()
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <returns>A list of strings for all problems in deleting relations</returns>
        IList<string> MercuryReaders_CheckDelete(int ID);

        /// <summary>
        /// Asynchronously check if item can be deleted from the Readers
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A list of strings for all problems in deleting relations</returns>
        Task<IList<string>> MercuryReaders_CheckDeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryReaders_Delete
        /// <summary>
        /// Synchronous version of MercuryReaders_DeleteAsync()
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        void MercuryReaders_Delete(int ID);

        /// <summary>
        /// Asynchronously delete item from the Readers
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryReaders_DeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryReaders_GetList
        /// <summary>
        /// Synchronous version of MercuryReaders_GetListAsync()
        /// </summary>
        /// <param name="ID">MercuryReader ID (optional, defaults all)</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above near 0</param>
        /// <param name="OperatorID">ID of current operator, Optional defaults to 0 (all available)</param>
        /// <returns>Returns list of MercuryReader instances with interacts table RegionReaders taken into consideration</returns>
        IList<MercuryReader> MercuryReaders_GetList(int? ID = default, int? ControllerID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Load all readers in selected regions
        /// </summary>
        /// <param name="ID">MercuryReader ID (optional, defaults all)</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above near 0</param>
        /// <param name="OperatorID">ID of current operator, Optional defaults to 0 (all available)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns list of MercuryReader instances with interacts table RegionReaders taken into consideration</returns>
        Task<IList<MercuryReader>> MercuryReaders_GetListAsync(int? ID = default, int? ControllerID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryReaders_Update
        /// <summary>
        /// Synchronous version of MercuryReaders_UpdateAsync()
        /// </summary>
        /// <param name="Reader">MercuryReader collection to update</param>
        void MercuryReaders_Update(MercuryReader Reader);

        /// <summary>
        /// Asynchronously update item inside the Readers
        /// </summary>
        /// <param name="Reader">MercuryReader collection to update</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryReaders_UpdateAsync(MercuryReader Reader, CancellationToken ct = default);
        #endregion

        #region MercuryReaders_ValidateAddress
        /// <summary>
        /// Synchronous version of MercuryReaders_ValidateAddressAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="MRModelID">Identifier of the controller chipset</param>
        /// <param name="Channel">Channel in the controller</param>
        /// <param name="Sio">SIO in the controller</param>
        /// <param name="Number">Number on the SIO</param>
        /// <param name="ID">Optional - is used for updating existing Readers as new record to compare with ID=0 old</param>
        /// <returns>True if the address is valid, false if the address already used</returns>
        bool MercuryReaders_ValidateAddress(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = default);

        /// <summary>
        /// Asynchronously check the address taken or not
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="MRModelID">Identifier of the controller chipset</param>
        /// <param name="Channel">Channel in the controller</param>
        /// <param name="Sio">SIO in the controller</param>
        /// <param name="Number">Number on the SIO</param>
        /// <param name="ID">Optional - is used for updating existing Readers as new record to compare with ID=0 old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the address is valid, false if the address already used</returns>
        Task<bool> MercuryReaders_ValidateAddressAsync(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = default, CancellationToken ct = default);
        #endregion

        #region MercuryReaders_ValidateName
        /// <summary>
        /// Synchronous version of MercuryReaders_ValidateNameAsync()
        /// </summary>
        /// <param name="Name">Name of the Reader to check</param>
        /// <param name="ID">Optional - is used for updating existing Readers as new record to compare with ID=null old</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        bool MercuryReaders_ValidateName(string Name, int? ID = default);

        /// <summary>
        /// Asynchronously check the Name taken or not
        /// </summary>
        /// <param name="Name">Name of the Reader to check</param>
        /// <param name="ID">Optional - is used for updating existing Readers as new record to compare with ID=null old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        Task<bool> MercuryReaders_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default);
        #endregion
    }
}
