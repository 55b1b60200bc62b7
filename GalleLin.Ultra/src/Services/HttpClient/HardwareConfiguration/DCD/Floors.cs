/*
 * Client-side wrapper for the server's DCD floor web service on WebServices/Hardware/DCD/Floors,
 * with add, list, update, delete and get-by-ID calls. Each method logs, then returns the
 * IHttpClient task unawaited, rooted at the operator's current server URL. As in ElevatorCars, Add
 * reads an int back from the POST and Update uses the non-generic Put, so it returns no value.
 * Cancellation caught here becomes a fallback value; any other exception is logged and rethrown.
 */
namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD
{
    using ClientCommon.WebServiceModels.DCD;
    using GalleLin.Common;
    using GalleLin.Common.Interfaces;
    using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
    using GalleLin.Ultra.Models;

    public class Floors : IFloors
    {
        private readonly ILoggerAdapter<Floors> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public Floors(ILoggerAdapter<Floors> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public Task<int> Add(DCDFloor floor, CancellationToken token = default)
        {
            // Only synchronous exceptions from starting the request are caught; errors inside the
            // returned task go to whoever awaits it.
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({floor.ToJson()})");
                // The response body is read as an int rather than as the stored floor.
                return this.client.Post<int>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Floors",
                    floor, null, token);
            }
            catch (OperationCanceledException)
            {
                // int.MaxValue is produced here on cancellation; it is not a value returned by the
                // server.
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({floor.ToJson()})");
                throw;
            }
        }

        public Task<IEnumerable<DCDFloor>> GetList(CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<IEnumerable<DCDFloor>>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Floors",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                // An empty array wrapped as IEnumerable, so the cancellation path never returns
                // null.
                return Task.FromResult(new DCDFloor[] { }.AsEnumerable());
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}");
                throw;
            }
        }

        public Task Update(DCDFloor floor, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({floor.ToJson()})");
                // No ID in the path; the floor itself, sent as the body, identifies the record to
                // update.
                return this.client.Put(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Floors",
                    floor, null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({floor.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({ID})");
                // For example, ID 5 becomes WebServices/Hardware/DCD/Floors/5.
                return this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Floors/{ID}",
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

        public Task<DCDFloor> Get(int ID, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<DCDFloor>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Floors/{ID}",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                // A default-constructed floor is returned on cancellation.
                return Task.FromResult(new DCDFloor());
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
