/*
 * Sends a help question to the operator server's api/UltraHelp route and returns the server's
 * answer, using the ClientCommon.UltraHelp model for both request and reply.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Common
{
    using Helpers = GalleLin.Common.Helpers;
    public class UltraHelp : IUltraHelp
    {
        private readonly ILoggerAdapter<UltraHelp> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public UltraHelp(ILoggerAdapter<UltraHelp> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// The model type is written with its namespace because inside this class the bare name
        /// UltraHelp would mean the class itself.
        /// </summary>
        public async Task<ClientCommon.UltraHelp> GetAnswer(string Question, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(GetAnswer)) + "())");
                // The question goes in the Text property, and the timeout argument is 290000, as
                // for speech recognition.
                return await client.Post<ClientCommon.UltraHelp>(globalData.Operator.ServerUrl, "api/UltraHelp", new ClientCommon.UltraHelp() { Text = Question }, timeout: 290000, cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields an answer with empty Text rather than null.
                return new ClientCommon.UltraHelp() { Text = string.Empty };
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(GetAnswer)));
                throw;
            }
        }
    }
}
