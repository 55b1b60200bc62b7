/*
 * Gives the app HTTP access to Mercury reader technology records on the operator's server, under
 * WebServices/Hardware/Mercury/ReaderTechnologies. Every method logs its call, reads the base
 * address from GlobalData.Operator.ServerUrl, and forwards a GET, POST, PUT or DELETE through
 * IHttpClient. CheckForDelete awaits its request and post-processes the text reply, while the
 * other methods return the client's task directly. A cancellation caught by a method yields a
 * fallback value, and other caught exceptions are logged and rethrown. The class holds only
 * injected references, so calls are independent of each other.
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
    public class ReaderTechnologies : IReaderTechnologies
    {
        #region Declarations

        private readonly ILoggerAdapter<ReaderTechnologies> logger;
        private readonly IHttpClient                        client;
        /// <summary>
        /// Consulted on every call, which keeps requests pointed at whatever server the current
        /// operator is set to.
        /// </summary>
        private readonly GlobalData                         globalData;

        #endregion

        #region Constructors

        public ReaderTechnologies(ILoggerAdapter<ReaderTechnologies> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion

        #region Interface implementations

        #region IReaderTechnologies implementations

        /// <summary>
        /// Creates a reader technology by POST and passes back the server's int reply. The argument
        /// is named Controller but carries a MercuryReaderTechnology. The catch blocks only see
        /// exceptions thrown synchronously, since the task is returned without being awaited.
        /// </summary>
        public Task<int> Add(MercuryReaderTechnology Controller, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Controller.ToJson() + ")");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/ReaderTechnologies", Controller, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // On a cancellation caught here the result is int.MaxValue, so any caller has to
                // test for it before using the value.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Controller.ToJson() + ")");
                // Rethrowing with a bare throw keeps the original stack trace for callers further
                // up.
                throw;
            }
        }

        /// <summary>
        /// Fetches the server's delete-check message for the given technology ID. Awaiting the
        /// request inside the try lets these handlers also catch failures that happen after the
        /// request has started.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("CheckForDelete")}({ID})");
                string result = await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/ReaderTechnologies/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false);
                // Swaps each literal backslash-r and backslash-n pair for the real character, so a
                // message sent as Used by\nreader 2 shows on two lines. If the reply is null,
                // Replace throws and the general handler logs and rethrows.
                return result.Replace(@"\r", "\r").Replace(@"\n", "\n");
            }
            catch (OperationCanceledException)
            {
                // Cancellation returns an empty string, which callers receive just as they would a
                // blank reply.
                return string.Empty;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, $"{this.GetFullName("CheckForDelete")}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Deletes through the item route; ID 5 maps to
        /// WebServices/Hardware/Mercury/ReaderTechnologies/5.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("Delete")}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/ReaderTechnologies/{ID}", cancellationToken: token);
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
        /// Reads the reader technology list from the collection route. A cancellation caught here
        /// gives an empty array so callers can still loop over the result.
        /// </summary>
        public Task<IEnumerable<MercuryReaderTechnology>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(this.GetFullName("GetList"));
                return client.Get<IEnumerable<MercuryReaderTechnology>>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/ReaderTechnologies", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // The explicit cast lets Task.FromResult build a
                // Task<IEnumerable<MercuryReaderTechnology>>; an array-typed task would not match
                // the return type.
                return Task.FromResult(Array.Empty<MercuryReaderTechnology>() as IEnumerable<MercuryReaderTechnology>);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, this.GetFullName("GetList"));
                throw;
            }
        }

        /// <summary>
        /// Updates by PUT of the whole object to the collection route. With no ID in the URL, the
        /// body alone tells the server which record to change.
        /// </summary>
        public Task Update(MercuryReaderTechnology Controller, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Controller.ToJson() + ")");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/ReaderTechnologies", Controller, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled update finishes as a completed task, the same as one that succeeded.
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Controller.ToJson() + ")");
                throw;
            }
        }

        #endregion
        #endregion
    }
}
