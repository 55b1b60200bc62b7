/*
 * Lists, adds, updates and deletes MobileLockOne gateways on the server at
 * WebServices/Hardware/MLO/Gateways, reading the server URL from GlobalData on every call. Each
 * method logs the call, with any gateway serialized as JSON, and passes the IHttpClient task back
 * without awaiting it, so only exceptions raised while a request is being started reach the
 * handlers here. Delete and GetList turn such a cancellation into a completed task or an empty
 * list. Add and Update have no cancellation branch: there a cancellation is logged as an error and
 * rethrown like any other exception.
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
    /// Client of the lock gateways: list, add, update and delete.
    /// </summary>
    public class MobileLockOneGateways : IMobileLockOneGateways
    {
        #region Constructors

        /// <summary>
        /// The dependencies are stored once in the readonly fields and are shared by all four
        /// methods.
        /// </summary>
        public MobileLockOneGateways(ILoggerAdapter<MobileLockOneGateways> logger, IHttpClient client,
            GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion Constructor

        #region Public Methods

        public Task Delete(int id, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({id})");
                // Deleting gateway 3 sends DELETE to WebServices/Hardware/MLO/Gateways/3.
                return client.Delete(globalData.Operator.ServerUrl,
                    $"WebServices/Hardware/MLO/Gateways/{id}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A synchronous cancellation is reported as a finished delete.
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({id})");
                throw;
            }
        }

        public Task<IEnumerable<MobileLockOneGateway>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return client.Get<IEnumerable<MobileLockOneGateway>>(globalData.Operator.ServerUrl,
                    "WebServices/Hardware/MLO/Gateways", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // AsEnumerable turns the empty array into the IEnumerable type the method returns,
                // so callers get an empty sequence rather than null on cancellation.
                return Task.FromResult(Array.Empty<MobileLockOneGateway>().AsEnumerable());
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
        public Task<int> Add(MobileLockOneGateway gateway, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({gateway.ToJson()})");
                // The gateway object passed in does not receive the ID. The caller has to take it
                // from the returned task.
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/MLO/Gateways", gateway, cancellationToken: token);
            }
            catch (Exception e)
            {
                // The error log names only the method. The gateway JSON appears only in the
                // information log written just before the request.
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// PUTs the whole item.
        /// </summary>
        public Task Update(MobileLockOneGateway gateway, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({gateway.ToJson()})");
                // The whole gateway goes to the collection route, so the record to change is found
                // from data inside the object.
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/MLO/Gateways", gateway, cancellationToken: token);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        #endregion

        #region Fields

        private readonly IHttpClient client;
        private readonly GlobalData globalData;
        private readonly ILoggerAdapter<MobileLockOneGateways> logger;

        #endregion
    }
}
