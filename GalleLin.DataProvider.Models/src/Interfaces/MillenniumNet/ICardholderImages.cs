using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder images interface.
    /// </summary>
    public interface ICardholderImages
    {
        /// <summary>
        /// Adds the specified cardholder photo.
        /// </summary>
        /// <param name="cardholderImage">The cardholder photo.</param>
        void CardholderImages_Add(Models.MillenniumNet.CardholderImage cardholderImage);

        /// <summary>
        /// Adds the specified cardholder photo.
        /// </summary>
        /// <param name="cardholderImage">The cardholder photo.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderImages_AddAsync(
            Models.MillenniumNet.CardholderImage cardholderImage,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified cardholder image.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="imageTypeID">Type of the image.</param>
        void CardholderImages_Delete(
            int CardholderID,
            GalleLin.Common.ImageType? imageTypeID = null);

        /// <summary>
        /// Deletes the specified cardholder image.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="imageTypeID">Type of the image.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderImages_DeleteAsync(
            int CardholderID,
            GalleLin.Common.ImageType? imageTypeID = null,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the cardholder images as a <see cref="IList{CardholderImage}"/> container.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="imageTypeID">The image type identifier.</param>
        /// <returns><see cref="IList{CardholderImage}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderImage> CardholderImages_GetList(
            int? CardholderID = null,
            GalleLin.Common.ImageType? imageTypeID = null);

        /// <summary>
        /// Gets the cardholder images as a <see cref="IList{CardholderImage}"/> container.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="imageTypeID">The image type identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderImage}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderImage>> CardholderImages_GetListAsync(
            int? CardholderID = null,
            GalleLin.Common.ImageType? imageTypeID = null,
            CancellationToken ct = default);
    }
}
