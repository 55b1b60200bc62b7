/*
 * Asks the server for the progress of a long-running operation by type, fetching a
 * LongOperationInfo from WebServices/LongOperation with the type's numeric value in the path. A
 * caught cancellation is reported as a finished operation.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;


namespace GalleLin.Ultra.Services.HttpClient.Common
{
    using Helpers = GalleLin.Common.Helpers;
    public class LongOperations : ILongOperations
    {
        private readonly ILoggerAdapter<LongOperations> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public LongOperations(ILoggerAdapter<LongOperations> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }
        /// <summary>
        /// The enum is cast to int for the path, so a member whose value is 3 requests
        /// WebServices/LongOperation/3; renumbering the enum changes the route.
        /// </summary>
        public Task<LongOperationInfo> Get(LongOperationInfo.LongOperationType OperationType, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Get)) + $"({OperationType})");
                return client.Get<LongOperationInfo>(globalData.Operator.ServerUrl, $"WebServices/LongOperation/{(int)OperationType}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // The placeholder has Percent set to 100, so a caught cancellation reads as
                // complete rather than stalled at zero.
                return Task.FromResult(new LongOperationInfo() { Percent = 100 });
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Get)) + $"({OperationType})");
                throw;
            }
        }
    }
}
