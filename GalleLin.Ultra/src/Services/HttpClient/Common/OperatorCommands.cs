/*
 * Sends operator commands to the server and reads back command lists and command results, each
 * through one IHttpClient call against globalData.Operator.ServerUrl. GetList is async and awaits
 * its request, so cancellation during that request is caught; the other methods return the
 * client's task directly. There are three send paths: a single CommandMessage with optional query
 * parameters, a CommandMessageMultiply object, and a sequence of CommandMessage posted to a
 * separate api route. GetResult posts a message and gets an OperatorCommandResult back.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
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
    public class OperatorCommands : IOperatorCommands
    {
        private readonly ILoggerAdapter<OperatorCommands> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public OperatorCommands(ILoggerAdapter<OperatorCommands> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }
        /// <summary>
        /// SessionID is optional: when it is null or empty no query parameters are sent, otherwise
        /// it becomes the single SessionID query parameter.
        /// </summary>
        public async Task<List<OperatorCommand>> GetList(string? SessionID = null, CancellationToken token = default)
        {
            try
            {
                // A null SessionID concatenates as an empty string, so the logged suffix is then
                // ().
                logger.LogInformation(Helpers.GetFullName(this, nameof(GetList)) + "(" + SessionID + ")");
                // Stays null rather than empty when there is no session, so the client receives no
                // parameter dictionary at all.
                IDictionary<string, string>? param = null;
                if (!string.IsNullOrEmpty(SessionID))
                {
                    param = new Dictionary<string, string>() {{ "SessionID", SessionID }};

                }
                return await client.Get<List<OperatorCommand>>(globalData.Operator.ServerUrl, "WebServices/OperatorCommand", param, cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields a new empty list, never null.
                return new List<OperatorCommand>();
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(GetList)) + "(" + SessionID + ")");
                throw;
            }
        }

        /// <summary>
        /// The parameters dictionary is passed straight to Post alongside the JSON body; null means
        /// no extra parameters.
        /// </summary>
        public Task SendOperatorCommand(CommandMessage message, IDictionary<string, string>? parameters = null, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(SendOperatorCommand)) + "(" + message.ToJson() + ")");
                return client.Post(globalData.Operator.ServerUrl, "WebServices/OperatorCommand", message, parameters, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(SendOperatorCommand)) + "(" + message.ToJson() + ")");
                throw;
            }
        }

        /// <summary>
        /// Posts one CommandMessageMultiply object to WebServices/OperatorCommand/Multiply, unlike
        /// SendOperatorCommandMultiply, which posts a sequence of separate messages to
        /// api/OperatorControlMultiply.
        /// </summary>
        public Task SendMultiplyOperatorCommand(CommandMessageMultiply message, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(SendMultiplyOperatorCommand)) + "(" + message.ToJson() + ")");
                return client.Post(globalData.Operator.ServerUrl, "WebServices/OperatorCommand/Multiply", message, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(SendMultiplyOperatorCommand)) + "(" + message.ToJson() + ")");
                throw;
            }
        }

        /// <summary>
        /// Sends all the given messages in a single request to a route under api rather than
        /// WebServices.
        /// </summary>
        public Task SendOperatorCommandMultiply(IEnumerable<CommandMessage> messages, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(SendOperatorCommandMultiply)) + "(" + messages.ToJson() + ")");
                return client.Post(globalData.Operator.ServerUrl, "api/OperatorControlMultiply", messages, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(SendOperatorCommandMultiply)) + "(" + messages.ToJson() + ")");
                throw;
            }
        }

        public Task<OperatorCommandResult> GetResult(CommandMessage message, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(GetResult)) + "(" + message.ToJson() + ")");
                // Sends the message as a POST body to WebServices/OperatorCommand/Result and
                // returns the server's OperatorCommandResult.
                return client.Post<OperatorCommandResult>(globalData.Operator.ServerUrl, "WebServices/OperatorCommand/Result", message, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // The cancellation placeholder sets Found to true with an empty Result, so a
                // caller checking Found sees a found, empty result rather than a missing one.
                return Task.FromResult(new OperatorCommandResult() { Found = true, Result = string.Empty });
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(GetResult)) + "(" + message.ToJson() + ")");
                throw;
            }
        }
    }
}
