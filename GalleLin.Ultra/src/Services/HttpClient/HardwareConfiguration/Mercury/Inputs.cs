/*
 * Sends create, read, update and delete requests for Mercury input records to the operator's
 * server over HTTP, with one route per operation under WebServices/Hardware/Mercury/Inputs. Each
 * method logs the call, builds its route, reads the server base address from the shared
 * GlobalData, and hands the request to the injected IHttpClient. A cancellation caught by a method
 * becomes a neutral result instead of an exception, and any other caught exception is logged and
 * rethrown. The class keeps no mutable state, so its methods can be called in any order.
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
    public class Inputs : IInputs
    {
        #region Declarations

        private readonly ILoggerAdapter<Inputs> logger;
        private readonly IHttpClient            client;
        /// <summary>
        /// Read on every request rather than copied at construction, so a change to
        /// Operator.ServerUrl applies from the next call on.
        /// </summary>
        private readonly GlobalData             globalData;

        #endregion

        #region Constructors

        public Inputs(ILoggerAdapter<Inputs> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion

        #region Interface implementations

        #region IInputs implementations

        /// <summary>
        /// Posts the input and yields the int the server replies with. Because the method is not
        /// async, its catch blocks see only exceptions thrown while the request is being started. A
        /// fault or cancellation inside the returned task reaches the caller's await unchanged.
        /// </summary>
        public Task<int> Add(MercuryInput Input, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Input.ToJson() + ")");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Inputs", Input, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields int.MaxValue instead of throwing, so callers should check
                // for it before using the result as a value from the server.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Input.ToJson() + ")");
                // A bare throw keeps the original stack trace after the error has been logged.
                throw;
            }
        }

        /// <summary>
        /// Asks the server whether the record may be deleted and returns its text reply. Because
        /// this method is async and awaits the call, its handlers also catch cancellations and
        /// errors raised while the request is in flight.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("CheckForDelete")}({ID})");
                string result = await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Inputs/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false);
                // Turns the two-character sequences backslash-r and backslash-n into a real
                // carriage return and line feed, so a reply of Line A\nLine B becomes two lines. A
                // null reply makes Replace throw, and the general handler logs and rethrows that
                // exception.
                return result.Replace(@"\r", "\r").Replace(@"\n", "\n");
            }
            catch (OperationCanceledException)
            {
                // Cancellation gives an empty string, so callers cannot tell it apart from a reply
                // that has no text.
                return string.Empty;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, $"{this.GetFullName("CheckForDelete")}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Sends a DELETE to the item route; for example, ID 12 targets
        /// WebServices/Hardware/Mercury/Inputs/12.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("Delete")}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Inputs/{ID}", cancellationToken: token);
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
        /// Fetches the input list from the collection route. On a cancellation caught here it
        /// returns an empty array, so callers can enumerate the result without a null check.
        /// </summary>
        public Task<IEnumerable<MercuryInput>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(this.GetFullName("GetList"));
                return client.Get<IEnumerable<MercuryInput>>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Inputs", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // The cast is needed because Task.FromResult would otherwise produce a
                // Task<MercuryInput[]>, which does not convert to Task<IEnumerable<MercuryInput>>.
                return Task.FromResult(Array.Empty<MercuryInput>() as IEnumerable<MercuryInput>);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, this.GetFullName("GetList"));
                throw;
            }
        }

        /// <summary>
        /// Sends the whole object with PUT to the collection route. The route carries no ID, so
        /// only the body can identify the record.
        /// </summary>
        public Task Update(MercuryInput Input, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Input.ToJson() + ")");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Inputs", Input, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Completes quietly on cancellation, so the caller sees the same finished task as
                // after a successful update.
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Input.ToJson() + ")");
                throw;
            }
        }

        #endregion
        #endregion
    }
}
