/*
 * Loads and stores the single set of 2N intercom cardholder field settings held on the server at
 * WebServices/Intercom2NCardholderFields. Both methods await the client with
 * ConfigureAwait(false), so cancellation during the request is caught here: Get then returns a new
 * default settings object and Update returns without signalling anything. Any other failure is
 * logged with the call name, for Update together with the settings as JSON, and then rethrown.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems
{
    public class Intercom2NCardholderFields : IIntercom2NCardholderFields
    {
        private readonly ILoggerAdapter<Intercom2NCardholderFields> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public Intercom2NCardholderFields(ILoggerAdapter<Intercom2NCardholderFields> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public async Task<Intercom2N_CardholderFields> Get(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Get<Intercom2N_CardholderFields>(globalData.Operator.ServerUrl, "WebServices/Intercom2NCardholderFields", null, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A caller that saves this object back after a cancelled Get would send default
                // field settings to the server.
                return new Intercom2N_CardholderFields();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }

        public async Task Update(Intercom2N_CardholderFields settings, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({settings.ToJson()}))");
                // The full settings object is sent as the request body, and the awaited PUT
                // returns nothing to the caller.
                await client.Put(globalData.Operator.ServerUrl, "WebServices/Intercom2NCardholderFields", settings, null, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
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
