/*
 * Provides create, check, delete, list and update calls over HTTP for Mercury reader records at
 * WebServices/Hardware/Mercury/Readers on the operator's server. The MercuryReader type comes from
 * the ViewModels namespace imported here rather than from the web service models. Each call logs
 * itself, takes the server address from GlobalData, and forwards to IHttpClient. A cancellation
 * caught by a method is mapped to a fallback result, and other caught exceptions are logged and
 * rethrown. The methods share only injected references and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.Mercury
{
    //+:cnd:noEmit
    //+:cnd:noProcess
    public class Readers : IReaders
    {
        #region Declarations

        private readonly ILoggerAdapter<Readers> logger;
        private readonly IHttpClient             client;
        /// <summary>
        /// Its Operator.ServerUrl is looked up per request, so each call targets the server that is
        /// current at that moment.
        /// </summary>
        private readonly GlobalData              globalData;

        #endregion

        #region Constructors

        public Readers(ILoggerAdapter<Readers> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion

        #region Interface implementations

        #region IReaders implementations

        /// <summary>
        /// Posts the reader and returns the server's int reply. Because the method returns the
        /// client's task without awaiting it, exceptions raised after the request starts bypass
        /// both catch blocks.
        /// </summary>
        public Task<int> Add(MercuryReader Reader, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Reader.ToJson() + ")");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Readers", Reader, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // int.MaxValue marks a cancellation caught here, and callers need to recognise it
                // rather than store it as a reply.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Reader.ToJson() + ")");
                throw;
            }
        }

        /// <summary>
        /// Retrieves the server's text on whether the reader can be deleted. Because the request is
        /// awaited, cancellation and errors from the whole round trip are handled below.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("CheckForDelete")}({ID})");
                string result = await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Readers/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false);
                // Literal backslash-r and backslash-n sequences in the reply become real CR and LF
                // characters, so Cannot delete\nin use prints on two lines. A null reply makes
                // Replace throw, and that exception is logged and rethrown.
                return result.Replace(@"\r", "\r").Replace(@"\n", "\n");
            }
            catch (OperationCanceledException)
            {
                // An empty string is returned for cancellation, so callers see it the same way as
                // an empty answer.
                return string.Empty;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, $"{this.GetFullName("CheckForDelete")}({ID})");
                throw;
            }
        }

        /// <summary>
        /// The ID is appended to the route, so ID 3 calls DELETE
        /// WebServices/Hardware/Mercury/Readers/3.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("Delete")}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Readers/{ID}", cancellationToken: token);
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
        /// Loads the readers from the collection route. A cancellation caught here returns an empty
        /// array instead of null, so enumeration stays valid.
        /// </summary>
        public Task<IEnumerable<MercuryReader>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(this.GetFullName("GetList"));
                return client.Get<IEnumerable<MercuryReader>>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Readers", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // The as cast makes the array an IEnumerable<MercuryReader> before Task.FromResult
                // wraps it, which the return type requires.
                return Task.FromResult(Array.Empty<MercuryReader>() as IEnumerable<MercuryReader>);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, this.GetFullName("GetList"));
                throw;
            }
        }

        /// <summary>
        /// Sends the full reader by PUT to the collection route. The URL has no ID, so the body is
        /// what identifies the record.
        /// </summary>
        public Task Update(MercuryReader Reader, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Reader.ToJson() + ")");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Readers", Reader, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancellation caught here returns a completed task, so callers cannot tell from
                // the task that no update was sent.
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Reader.ToJson() + ")");
                throw;
            }
        }

        #endregion
        #endregion
    }
}
