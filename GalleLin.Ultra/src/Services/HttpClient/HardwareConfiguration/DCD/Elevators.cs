/*
 * Client-side wrapper for the server's DCD elevator web service on
 * WebServices/Hardware/DCD/Elevators, with add, list, update, delete and get-by-ID calls. Each
 * method logs, then returns the IHttpClient task unawaited, against the current operator's server
 * URL. Add and Update send the elevator as the body and read a DCDElevator back, following the
 * same pattern as Doors. Cancellation caught here gives a fallback value; other exceptions are
 * logged and rethrown.
 */
namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD
{
    using ClientCommon.WebServiceModels.DCD;
    using GalleLin.Common;
    using GalleLin.Common.Interfaces;
    using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
    using GalleLin.Ultra.Models;

    public class Elevators : IElevators
    {
        private readonly ILoggerAdapter<Elevators> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public Elevators(ILoggerAdapter<Elevators> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public Task<DCDElevator> Add(DCDElevator elevator, CancellationToken token = default)
        {
            // The task is returned without await, so this try only covers the synchronous start of
            // the request. Faults inside the returned task reach the caller's await.
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({elevator.ToJson()})");
                return this.client.Post<DCDElevator>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Elevators",
                    elevator, null, token);
            }
            catch (OperationCanceledException)
            {
                // On cancellation the caller receives the same elevator instance it passed in.
                return Task.FromResult(elevator);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({elevator.ToJson()})");
                throw;
            }
        }

        public Task<IEnumerable<DCDElevator>> GetList(CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<IEnumerable<DCDElevator>>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Elevators",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                // An empty sequence instead of null, so the caller can iterate the result on the
                // cancellation path.
                return Task.FromResult(new DCDElevator[] { }.AsEnumerable());
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}");
                throw;
            }
        }

        public Task<DCDElevator> Update(DCDElevator elevator, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({elevator.ToJson()})");
                // The PUT targets the collection route with no ID, so the elevator's identity must
                // be in the body.
                return this.client.Put<DCDElevator>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Elevators",
                    elevator, null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(elevator);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({elevator.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({ID})");
                // For example, ID 3 becomes WebServices/Hardware/DCD/Elevators/3.
                return this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Elevators/{ID}",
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

        public Task<DCDElevator> Get(int ID, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<DCDElevator>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Elevators/{ID}",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                // A new default DCDElevator is returned on cancellation rather than null.
                return Task.FromResult(new DCDElevator());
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
