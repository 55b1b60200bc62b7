/*
 * Fetches vehicles and cardholder-vehicle links from the operator's server through the shared HTTP
 * client. Each request is built against globalData.Operator.ServerUrl at call time and passes a
 * timeout of 100 to the client. Both methods follow one pattern: log the call, issue a GET, turn a
 * cancellation into an empty sequence, and log and rethrow any other failure.
 */
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders
{
    /// <summary>
    /// Read-only client for vehicles and for links between cardholders and vehicles.
    /// </summary>
    public class Cars : ICars
    {
        private readonly ILoggerAdapter<Cars> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public Cars(ILoggerAdapter<Cars> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public async Task<IEnumerable<Car>> GetCars(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // The timeout argument is passed here but not in the other clients in this
                // document, which rely on the client's default.
                return await client.Get<IEnumerable<Car>>(globalData.Operator.ServerUrl, $"WebServices/Cars", cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                // A cancelled request returns an empty sequence, so callers cannot tell it from a
                // server that has no vehicles.
                return Array.Empty<Car>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                // A bare throw keeps the original stack trace after the error has been logged.
                throw;
            }
        }

        /// <summary>
        /// Each filter left null is left out of the query entirely, so calling with no arguments
        /// asks for every cardholder-vehicle link.
        /// </summary>
        public async Task<IEnumerable<CardholderCar>> GetCardholderCars(int? CardholderID = null, int? CarID = null, CardholderType? cardholderType = null, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // Keys are added only for the filters supplied. For example, CardholderID 5 and
                // CarID null give a single entry, "CardholderID" = "5".
                Dictionary<string, string> queryParameters = new Dictionary<string, string>();
                if (CardholderID != null) queryParameters.Add("CardholderID", $"{CardholderID}");
                if (CarID != null) queryParameters.Add("CarID", $"{CarID}");
                // The enum is sent as its integer value, so server and client must agree on the
                // numbering.
                if (cardholderType != null) queryParameters.Add("cardholderType", $"{(int)cardholderType}");
                return await client.Get<IEnumerable<CardholderCar>>(globalData.Operator.ServerUrl, $"WebServices/Cardholders/Cars", queryParameters, cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                // As in GetCars, cancellation gives an empty sequence instead of an exception.
                return Array.Empty<CardholderCar>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }
    }
}
