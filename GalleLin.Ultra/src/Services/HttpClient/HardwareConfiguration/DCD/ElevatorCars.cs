/*
 * Client-side wrapper for the server's DCD elevator car web service, with add, list, update,
 * delete and get-by-ID calls on WebServices/Hardware/DCD/ElevatorCars. Each method logs its
 * arguments, then returns the IHttpClient task unawaited, against the operator's current server
 * URL. Cancellation caught here turns into a fallback value; other exceptions are logged and
 * rethrown. Unlike Doors and Elevators, Add reads back an int and Update returns no value.
 */
namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD
{
    using ClientCommon.WebServiceModels.DCD;
    using GalleLin.Common;
    using GalleLin.Common.Interfaces;
    using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
    using GalleLin.Ultra.Models;

    public class ElevatorCars : IElevatorCars
    {
        private readonly ILoggerAdapter<ElevatorCars> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public ElevatorCars(ILoggerAdapter<ElevatorCars> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public Task<int> Add(DCDElevatorCar ElevatorCar, CancellationToken token = default)
        {
            // Only exceptions thrown before the client hands back its task are caught here;
            // anything raised while the request runs reaches the caller's await.
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({ElevatorCar.ToJson()})");
                // The car is posted as the body and the response is read as an int, not as a
                // DCDElevatorCar.
                return this.client.Post<int>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/ElevatorCars",
                    ElevatorCar, null, token);
            }
            catch (OperationCanceledException)
            {
                // int.MaxValue comes from this method, not from the server, when cancellation is
                // caught at this point.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({ElevatorCar.ToJson()})");
                throw;
            }
        }

        public Task<IEnumerable<DCDElevatorCar>> GetList(CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<IEnumerable<DCDElevatorCar>>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/ElevatorCars",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(new DCDElevatorCar[] { }.AsEnumerable());
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}");
                throw;
            }
        }

        public Task Update(DCDElevatorCar ElevatorCar, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({ElevatorCar.ToJson()})");
                // The non-generic Put is used, so nothing is read from the response and the task
                // carries no value; the car's identity travels in the body, not the path.
                return this.client.Put(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/ElevatorCars",
                    ElevatorCar, null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({ElevatorCar.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({ID})");
                // The ID is interpolated into the path; for example, ID 12 becomes
                // WebServices/Hardware/DCD/ElevatorCars/12.
                return this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/ElevatorCars/{ID}",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public Task<DCDElevatorCar> Get(int ID, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<DCDElevatorCar>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/ElevatorCars/{ID}",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                // A default-constructed car is returned on cancellation, so this path never yields
                // null.
                return Task.FromResult(new DCDElevatorCar());
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}");
                throw;
            }
        }
    }
}
