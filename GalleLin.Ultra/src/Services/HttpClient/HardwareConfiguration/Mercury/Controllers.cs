/*
 * Sends Mercury controller requests to the operator's server under the
 * WebServices/Hardware/Mercury/Controllers route: add, delete check, delete, list and update. Each
 * method logs its call, with any controller serialized as JSON, and then hands the request to the
 * injected IHttpClient. The server URL is read from the shared GlobalData on every call, so a
 * change to GlobalData.Operator takes effect on the next request. An OperationCanceledException
 * caught here becomes a neutral result. Any other exception is logged with the same text and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.Mercury
{
    /// <summary>
    /// The constructor parameters are copied into the readonly fields at the end of the class. In
    /// the method bodies those fields hide the parameters of the same name, so every call uses the
    /// fields.
    /// </summary>
    public class Controllers(ILoggerAdapter<Controllers> logger, IHttpClient client, GlobalData globalData)
        : IControllers
    {
        #region Public Methods

        /// <summary>
        /// The POST task is returned without being awaited. Only exceptions thrown while the
        /// request is being started reach these handlers; a later cancellation or failure comes out
        /// of the returned task, and this method does not log it.
        /// </summary>
        public Task<int> Add(MercuryController Controller, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({Controller.ToJson()})");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Controllers",
                    Controller, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancellation caught here completes with int.MaxValue rather than a
                // server-assigned ID.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({Controller.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// This is the only awaited method in the class, so a cancellation raised while the GET is
        /// in flight is also caught below.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                var result =
                    await client.Get<string>(globalData.Operator.ServerUrl,
                        $"WebServices/Hardware/Mercury/Controllers/{ID}/CheckForDelete", cancellationToken: token)!
                        .ConfigureAwait(false);
                // The server text carries line breaks as two-character escapes. For example, a
                // reply holding a backslash followed by n is returned with a real newline in that
                // place, and the same happens for a backslash followed by r.
                return result.Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException)
            {
                // On cancellation the caller receives an empty string instead of a message.
                return string.Empty;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // The DELETE task is returned unawaited, so only a synchronous cancellation
                // becomes the completed task below.
                return client.Delete(globalData.Operator.ServerUrl,
                    $"WebServices/Hardware/Mercury/Controllers/{ID}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public Task<IEnumerable<MercuryController>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return client.Get<IEnumerable<MercuryController>>(globalData.Operator.ServerUrl,
                    "WebServices/Hardware/Mercury/Controllers", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancellation caught here yields an empty sequence, not null, so callers can
                // enumerate the result without checking it.
                return Task.FromResult(Array.Empty<MercuryController>() as IEnumerable<MercuryController>);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        public Task Update(MercuryController Controller, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({Controller.ToJson()})");
                // The whole controller goes in the body of a PUT to the collection route. The ID
                // travels inside the object, not in the path.
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Controllers",
                    Controller, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({Controller.ToJson()})");
                throw;
            }
        }

        #endregion

        #region Fields

        private readonly IHttpClient client = client;
        private readonly GlobalData globalData = globalData;
        private readonly ILoggerAdapter<Controllers> logger = logger;

        #endregion
    }
}
