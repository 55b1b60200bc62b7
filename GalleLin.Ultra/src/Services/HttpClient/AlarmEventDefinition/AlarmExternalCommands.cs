/*
 * Reads and replaces the list of external alarm commands on the operator's server through the
 * WebServices/AlarmExternalCommands address: GetList uses GET and Save uses PUT. Each call logs
 * its start, turns a cancellation into a quiet result, and logs and rethrows any other error.
 */
using GalleLin.Common;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.AlarmEventDefinition
{
    public class AlarmExternalCommands : IAlarmExternalCommands
    {
        private readonly ILoggerAdapter<AlarmExternalCommands> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public AlarmExternalCommands(ILoggerAdapter<AlarmExternalCommands> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// The request is awaited, so these catch blocks see a cancellation or failure while it
        /// runs: a cancellation gives an empty list and a failure is logged and rethrown.
        /// </summary>
        public async Task<IEnumerable<AlarmExternalCommand>> GetList(System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // No session entry is sent here, unlike the sound and settings calls.
                return await client.Get<IEnumerable<AlarmExternalCommand>>(globalData.Operator.ServerUrl, $"WebServices/AlarmExternalCommands", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {

                // Array.Empty returns a shared zero-length array; the cast only matches the
                // declared return type.
                return (IEnumerable<AlarmExternalCommand>)Array.Empty<AlarmExternalCommand>();
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// Sends the whole collection in one PUT and logs it as JSON, both before the request and
        /// again on failure. A cancellation completes without an error, so the caller cannot tell
        /// whether the server applied the change.
        /// </summary>
        public async Task Save(IEnumerable<AlarmExternalCommand> commands, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({commands.ToJson()})");
                await client.Put(globalData.Operator.ServerUrl, $"WebServices/AlarmExternalCommands", commands, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({commands.ToJson()})");
                throw;
            }
        }
    }
}
