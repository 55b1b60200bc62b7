/*
 * Fetches the alarm event settings from the operator's server at
 * WebServices/AlarmEventDefinitions/AlarmEventSettings, sending the session ID in a dictionary
 * with the request. A cancellation gives a new, default-constructed settings object. Any other
 * failure is logged with the session ID and rethrown.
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
    public class AlarmEventSettings : IAlarmEventSettings
    {
        private readonly ILoggerAdapter<AlarmEventSettings> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public AlarmEventSettings(ILoggerAdapter<AlarmEventSettings> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public async Task<ClientCommon.WebServiceModels.AlarmEventSettings> Get(string SessionID = null, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({SessionID})");
                // A null session ID is sent as an empty string, so the SessionID entry is always
                // present, unlike in AlarmSounds, which leaves it out.
                return await client.Get<ClientCommon.WebServiceModels.AlarmEventSettings>(globalData.Operator.ServerUrl, $"WebServices/AlarmEventDefinitions/AlarmEventSettings", new Dictionary<string, string> { { "SessionID", SessionID ?? string.Empty } }, token);
            }
            catch(OperationCanceledException)
            {
                // Callers get an object with default values rather than null, so they cannot tell
                // a cancelled fetch from a reply that held only defaults.
                return new ClientCommon.WebServiceModels.AlarmEventSettings();
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({SessionID})");
                throw;
            }
        }
    }
}
