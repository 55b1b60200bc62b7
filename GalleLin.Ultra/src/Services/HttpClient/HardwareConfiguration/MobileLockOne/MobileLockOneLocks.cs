/*
 * Sends list, add, update and delete requests for locks to the server address held in the shared
 * GlobalData operator, under the WebServices/Hardware/MLO/Locks path. Each method logs its call
 * with the name from GetFullName, then hands back the IHttpClient task without awaiting it. Only
 * exceptions thrown before that task exists reach the handlers: a cancellation there becomes a
 * completed or empty result in Delete and GetList, and any other error is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.MobileLockOne
{
    /// <summary>
    /// Client of the locks, built the same way as the gateways client.
    /// </summary>
    public class MobileLockOneLocks : IMobileLockOneLocks
    {
        #region Constructors

        public MobileLockOneLocks(ILoggerAdapter<MobileLockOneLocks> logger, IHttpClient client,
            GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Not async. The catch blocks cover only exceptions thrown before the task is returned, so
        /// cancellation during the request is not swallowed here.
        /// </summary>
        public Task Delete(int id, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({id})");
                // The id goes into the path, so for id 7 the request is DELETE
                // WebServices/Hardware/MLO/Locks/7.
                return client.Delete(globalData.Operator.ServerUrl,
                    $"WebServices/Hardware/MLO/Locks/{id}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({id})");
                throw;
            }
        }

        /// <summary>
        /// Returns the client's task as is. The empty-list fallback below applies only to a
        /// cancellation thrown before that task is created, not to one raised while the response is
        /// awaited.
        /// </summary>
        public Task<IEnumerable<MobileLockOneLock>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return client.Get<IEnumerable<MobileLockOneLock>>(globalData.Operator.ServerUrl,
                    "WebServices/Hardware/MLO/Locks", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // AsEnumerable gives Task<IEnumerable<...>>. Task.FromResult on the bare array
                // would produce the wrong task type.
                return Task.FromResult(Array.Empty<MobileLockOneLock>().AsEnumerable());
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }


        /// <summary>
        /// POSTs the new item; the server answers with its ID.
        /// </summary>
        public Task<int> Add(MobileLockOneLock @lock, CancellationToken token = default)
        {
            try
            {
                // The whole lock is serialized into the log line before the POST, so its content
                // is recorded even if starting the request throws.
                logger.LogInformation($"{this.GetFullName()}({@lock.ToJson()})");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/MLO/Locks", @lock, cancellationToken: token);
            }
            catch (Exception e)
            {
                // There is no separate cancellation catch here, unlike Delete and GetList, so a
                // synchronous OperationCanceledException is logged as an error and rethrown.
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// PUTs the whole item.
        /// </summary>
        public Task Update(MobileLockOneLock @lock, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({@lock.ToJson()})");
                // PUT goes to the collection path with no id in the URL, so the lock's identity
                // travels only in the body.
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/MLO/Locks", @lock, cancellationToken: token);
            }
            catch (Exception e)
            {
                // Same as Add: every synchronous failure, cancellation included, is logged and
                // rethrown.
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set once by the constructor. ServerUrl is read from globalData on each call, so if the
        /// operator's server address changes, the next request uses the new address.
        /// </summary>
        private readonly IHttpClient client;
        private readonly GlobalData globalData;
        private readonly ILoggerAdapter<MobileLockOneLocks> logger;

        #endregion
    }
}
