using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Contract for the relations between an elevator and its floor outputs, with sync and async
    /// forms of each operation. Add ties a floor number to an output and, if given, an input, and
    /// returns the new record's ID. The Floor byte selects one output on a channel of the card,
    /// described as 1 to 16. Update uses a three-way InputID convention: null leaves the input
    /// unchanged, -1 clears it to null, and any other value replaces it. A null OutputID in Update
    /// means the output is left as it is. GetList filters by elevator, controller or operator
    /// region, and any argument left null is not used as a filter.
    /// </summary>
    public interface IMercuryElevatorFloors
    {
        #region MercuryElevatorFloors_Add
        /// <summary>
        /// Synchronous version of MercuryElevatorFloors_AddAsync()
        /// </summary>
        /// <param name="ElevatorID">ID of the object from the data provider</param>
        /// <param name="InputID">Input resource for reader (optional)</param>
        /// <param name="OutputID">Output resource for reader (ever changing)</param>
        /// <param name="Floor">Output number: consider a 1-16 element channel on the card to turn on individual outputs</param>
        /// <returns>thew new record's ID</returns>
        int MercuryElevatorFloors_Add(int ElevatorID, int OutputID, byte Floor, int? InputID = default);


        /// <summary>
        /// Asynchronously Add a new relation
        /// </summary>
        /// <param name="ElevatorID">ID of the object from the data provider</param>
        /// <param name="OutputID">Output resource for reader (ever changing)</param>
        /// <param name="Floor">Output number: consider a 1-16 element channel on the card to turn on individual outputs</param>
        /// <param name="InputID">Input resource for reader (optional)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>thew new record's ID</returns>
        Task<int> MercuryElevatorFloors_AddAsync(int ElevatorID, int OutputID, byte Floor, int? InputID = default, CancellationToken ct = default);
        #endregion

        #region MercuryElevatorFloors_Delete
        /// <summary>
        /// Synchronous version of MercuryElevatorFloors_DeleteAsync()
        /// </summary>
        /// <param name="ID">The record ID to delete</param>
        void MercuryElevatorFloors_Delete(int ID);

        /// <summary>
        /// Asynchronously Delete a relation
        /// </summary>
        /// <param name="ID">The record ID to delete</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryElevatorFloors_DeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryElevatorFloors_GetList
        /// <summary>
        /// Synchronous version of MercuryElevatorFloors_GetListAsync()
        /// </summary>
        /// <param name="ElevatorID">Optional to get the list by ID in ther elevator table</param>
        /// <param name="ControllerID">Optional to get the list by ID in the controller table</param>
        /// <param name="OperatorID">Operator ID for region selection (optional)</param>
        /// <returns>the list of the elevator floor relations</returns>
        IList<MercuryElevatorFloor> MercuryElevatorFloors_GetList(int? ElevatorID = default, int? ControllerID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Get a list of relations, all or by ElevatorID
        /// </summary>
        /// <param name="ElevatorID">Optional to get the list by ID in ther elevator table</param>
        /// <param name="ControllerID">Optional to get the list by ID in the controller table</param>
        /// <param name="OperatorID">Operator ID for region selection (optional)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>the list of the elevator floor relations</returns>
        Task<IList<MercuryElevatorFloor>> MercuryElevatorFloors_GetListAsync(int? ElevatorID = default, int? ControllerID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion

        #region MercuryElevatorFloors_Update
        /// <summary>
        /// Synchronous version of MercuryElevatorFloors_UpdateAsync()
        /// </summary>
        /// <param name="ID">The record ID</param>
        /// <param name="InputID">Input resource for reader, null for no change, -1 for set null</param>
        /// <param name="OutputID">Optional output resource for reader</param>
        void MercuryElevatorFloors_Update(int ID, int? InputID, int? OutputID = default);

        /// <summary>
        /// Asynchronously Update a relation by ID
        /// </summary>
        /// <param name="ID">The record ID</param>
        /// <param name="InputID">Input resource for reader, null for no change, -1 for set null</param>
        /// <param name="OutputID">Optional output resource for reader</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryElevatorFloors_UpdateAsync(int ID, int? InputID, int? OutputID = default, CancellationToken ct = default);
        #endregion
    }
}
