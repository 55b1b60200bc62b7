/*
 * Typed client for DCD sites under WebServices/Hardware/DCD/Sites, with add, list, update and
 * delete calls, a deletion pre-check and a tenant change. CheckForDelete is async and awaits its
 * request so it can rewrite the reply text. Because of that, its catch blocks also see
 * cancellations and failures that occur during the request. The other methods return the HTTP
 * client's task directly, so their catch blocks see only exceptions thrown before the task is
 * handed back. Every request goes to globalData.Operator.ServerUrl, read at call time, with the
 * caller's cancellation token passed through.
 */
using GalleLin.Common;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD
{
    public class Sites : ISites
    {
        private readonly GalleLin.Common.Interfaces.ILoggerAdapter<Sites> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public Sites(GalleLin.Common.Interfaces.ILoggerAdapter<Sites> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Returns the server's integer reply to posting the site. A cancellation thrown before the
        /// task exists yields int.MaxValue, and a later one reaches the caller uncaught.
        /// </summary>
        public Task<int> Add(ClientCommon.WebServiceModels.DCD.DCDSite DCDSite, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({DCDSite.ToJson()})");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/Sites", DCDSite, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({DCDSite.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Asks the server about deleting site ID and returns its reply as text. Each literal
        /// backslash-r or backslash-n pair becomes a real carriage return or line feed. A reply
        /// such as Site has\n2 relays, with a literal backslash, is returned as two lines. Because
        /// the request is awaited, any cancellation returns an empty string, and any other failure
        /// is logged and rethrown.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                // If Get yields null, Replace throws a NullReferenceException, which the general
                // catch logs and rethrows. ConfigureAwait(false) means the continuation does not
                // need the captured context.
                return (await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Sites/{ID}/CheckForDelete", null, token, 100).ConfigureAwait(false))
                    .Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException)
            {
                return string.Empty;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Deletes the site whose ID is in the route. Only an early cancellation becomes a
        /// completed task, and a later one surfaces to the caller.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Sites/{ID}", null, token, 100);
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
        /// Returns the client's task for all sites. An early cancellation gives an empty sequence,
        /// which looks the same as a server with no sites.
        /// </summary>
        public Task<IEnumerable<ClientCommon.WebServiceModels.DCD.DCDSite>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}");
                return client.Get<IEnumerable<ClientCommon.WebServiceModels.DCD.DCDSite>>(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/Sites", null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(Array.Empty<ClientCommon.WebServiceModels.DCD.DCDSite>().AsEnumerable());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}");
                throw;
            }
        }

        /// <summary>
        /// Puts the site to the collection route, where the body alone identifies it. An early
        /// cancellation gives an already completed task.
        /// </summary>
        public Task Update(ClientCommon.WebServiceModels.DCD.DCDSite DCDSite, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({DCDSite.ToJson()})");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/Sites", DCDSite, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({DCDSite.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Moves a site to another tenant by posting both IDs in a DCDSiteChangeTenant body to the
        /// ChangeTenant route. For example, SiteID 4 and TenantID 9 send a body with SiteID 4 and
        /// TenantID 9. The non-generic Post is used, so no reply value is returned to the caller.
        /// </summary>
        public Task ChangeTenant(int SiteID, int TenantID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({SiteID}, {TenantID})");
                var model = new ClientCommon.WebServiceModels.DCD.DCDSiteChangeTenant()
                {
                    SiteID = SiteID,
                    TenantID = TenantID
                };
                return client.Post(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/Sites/ChangeTenant", model, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({SiteID}, {TenantID})");
                throw;
            }
        }
    }
}
