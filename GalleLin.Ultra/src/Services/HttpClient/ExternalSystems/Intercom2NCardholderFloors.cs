/*
 * Fetches and replaces the list of 2N intercom cardholder floor entries stored on the server at
 * WebServices/Intercom2NCardholderFloors. Get and Update both await the client with
 * ConfigureAwait(false), so cancellation during either call is caught here and becomes an empty
 * list or a quiet return. Update sends the whole collection in a single PUT request, and any
 * failure other than cancellation is logged and rethrown.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems
{
    internal class Intercom2NCardholderFloors : IIntercom2NCardholderFloors
    {
        private readonly ILoggerAdapter<Intercom2NCardholderFloors> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public Intercom2NCardholderFloors(ILoggerAdapter<Intercom2NCardholderFloors> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public async Task<IEnumerable<Intercom2NCardholderFloor>> Get(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Get<IEnumerable<Intercom2NCardholderFloor>>(globalData.Operator.ServerUrl, "WebServices/Intercom2NCardholderFloors", null, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields an empty array rather than null, so a caller iterating the
                // result simply sees no floors.
                return Array.Empty<Intercom2NCardholderFloor>();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }

        public async Task Update(IEnumerable<Intercom2NCardholderFloor> settings, CancellationToken token = default)
        {
            try
            {
                // The entire floor collection is serialized to JSON for this log line, so a long
                // list produces a long log entry.
                logger.LogInformation($"{this.GetFullName()}({settings.ToJson()}))");
                await client.Put(globalData.Operator.ServerUrl, "WebServices/Intercom2NCardholderFloors", settings, null, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Returning here completes the task normally, so callers can't tell a cancelled
                // update from a successful one.
                return;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({settings.ToJson()}))");
                throw;
            }
        }
    }
}
