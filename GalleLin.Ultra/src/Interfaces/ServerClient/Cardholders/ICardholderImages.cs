/*
 * Image transfer per cardholder: GetImage takes a cardholder ID, a temporary file name and an
 * ImageType, while UpdateImage takes a CardholderImage with a Stream.
 */
using System.IO;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.BLOB;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface ICardholderImages
    {
        Task GetImage(int CardholderID, string tempFileName, ImageType imageType, CancellationToken token = default);
        Task UpdateImage(CardholderImage image, Stream stream, CancellationToken token = default);
    }
}
