using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Interface for elevator configuration
    /// </summary>
    public interface IMercuryElevators
    {
        #region MercuryElevators_Add
        /// <summary>
        /// Synchronous version of MercuryElevators_AddAsync()
        /// </summary>
        /// <param name="elevator">MercuryElevator collection to add</param>
        /// <returns>The added MercuryElevator including new ID of the record</returns>
        MercuryElevator MercuryElevators_Add(MercuryElevator elevator);


        /// <summary>
        /// Asynchronously add item to the elevators
        /// </summary>
       /// <param name="elevator">MercuryElevator collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The added MercuryElevator including new ID of the record</returns>
        Task<MercuryElevator> MercuryElevators_AddAsync(MercuryElevator elevator, CancellationToken ct = default);
        #endregion

        #region MercuryElevators_Delete
        /// <summary>
        /// Synchronous version of MercuryElevators_DeleteAsync()
        /// </summary>
        /// <param name="ID">ID of the MercuryElevator record to delete</param>
        void MercuryElevators_Delete(int ID);

        /// <summary>
        /// Asynchronously delete item from the elevators
        /// </summary>
        /// <param name="ID">ID of the MercuryElevator record to delete</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryElevators_DeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryElevators_GetList
        /// <summary>
        /// Synchronous version of MercuryElevators_GetListAsync()
        /// </summary>
        /// <param name="ID">ID of desired record</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above 0</param>
        /// <param name="OperatorID">ID of current operator (HasOne list control, 0 for all operators)</param>
        /// <returns>Returns list of MercuryElevator instances</returns>
        IList<MercuryElevator> MercuryElevators_GetList(int? ID = default, int? ControllerID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Load all elevators in selected regions
        /// </summary>
        /// <param name="ID">ID of desired record</param>
        /// <param name="ControllerID">ID of the controller from MercuryControllers, Optional: Defaults to all above 0</param>
        /// <param name="OperatorID">ID of current operator (HasOne list control, 0 for all operators)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns list of MercuryElevator instances</returns>
        Task<IList<MercuryElevator>> MercuryElevators_GetListAsync(int? ID = default, int? ControllerID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryElevators_Update
        /// <summary>
        /// Synchronous version of MercuryElevators_UpdateAsync()
        /// </summary>
        /// <param name="elevator">MercuryElevator to update</param>
        void MercuryElevators_Update(MercuryElevator elevator);

        /// <summary>
        /// Asynchronously update MercuryElevator in the database to the new values supplied
        /// </summary>
        /// <param name="elevator">MercuryElevator to update</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryElevators_UpdateAsync(MercuryElevator elevator, CancellationToken ct = default);
        #endregion

        #region MercuryElevators_ValidateInput
        /// <summary>
        /// Synchronous version of MercuryElevators_ValidateInputAsync()
        /// </summary>
        /// <param name="InputID">ID of the input to check</param>
        /// <param name="ElevatorID">Elevator ID of exclusion (use with update elevator)</param>
        /// <returns>True if the input is available</returns>
        bool MercuryElevators_ValidateInput(int InputID, int? ElevatorID = default);

        /// <summary>
        /// Asynchronously check the input is available
        /// </summary>
        /// <param name="InputID">ID of the input to check</param>
        /// <param name="ElevatorID">Elevator ID of exclusion (use with update elevator)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the input is available</returns>
        Task<bool> MercuryElevators_ValidateInputAsync(int InputID, int? ElevatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryElevators_ValidateOutput
        /// <summary>
        /// Synchronous version of MercuryElevators_ValidateOutputAsync()
        /// </summary>
        /// <param name="OutputID">ID of the output to check</param>
        /// <param name="ElevatorID">Elevator ID of exclusion (use with update elevator)</param>
        /// <returns>True if the output is available</returns>
        bool MercuryElevators_ValidateOutput(int OutputID, int? ElevatorID = default);

        /// <summary>
        /// Asynchronously check the output is available
        /// </summary>
        /// <param name="OutputID">ID of the output to check</param>
        /// <param name="ElevatorID">Elevator ID of exclusion (use with update elevator)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the output is available</returns>
        Task<bool> MercuryElevators_ValidateOutputAsync(int OutputID, int? ElevatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryElevators_ValidateName
        /// <summary>
        /// Synchronous version of MercuryElevators_ValidateNameAsync()
        /// </summary>
        /// <param name="Name">Name of the Elevator to check</param>
        /// <param name="ID">Optional - is used for updating existing Elevators as new record to compare with ID=0 old</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        bool MercuryElevators_ValidateName(string Name, int? ID = default);

        /// <summary>
        /// Asynchronously check the Name taken or not
        /// </summary>
        /// <param name="Name">Name of the Elevator to check</param>
        /// <param name="ID">Optional - is used for updating existing Elevators as new record to compare with ID=0 old</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        Task<bool> MercuryElevators_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default);
        #endregion

    }
}
