/*
 * Client for routing templates on the operator's server, all under WebServices/RoutingTemplates.
 * Add posts a template and Update puts it to the same address. CheckForDelete fetches the text the
 * server returns for one ID, Delete removes that ID, and GetList reads all templates. A
 * cancellation gives a neutral result that differs by method: the input template for Add and
 * Update, an empty string, nothing, or an empty array. Any other error is logged and rethrown.
 */
using GalleLin.Common;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.AlarmEventDefinition
{
    public class RoutingTemplates : IRoutingTemplates
    {
        private readonly ILoggerAdapter<RoutingTemplates> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public RoutingTemplates(ILoggerAdapter<RoutingTemplates> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }


        /// <summary>
        /// Awaited, so a cancellation or failure while the POST runs reaches these catch blocks.
        /// Update follows the same rule.
        /// </summary>
        public async Task<RoutingTemplate> Add(RoutingTemplate template, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({template.ToJson()})");
                return await client.Post<RoutingTemplate>(globalData.Operator.ServerUrl, $"WebServices/RoutingTemplates", template, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                //in case of cancel Update return input item without change
                return template;
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({template.ToJson()})");
                throw;
            }
        }

        public async Task<RoutingTemplate> Update(RoutingTemplate template, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({template.ToJson()})");
                // No ID appears in the address, unlike Delete and CheckForDelete; the template in
                // the body is the only thing sent.
                return await client.Put<RoutingTemplate>(globalData.Operator.ServerUrl, $"WebServices/RoutingTemplates", template, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                //in case of cancel Update return input item without change
                return template;
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({template.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Returns the server's text for the given ID with escaped line breaks turned into real
        /// ones. A cancellation returns an empty string, which callers cannot tell apart from an
        /// empty reply.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // Turns the two-character sequences backslash-r and backslash-n into real CR and
                // LF, so a reply of A, backslash, n, B becomes A and B on two lines. A null reply
                // makes Replace throw NullReferenceException, which the general catch logs and
                // rethrows.
                return (await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/RoutingTemplates/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false)).Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException)
            {
                return string.Empty;
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public async Task Delete(int ID, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // Deletes by ID in the address. A cancellation completes quietly, so callers
                // cannot tell whether the delete reached the server.
                await client.Delete(globalData.Operator.ServerUrl, $"WebServices/RoutingTemplates/{ID}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        /// <summary>
        /// If the request is cancelled, the result is an empty array. Failures are logged and
        /// rethrown.
        /// </summary>
        public async Task<IEnumerable<RoutingTemplate>> GetList(System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Get<IEnumerable<RoutingTemplate>>(globalData.Operator.ServerUrl, $"WebServices/RoutingTemplates", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Array.Empty returns a shared, cached zero-length array, so nothing is allocated
                // on each cancellation.
                return (IEnumerable<RoutingTemplate>)Array.Empty<RoutingTemplate>();
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}");
                throw;
            }
        }
    }
}
