/*
 * Internal, read-only client that fetches the list of DCD inputs from
 * WebServices/Hardware/DCD/Inputs on the operator's current server URL, using the same
 * log-then-return-task pattern as the other DCD clients here.
 */
namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD
{
    using ClientCommon.WebServiceModels.DCD;
    using GalleLin.Common;
    using GalleLin.Common.Interfaces;
    using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
    using GalleLin.Ultra.Models;

    internal class InputOutputs : IInputOutputs
    {
        private readonly ILoggerAdapter<InputOutputs> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public InputOutputs(ILoggerAdapter<InputOutputs> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public Task<IEnumerable<DCDInput>> GetInputs(CancellationToken token = default)
        {
            // The task is returned unawaited, so only exceptions thrown while starting the request
            // are caught here.
            try
            {
                this.logger.LogInformation($"{this.GetFullName()}");
                return this.client.Get<IEnumerable<DCDInput>>(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Inputs",
                    null, token);
            }
            catch (OperationCanceledException)
            {
                // On cancellation an empty sequence is returned instead of null.
                return Task.FromResult(new DCDInput[] { }.AsEnumerable());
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
