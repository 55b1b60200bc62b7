/*
 * Reads driver-license data using an int TimeOut and fetches a reader QR code; both calls take an
 * optional token.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.DriverLicenseModel;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface IReadDriverLicense
    {
        Task<DriverLicenseData> Read(int TimeOut, CancellationToken token = default);
        Task<DriverLicenseReaderQrCode> GetQrCode(CancellationToken token = default);
    }
}
