/*
 * Forwards create, list, update and delete calls for hot commands to the WebServices/HotCommands
 * route through IHttpClient, with the same shape as the group client. Each method logs, calls with
 * the current Operator.ServerUrl and replaces a caught cancellation with a placeholder; it logs
 * and rethrows anything else. CheckForDelete is the one async method. It awaits a text reply from
 * a per-ID sub-route and turns escaped line breaks in it into real ones.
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
    public class HotCommands : IHotCommands
    {
        private readonly ILoggerAdapter<HotCommands> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public HotCommands(ILoggerAdapter<HotCommands> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Returns the int the server sends back for the posted command; a caught cancellation
        /// yields int.MaxValue instead.
        /// </summary>
        public Task<int> Add(HotCommand command, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Add)) + "(" + command.ToJson() + ")");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/HotCommands", command, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Add)) + "(" + command.ToJson() + ")");
                throw;
            }
        }

        /// <summary>
        /// Reads every hot command from the collection route in one GET.
        /// </summary>
        public Task<IEnumerable<HotCommand>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(GetList)));
                return client.Get<IEnumerable<HotCommand>>(globalData.Operator.ServerUrl, "WebServices/HotCommands", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation gives an empty array typed as IEnumerable, so this path never
                // yields null.
                return Task.FromResult(Array.Empty<HotCommand>().AsEnumerable<HotCommand>());
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(GetList)));
                throw;
            }
        }

        /// <summary>
        /// PUT goes to the collection route; the command's identity travels only in the JSON body.
        /// </summary>
        public Task Update(HotCommand command, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Update)) + "(" + command.ToJson() + ")");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/HotCommands", command, cancellationToken: token);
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
        /// The ID is appended to the path, e.g. ID 42 targets WebServices/HotCommands/42.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Delete)) + $"({ID})");
                return client.Delete(globalData.Operator.ServerUrl, "WebServices/HotCommands/" + ID, cancellationToken: token);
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
        /// Reads a string from the per-ID sub-route, e.g. ID 5 requests
        /// WebServices/HotCommands/5/CheckForDelete.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(CheckForDelete)) + $"({ID})");
                // Replaces the two-character sequences backslash-r and backslash-n with real
                // carriage return and line feed, so one\ntwo with a literal backslash becomes two
                // lines. A null reply makes Replace throw, and the general catch below logs and
                // rethrows that exception.
                return (await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/HotCommands/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false)).Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException)
            {
                // Because the method awaits the request, cancellation during the request is caught
                // here and gives an empty string.
                return string.Empty;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(CheckForDelete)) + $"({ID})");
                throw;
            }
        }
    }
}
