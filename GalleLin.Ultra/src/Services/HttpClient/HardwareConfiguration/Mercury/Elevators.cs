/*
 * Sends Mercury elevator requests to WebServices/Hardware/Mercury/Elevators on the server named by
 * GlobalData.Operator.ServerUrl. Unlike the controller and door clients, Add and Update return a
 * MercuryElevator parsed from the server's reply. Each method logs its call and passes the
 * IHttpClient task back unawaited, so the handlers here only see failures raised while a request
 * is being started. A cancellation caught at that point becomes the caller's own elevator, a
 * completed task or an empty list. Other exceptions are logged and rethrown.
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
    /// The readonly fields below are filled from these constructor parameters and hide them by name
    /// inside the methods.
    /// </summary>
    public class Elevators(ILoggerAdapter<Elevators> logger, IHttpClient client, GlobalData globalData)
        : IElevators
    {
        #region Public Methods

        /// <summary>
        /// The elevator from the server's reply is a separate object from the argument. Callers
        /// should use the returned instance to see any values the server filled in.
        /// </summary>
        public Task<MercuryElevator> Add(MercuryElevator Elevator, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({Elevator.ToJson()})");
                return client.Post<MercuryElevator>(globalData.Operator.ServerUrl,
                    "WebServices/Hardware/Mercury/Elevators", Elevator, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancellation caught here hands back the elevator that was passed in,
                // unchanged. The caller can check by reference whether the result matches its own
                // object.
                return Task.FromResult(Elevator);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({Elevator.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // Deleting elevator 12 sends DELETE to WebServices/Hardware/Mercury/Elevators/12.
                return client.Delete(globalData.Operator.ServerUrl,
                    $"WebServices/Hardware/Mercury/Elevators/{ID}", cancellationToken: token);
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

        public Task<IEnumerable<MercuryElevator>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return client.Get<IEnumerable<MercuryElevator>>(globalData.Operator.ServerUrl,
                    "WebServices/Hardware/Mercury/Elevators", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // When cancellation is caught, the caller receives an empty sequence, not null.
                return Task.FromResult(Array.Empty<MercuryElevator>() as IEnumerable<MercuryElevator>);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// Update uses the typed Put, so the server's copy of the elevator is read back and
        /// returned, just as Add does.
        /// </summary>
        public Task<MercuryElevator> Update(MercuryElevator Elevator, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({Elevator.ToJson()})");
                return client.Put<MercuryElevator>(globalData.Operator.ServerUrl,
                    "WebServices/Hardware/Mercury/Elevators", Elevator, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // As in Add, a cancellation caught here returns the caller's elevator unchanged.
                return Task.FromResult(Elevator);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}({Elevator.ToJson()})");
                throw;
            }
        }

        #endregion

        #region Fields

        private readonly IHttpClient client = client;
        private readonly GlobalData globalData = globalData;
        private readonly ILoggerAdapter<Elevators> logger = logger;

        #endregion
    }
}
