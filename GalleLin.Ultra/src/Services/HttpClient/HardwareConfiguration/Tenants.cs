/*
 * Sends tenant requests to WebServices/Tenants on the server named by
 * GlobalData.Operator.ServerUrl: add, delete check, delete, list and update. Add, CheckForDelete,
 * Get and Update await their request, so a cancellation at any point during the call is caught and
 * becomes a silent return, an empty string or an empty list. Delete returns its task unawaited, so
 * only a cancellation raised while the request is being started is caught there. Add also writes
 * the server-assigned ID back into the tenant it was given. Other exceptions are logged with the
 * call's arguments and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration
{
    public class Tenants : ITenants
    {
        #region Constructors

        /// <summary>
        /// The dependencies are stored once in the readonly fields and never reassigned.
        /// </summary>
        public Tenants(ILoggerAdapter<Tenants> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add changes its argument: after the POST succeeds, the ID returned by the server is
        /// written into the tenant.
        /// </summary>
        public async Task Add(Tenant tenant, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({tenant.ToJson()})");
                var id = await client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Tenants",
                    tenant, cancellationToken: token).ConfigureAwait(false);
                // This line only runs once the awaited POST has completed. If the POST is
                // cancelled or fails, the tenant keeps its previous ID.
                tenant.ID = id;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({tenant.ToJson()})");
                throw;
            }
        }

        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                var result =
                    await client.Get<string>(globalData.Operator.ServerUrl,
                        $"WebServices/Tenants/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false);
                // The server sends escaped line breaks. A reply containing a backslash followed by
                // n is returned with a real newline in that place, and the same happens for a
                // backslash followed by r.
                return result.Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException)
            {
                return "";
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // Delete is not awaited, so the cancellation branch below only catches a
                // cancellation raised while the request is being started.
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Tenants/{ID}",
                    cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public async Task<IEnumerable<Tenant>> Get(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Get<IEnumerable<Tenant>>(globalData.Operator.ServerUrl,
                    "WebServices/Tenants", cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Because the request is awaited, a cancellation at any time before the reply
                // arrives yields an empty array.
                return Array.Empty<Tenant>();
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        public async Task Update(Tenant tenant, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({tenant.ToJson()})");
                // The whole tenant is sent in the PUT body. It goes to the collection route, with
                // no ID in the path.
                await client.Put(globalData.Operator.ServerUrl, "WebServices/Tenants",
                    tenant, cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({tenant.ToJson()})");
                throw;
            }
        }

        #endregion

        #region Fields

        private readonly IHttpClient client;
        private readonly GlobalData globalData;
        private readonly ILoggerAdapter<Tenants> logger;

        #endregion
    }
}
