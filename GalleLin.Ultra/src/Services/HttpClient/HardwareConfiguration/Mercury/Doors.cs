/*
 * Sends Mercury door requests to WebServices/Hardware/Mercury/Doors on the server named by
 * GlobalData.Operator.ServerUrl, which is read again on each call. Each method logs the call, with
 * any door serialized as JSON, and returns the IHttpClient task without awaiting it. As a result,
 * these handlers only see exceptions thrown while a request is being started. A cancellation
 * caught at that point becomes a neutral result. Other exceptions are logged with the same text
 * and rethrown.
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
    /// The method bodies use the readonly fields below, which are filled from these constructor
    /// parameters and hide them by name.
    /// </summary>
    public class Doors(ILoggerAdapter<Doors> logger, IHttpClient client, GlobalData globalData) : IDoors
    {
        #region Public Methods

        /// <summary>
        /// The server's reply to the POST is the integer returned to the caller. The door object
        /// passed in is not changed.
        /// </summary>
        public Task<int> Add(MercuryDoor Door, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({Door.ToJson()})");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Doors",
                    Door, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A synchronous cancellation completes with int.MaxValue rather than a door ID.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({Door.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // The ID is placed in the path, so deleting door 7 sends DELETE to
                // WebServices/Hardware/Mercury/Doors/7.
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Doors/{ID}",
                    cancellationToken: token);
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

        public Task<IEnumerable<MercuryDoor>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return client.Get<IEnumerable<MercuryDoor>>(globalData.Operator.ServerUrl,
                    "WebServices/Hardware/Mercury/Doors", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Casting the empty array gives Task.FromResult the same element type that the
                // method declares, so cancellation returns an empty sequence instead of null.
                return Task.FromResult(Array.Empty<MercuryDoor>() as IEnumerable<MercuryDoor>);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        public Task Update(MercuryDoor Door, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({Door.ToJson()})");
                // Update sends the whole door to the collection route. The server finds the record
                // from data inside the object.
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Doors",
                    Door, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // When cancellation is caught, the update is reported as finished even though no
                // request was made.
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({Door.ToJson()})");
                throw;
            }
        }

        #endregion

        #region Fields

        private readonly IHttpClient client = client;
        private readonly GlobalData globalData = globalData;
        private readonly ILoggerAdapter<Doors> logger = logger;

        #endregion
    }
}
