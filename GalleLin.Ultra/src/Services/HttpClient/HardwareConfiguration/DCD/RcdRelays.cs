/*
 * Typed client for DCD RCD relays under WebServices/Hardware/DCD/RcdRelays. Besides add, list,
 * update and delete, it fetches one relay by ID and fetches a site's event and alarm data. Every
 * method returns the HTTP client's task without awaiting it, so its try/catch covers only the
 * synchronous part: logging and starting the request. An OperationCanceledException raised there
 * becomes a placeholder result. One raised later inside the task, like any later failure, reaches
 * the caller unlogged. The base address comes from globalData.Operator.ServerUrl on each call.
 */
using GalleLin.Common;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD
{
    public class RcdRelays : IRcdRelays
    {
        private readonly GalleLin.Common.Interfaces.ILoggerAdapter<RcdRelays> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public RcdRelays(GalleLin.Common.Interfaces.ILoggerAdapter<RcdRelays> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Returns the server's integer reply to posting the relay. On an early cancellation the
        /// result is the relay's own ID, so a relay carrying ID 12 yields 12 without any request
        /// having completed.
        /// </summary>
        public Task<int> Add(ClientCommon.WebServiceModels.DCD.DCDRcdRelay RcdRelay, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({RcdRelay.ToJson()})");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/RcdRelays", RcdRelay, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(RcdRelay.ID);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({RcdRelay.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Returns the client's task for all relays. An early cancellation gives an empty sequence,
        /// indistinguishable from a server with no relays.
        /// </summary>
        public Task<IEnumerable<ClientCommon.WebServiceModels.DCD.DCDRcdRelay>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}");
                return client.Get<IEnumerable<ClientCommon.WebServiceModels.DCD.DCDRcdRelay>>(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/RcdRelays", null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(Array.Empty<ClientCommon.WebServiceModels.DCD.DCDRcdRelay>().AsEnumerable());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}");
                throw;
            }
        }

        /// <summary>
        /// Puts the relay to the collection route, where the body alone identifies it.
        /// </summary>
        public Task Update(ClientCommon.WebServiceModels.DCD.DCDRcdRelay RcdRelay, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({RcdRelay.ToJson()})");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/RcdRelays", RcdRelay, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                // Task.FromResult(RcdRelay) creates a completed Task of DCDRcdRelay that is
                // returned as a plain Task. Awaiting it only signals completion, and the relay
                // value is not visible through the declared return type.
                return Task.FromResult(RcdRelay);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({RcdRelay.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Deletes the relay whose ID is in the route. Only a cancellation thrown before the task
        /// is returned becomes a completed task.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/RcdRelays/{ID}", null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Fetches one relay from the route ending in ID. The log message leaves out the ID. An
        /// early cancellation returns a newly constructed relay with default field values, which
        /// the caller can only tell from a real one by its contents.
        /// </summary>
        public Task<ClientCommon.WebServiceModels.DCD.DCDRcdRelay> Get(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}");
                return client.Get<ClientCommon.WebServiceModels.DCD.DCDRcdRelay>(globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/RcdRelays/{ID}", null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(new ClientCommon.WebServiceModels.DCD.DCDRcdRelay());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}");
                throw;
            }
        }

        /// <summary>
        /// Fetches event and alarm data for the site whose SiteID follows EventsAlarms in the
        /// route. An early cancellation returns a newly constructed, default SiteEventAlarms rather
        /// than throwing.
        /// </summary>
        public Task<ClientCommon.WebServiceModels.DCD.SiteEventAlarms> GetDeviceEventsAlarms(int SiteID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}");
                return client.Get<ClientCommon.WebServiceModels.DCD.SiteEventAlarms>(globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/RcdRelays/EventsAlarms/{SiteID}",
                    null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(new ClientCommon.WebServiceModels.DCD.SiteEventAlarms());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}");
                throw;
            }
        }
    }
}
