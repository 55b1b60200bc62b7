using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The CCTV cameras interface.
    /// </summary>
    public interface ICCTVCameras
    {
        /// <summary>
        /// Adds the specified camera.
        /// </summary>
        /// <param name="camera">The camera to add.</param>
        /// <returns>The new added camera.</returns>
        Models.MillenniumNet.CCTVCamera CCTVCameras_Add(Models.MillenniumNet.CCTVCamera camera);

        /// <summary>
        ///  Adds the specified camera.
        /// </summary>
        /// <param name="camera">The camera to add.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for the newly added camera.</returns>        
        Task<Models.MillenniumNet.CCTVCamera> CCTVCameras_AddAsync(
            Models.MillenniumNet.CCTVCamera camera,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified camera.
        /// </summary>
        /// <param name="ID">The camera identifier.</param>
        void CCTVCameras_Delete(
            int ID);

        /// <summary>
        /// Deletes the specified camera.
        /// </summary>
        /// <param name="ID">The camera identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CCTVCameras_DeleteAsync(
            int ID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the specified camera.
        /// </summary>
        /// <param name="ID">The camera identifier.</param>
        /// <param name="OperatorID">The logged in operator identifier.</param>
        /// <param name="CCTVType">CCTV type.</param>
        /// <returns><see cref="IList{CCTVCamera}"/> container.</returns>
        IList<Models.MillenniumNet.CCTVCamera> CCTVCameras_GetList(
            int? ID = null,
            int? OperatorID = null,
            GalleLin.Common.CCTVType? CCTVType = null);

        /// <summary>
        /// Gets the specified camera.
        /// </summary>
        /// <param name="ID">The camera identifier.</param>
        /// <param name="OperatorID">The logged in operator identifier.</param>
        /// <param name="CCTVType">CCTV type.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CCTVCamera}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CCTVCamera>> CCTVCameras_GetListAsync(
            int? ID = null,
            int? OperatorID = null,
            GalleLin.Common.CCTVType? CCTVType = null,
            CancellationToken ct = default);

        /// <summary>
        /// Updates the camera specified.
        /// </summary>
        /// <param name="camera">The camera to update.</param>
        void CCTVCameras_Update(
            Models.MillenniumNet.CCTVCamera camera);

        /// <summary>
        /// Updates the camera specified.
        /// </summary>
        /// <param name="camera">The camera to update.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CCTVCameras_UpdateAsync(
            Models.MillenniumNet.CCTVCamera camera,
            CancellationToken ct = default);

        /// <summary>
        /// Determines whether the specified name is already used by another camera.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <param name="ID">The camera identifier.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        bool CCTVCameras_ValidateName(string Name, int? ID = null);

        /// <summary>
        ///  Determines whether the specified name is already used by another camera.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <param name="ID">The camera identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> CCTVCameras_ValidateNameAsync(
            string Name,
            int? ID = null,
            CancellationToken ct = default);
    }
}
