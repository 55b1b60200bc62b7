using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The CCTV face recognition cameras interface.
    /// </summary>
    public interface ICCTVFaceRecCameras
    {
        /// <summary>
        /// Adds a new operator face recognition camera.
        /// </summary>
        /// <param name="CameraID">The face recognition camera identifier to be added.</param>
        void CCTVFaceRecCameras_Add(
            int CameraID);

        /// <summary>
        /// Adds a new operator face recognition camera.
        /// </summary>
        /// <param name="CameraID">The face recognition camera identifier to be added.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CCTVFaceRecCameras_AddAsync(
            int CameraID,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the operator face recognition cameras.
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        void CCTVFaceRecCameras_Delete(
            int OperatorID);

        /// <summary>
        /// Deletes the operator face recognition cameras.
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CCTVFaceRecCameras_DeleteAsync(
            int OperatorID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the list of face recognition cameras accessible by the specified operator.
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <returns>List of face recognition cameras accessible by specified operator.</returns>
        IList<int> CCTVFaceRecCameras_GetList(
            int? OperatorID = null);

        /// <summary>
        /// Gets the list of face recognition cameras accessible by the specified operator.
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for the <see cref="IList{int}"/> container.</returns>
        Task<IList<int>> CCTVFaceRecCameras_GetListAsync(
            int? OperatorID = null,
            CancellationToken ct = default);
    }
}
