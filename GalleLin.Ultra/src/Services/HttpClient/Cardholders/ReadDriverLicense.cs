/*
 * Asks the server for data from a driver licence reader and for the reader's QR code, both under
 * globalData.Operator.ServerUrl. Read calls an api endpoint with a timeout tied to the caller's
 * value, while GetQrCode calls a WebServices endpoint with the fixed timeout of 100. Both log the
 * call, return a new empty object on cancellation, and log and rethrow other errors.
 */
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.ClientCommon.DriverLicenseModel;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Ultra.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders
{
    public class ReadDriverLicense : IReadDriverLicense
    {
        private readonly ILoggerAdapter<ReadDriverLicense> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public ReadDriverLicense(ILoggerAdapter<ReadDriverLicense> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// TimeOut is sent as the query value named ID, and the request timeout is
        /// TimeSpan.FromSeconds(TimeOut + 10).TotalSeconds, which is simply TimeOut + 10. A TimeOut
        /// of 30 gives a request timeout of 40, so the client keeps waiting past the wait it asked
        /// the server for.
        /// </summary>
        public async Task<DriverLicenseData> Read(int TimeOut, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Get<DriverLicenseData>(globalData.Operator.ServerUrl, $"api/ReadDriverLicense", new Dictionary<string, string>() { { $"ID", $"{TimeOut}" } }, cancellationToken: token, timeout: (int)TimeSpan.FromSeconds(TimeOut + 10).TotalSeconds);
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields an empty licence object, not null.
                return new DriverLicenseData();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// Fetches the reader's QR code object with a single GET.
        /// </summary>
        public async Task<DriverLicenseReaderQrCode> GetQrCode(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Get<DriverLicenseReaderQrCode>(globalData.Operator.ServerUrl, $"WebServices/DriverLicenseReader", cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields an empty QR code object, not null.
                return new DriverLicenseReaderQrCode();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }
    }
}
