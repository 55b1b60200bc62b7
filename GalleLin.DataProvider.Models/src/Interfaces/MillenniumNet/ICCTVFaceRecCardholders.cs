using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The CCTV face recognition cardholders interface.
    /// </summary>
    public interface ICCTVFaceRecCardholders
    {
        /// <summary>
        /// Adds a new operator face recognition cardholder group.
        /// </summary>
        /// <param name="cardholderGroup">The face recognition cardholder group to be added.</param>
        void CCTVFaceRecCardholders_Add(
            Models.MillenniumNet.FaceRecognitionCardholderGroup cardholderGroup);

        /// <summary>
        /// Adds a new operator face recognition cardholder group.
        /// </summary>
        /// <param name="cardholderGroup">The face recognition cardholder group to be added.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CCTVFaceRecCardholders_AddAsync(
            Models.MillenniumNet.FaceRecognitionCardholderGroup cardholderGroup,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the operator face recognition cardholder groups. 
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        void CCTVFaceRecCardholders_Delete(
            int OperatorID);

        /// <summary>
        /// Deletes the operator face recognition cardholder groups. 
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CCTVFaceRecCardholders_DeleteAsync(
            int OperatorID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the operator face recognition cardholder group container.
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <returns><see cref="IList{CCTVCardholderGroup}"/> container.</returns>
        IList<Models.MillenniumNet.FaceRecognitionCardholderGroup> CCTVFaceRecCardholders_GetList(
            int? OperatorID = null);

        /// <summary>
        /// Gets the operator face recognition cardholder group container.
        /// </summary>
        /// <param name="OperatorID">The operator identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CCTVCardholderGroup}"/> container.</returns>
        Task<IList<Models.MillenniumNet.FaceRecognitionCardholderGroup>> CCTVFaceRecCardholders_GetListAsync(
            int? OperatorID = null,
            CancellationToken ct = default);
    }
}
