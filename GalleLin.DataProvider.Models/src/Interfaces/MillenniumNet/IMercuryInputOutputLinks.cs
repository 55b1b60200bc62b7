using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Contract for input-to-output links, with sync and async forms. Delete is keyed by InputID
    /// rather than by a link ID, so it removes the link or links for that input. GetList narrows by
    /// controller and by the operator's regions, and leaving ControllerID null returns links for
    /// all controllers.
    /// </summary>
    public interface IMercuryInputOutputLinks
    {
        #region MercuryInputOutputLinks_Add
        /// <summary>
        /// Synchronous version of MercuryInputOutputLinks_AddAsync()
        /// </summary>
        /// <param name="Link">MercuryInputOutputLink collection to add</param>
        void MercuryInputOutputLinks_Add(MercuryInputOutputLink Link);

        /// <summary>
        /// Asynchronously add item to the InputOutputLinks
        /// </summary>
        /// <param name="Link">MercuryInputOutputLink collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryInputOutputLinks_AddAsync(MercuryInputOutputLink Link, CancellationToken ct = default);
        #endregion

        #region MercuryInputOutputLinks_Delete
        /// <summary>
        /// Synchronous version of MercuryInputOutputLinks_DeleteAsync()
        /// </summary>
        /// <param name="InputID">InputID for delete a link</param>
        void MercuryInputOutputLinks_Delete(int InputID);

        /// <summary>
        /// Asynchronously delete item from the InputOutputLinks
        /// </summary>
        /// <param name="InputID">InputID for delete a link</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryInputOutputLinks_DeleteAsync(int InputID, CancellationToken ct = default);
        #endregion

        #region MercuryInputOutputLinks_GetList
        /// <summary>
        /// Synchronous version of MercuryInputOutputLinks_GetListAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="OperatorID">Operator ID for region selection</param>
        /// <returns>List of Input/output links</returns>
        IList<MercuryInputOutputLink> MercuryInputOutputLinks_GetList(int? ControllerID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Get a list of InputOutputLinks for ControllerID and select an empty collection for all controllers
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="OperatorID">Operator ID for region selection</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of Input/output links</returns>
        Task<IList<MercuryInputOutputLink>> MercuryInputOutputLinks_GetListAsync(int? ControllerID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion
    }
}
