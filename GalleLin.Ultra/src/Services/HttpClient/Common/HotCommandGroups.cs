/*
 * Gives the client create, list, update, delete and fetch-by-ID operations for hot command groups
 * by forwarding each call through IHttpClient to the WebServices/HotCommandGroups route on the
 * operator's server. Every method logs its call and builds the base address from
 * globalData.Operator.ServerUrl at call time. It then returns the client's task directly. A caught
 * OperationCanceledException is replaced by a placeholder result chosen per method; any other
 * caught exception is logged with the same call text and rethrown.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;


namespace GalleLin.Ultra.Services.HttpClient.Common
{
    using Helpers = GalleLin.Common.Helpers;
    public class HotCommandGroups : IHotCommandGroups
    {
        private readonly ILoggerAdapter<HotCommandGroups> logger;
        private readonly IHttpClient client;
        /// <summary>
        /// Operator.ServerUrl is read on every request, so the base address is whatever the
        /// operator holds when a method runs, not when this object was built.
        /// </summary>
        private readonly GlobalData globalData;

        public HotCommandGroups(ILoggerAdapter<HotCommandGroups> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Posts the group as the body to the collection route and hands back the client's task,
        /// whose int comes from the server response.
        /// </summary>
        public Task<int> Add(HotCommandGroup command, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Add)) + "(" + command.ToJson() + ")");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/HotCommandGroups", command, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // On a caught cancellation the caller gets int.MaxValue in place of a value from
                // the server.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Add)) + "(" + command.ToJson() + ")");
                throw;
            }
        }
        /// <summary>
        /// Reads all groups with a GET on the collection route shared with Add and Update; only Get
        /// and Delete use the per-ID route.
        /// </summary>
        public Task<IEnumerable<HotCommandGroup>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(GetList)));
                return client.Get<IEnumerable<HotCommandGroup>>(globalData.Operator.ServerUrl, "WebServices/HotCommandGroups", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields an empty sequence rather than null, so callers can enumerate
                // the result without a null check.
                return Task.FromResult(Array.Empty<HotCommandGroup>().AsEnumerable<HotCommandGroup>());
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(GetList)));
                throw;
            }
        }

        /// <summary>
        /// Sends the whole group with PUT to the collection route rather than an ID route, so the
        /// record's identity travels only inside the serialized body.
        /// </summary>
        public Task Update(HotCommandGroup command, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Update)) + "(" + command.ToJson() + ")");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/HotCommandGroups", command, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Update)) + "(" + command.ToJson() + ")");
                throw;
            }
        }

        /// <summary>
        /// Appends the ID to the path, e.g. ID 42 gives WebServices/HotCommandGroups/42, and sends
        /// DELETE there.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Delete)) + $"({ID})");
                return client.Delete(globalData.Operator.ServerUrl, "WebServices/HotCommandGroups/" + ID, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Delete)) + $"({ID})");
                throw;
            }
        }

        /// <summary>
        /// Fetches one group from the ID route, e.g. ID 7 reads WebServices/HotCommandGroups/7.
        /// </summary>
        public Task<HotCommandGroup> Get(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Get)));
                return client.Get<HotCommandGroup>(globalData.Operator.ServerUrl, "WebServices/HotCommandGroups/" + ID, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation returns a newly constructed group with default property values
                // rather than null, so a null test alone cannot tell it from a real item.
                return Task.FromResult(new HotCommandGroup());
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Get)));
                throw;
            }
        }
    }
}
