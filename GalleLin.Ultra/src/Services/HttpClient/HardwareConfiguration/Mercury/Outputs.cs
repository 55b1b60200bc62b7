/*
 * Carries out the same HTTP calls for Mercury output records under
 * WebServices/Hardware/Mercury/Outputs: add, delete check, delete, list and update. Each method
 * logs first, then joins the operator's current server address with a fixed or ID-bearing route
 * and passes the request to IHttpClient. Cancellations caught by a method are swapped for a
 * harmless result: int.MaxValue, an empty string, an empty list or a completed task. Other caught
 * exceptions are logged with the call's details and rethrown. No call depends on an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.Mercury
{
    //+:cnd:noEmit
    //+:cnd:noProcess
    public class Outputs : IOutputs
    {
        #region Declarations

        private readonly ILoggerAdapter<Outputs> logger;
        private readonly IHttpClient             client;
        /// <summary>
        /// Not cached: Operator.ServerUrl is read again on each request, so switching servers takes
        /// effect on the next call.
        /// </summary>
        private readonly GlobalData              globalData;

        #endregion

        #region Constructors

        public Outputs(ILoggerAdapter<Outputs> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion

        #region Interface implementations

        #region IOutputs implementations

        /// <summary>
        /// Posts the output record and returns the int that the server sends back. This method is
        /// not async, so the try block covers only the start of the request. Errors that surface
        /// later inside the task skip these handlers and reach whoever awaits it.
        /// </summary>
        public Task<int> Add(MercuryOutput Output, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Output.ToJson() + ")");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Outputs", Output, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled add returns int.MaxValue rather than throwing. Callers must filter
                // this value before treating it as a reply.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Output.ToJson() + ")");
                throw;
            }
        }

        /// <summary>
        /// Returns the server's text answer on whether output ID may be deleted. Because the call
        /// is awaited, cancellation or failure at any stage of the request lands in the handlers
        /// below.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("CheckForDelete")}({ID})");
                string result = await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Outputs/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false);
                // The server's reply holds escaped line breaks as the literal characters backslash
                // plus r or n; these are replaced with real control characters. For example,
                // A\r\nB turns into A, CR LF, B. A null reply throws inside Replace and is logged
                // and rethrown.
                return result.Replace(@"\r", "\r").Replace(@"\n", "\n");
            }
            catch (OperationCanceledException)
            {
                // An empty string stands in for cancellation, the same value an empty server
                // answer would give.
                return string.Empty;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, $"{this.GetFullName("CheckForDelete")}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Issues a DELETE on the output's own route, built as Outputs/{ID}; for example, ID 7
        /// gives WebServices/Hardware/Mercury/Outputs/7.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("Delete")}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Outputs/{ID}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, $"{this.GetFullName("Delete")}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Gets the outputs from the collection route. A cancellation caught here produces an empty
        /// sequence rather than null.
        /// </summary>
        public Task<IEnumerable<MercuryOutput>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(this.GetFullName("GetList"));
                return client.Get<IEnumerable<MercuryOutput>>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Outputs", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Without the cast, Task.FromResult would infer the array type, and
                // Task<MercuryOutput[]> cannot be returned as Task<IEnumerable<MercuryOutput>>.
                return Task.FromResult(Array.Empty<MercuryOutput>() as IEnumerable<MercuryOutput>);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, this.GetFullName("GetList"));
                throw;
            }
        }

        /// <summary>
        /// Sends the full output object with PUT to the collection route. Since the URL has no ID,
        /// the server can find the record only from the body.
        /// </summary>
        public Task Update(MercuryOutput Output, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Output.ToJson() + ")");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Outputs", Output, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancellation caught here ends as an ordinary completed task, with no sign that
                // the update was skipped.
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Output.ToJson() + ")");
                throw;
            }
        }

        #endregion
        #endregion
    }
}
