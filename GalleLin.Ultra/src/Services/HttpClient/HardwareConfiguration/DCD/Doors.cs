/*
 * Client-side wrapper for the server's DCD door web service. Each method logs the call, then sends
 * one HTTP request through the injected IHttpClient to a route under
 * WebServices/Hardware/DCD/Doors, rooted at the current operator's server URL. Create and update
 * send the door as the body and return the door object the server sends back. Single-item read and
 * delete put the ID in the path, and the schedule lookup uses a fixed sub-route. All six methods
 * share one shape: the client task is returned unawaited, a cancellation caught here gives a
 * fallback result, and any other exception is logged and rethrown.
 */
namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD
{
    using ClientCommon.WebServiceModels;
    using ClientCommon.WebServiceModels.DCD;
    using GalleLin.Common;
    using GalleLin.Common.Interfaces;
    using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
    using GalleLin.Ultra.Models;

    public class Doors : IDoors
    {
        private readonly ILoggerAdapter<Doors> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        /// <summary>
        /// The server URL is read through this object on every request, so a change to the
        /// operator's ServerUrl applies from the next call on.
        /// </summary>
        private readonly GlobalData globalData;

        public Doors(ILoggerAdapter<Doors> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public Task<DCDDoor> Add(DCDDoor door, CancellationToken token = default)
        {
            // The client task is returned without await, so these handlers only see exceptions
            // raised while the request is being started. A failure or cancellation inside the
            // returned task surfaces at the caller's await instead.
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({door.ToJson()})");
                return this.client.Post<DCDDoor>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Doors",
                    door, null, token);
            }
            catch (OperationCanceledException)
            {
                // On cancellation the caller gets back the same door instance it passed in, not a
                // server copy.
                return Task.FromResult(door);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({door.ToJson()})");
                // A bare throw keeps the original stack trace after the error has been logged.
                throw;
            }
        }

        public Task<IEnumerable<DCDDoor>> GetList(CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<IEnumerable<DCDDoor>>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Doors",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                // An empty sequence rather than null, so callers can enumerate the result on this
                // path without a null check.
                return Task.FromResult(new DCDDoor[] { }.AsEnumerable());
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}");
                throw;
            }
        }

        public Task<DCDDoor> Update(DCDDoor door, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({door.ToJson()})");
                // PUT goes to the collection route with no ID in the path, so the door's identity
                // has to travel in the body.
                return this.client.Put<DCDDoor>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Doors",
                    door, null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(door);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}({door.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}({ID})");
                // The ID is interpolated into the path; for example, ID 7 becomes
                // WebServices/Hardware/DCD/Doors/7.
                return this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Doors/{ID}",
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

        public Task<DCDDoor> Get(int ID, CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<DCDDoor>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Doors/{ID}",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                // A new default-constructed door is returned on cancellation, so the result is
                // never null on this path.
                return Task.FromResult(new DCDDoor());
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex,
                    $"{this.GetFullName()}");
                throw;
            }
        }

        public Task<IEnumerable<DoorSchedule>> GetSchedules(CancellationToken token = default)
        {
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                // ForSchedules is a fixed sub-route of the door collection and is read as
                // DoorSchedule items, not DCDDoor.
                return this.client.Get<IEnumerable<DoorSchedule>>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Doors/ForSchedules",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(new DoorSchedule[] { }.AsEnumerable());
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
