/*
 * Implements IExTaskManagerServer as a remote proxy. Each operation gets a named gRPC client from
 * the injected factory, turns its arguments into the generated request message (by hand or through
 * AutoMapper), awaits the call and maps the reply back to the shared Common types. Company,
 * version and command calls use CM_ExTask_Client, ExTask commands use EM_Extask_Client, and
 * hardware events use RM_Extask_Client. Every forwarding method wraps its call in the same
 * try/catch, which passes the failure through TryGetException, logs the result under the method's
 * full name and rethrows. Start, Stop, WaitMessage and CancelWaitMessage make no remote call.
 */
using Grpc.Net.ClientFactory;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ControllerManager;
using GalleLin.Grpc.ExTaskManagerServer;
using GalleLin.Grpc.HardwareEventMessageService;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using AutoMapper;
using Duration = Google.Protobuf.WellKnownTypes.Duration;
using Empty = Google.Protobuf.WellKnownTypes.Empty;

namespace GalleLin.GrpcExTaskManagerClient
{
    public class ExTaskManager : IExTaskManagerServer
    {
        private readonly ILoggerAdapter<ExTaskManager> logger;
        /// <summary>
        /// No client instance is kept in a field, so each method asks this factory again for its
        /// named client on every call.
        /// </summary>
        private readonly GrpcClientFactory grpcClientFactory;
        private readonly IMapper mapper;

        public ExTaskManager(ILoggerAdapter<ExTaskManager> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
        {
            this.logger = logger;
            this.grpcClientFactory = grpcClientFactory;
            this.mapper = mapper;
        }
        public Task Start()
        {
            return Task.CompletedTask;
        }
        public Task Stop()
        {
            return Task.CompletedTask;
        }
        public async Task CompanyAdded(int CompanyID)
        {
            try
            {
                // This name must match one registered in AddUltraExTaskManagerClient, where all
                // three names point at the same configured address.
                var client = grpcClientFactory.CreateClient<ControllerManager.ControllerManagerClient>("CM_ExTask_Client");

                await client.CompanyAddedAsync(new CompanyAddedRequest { CompanyID = CompanyID });
            }
            catch(Exception ex)
            {
                // TryGetException may hand back the same exception or a different one, and the
                // reference check below decides how to rethrow.
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                // If nothing was translated, a bare throw rethrows the original with its stack
                // trace intact; otherwise the translated exception is thrown fresh, so its trace
                // starts in this method.
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public async Task CompanyDeleted(int CompanyID)
        {
            try
            {
                var client = grpcClientFactory.CreateClient<ControllerManager.ControllerManagerClient>("CM_ExTask_Client");

                await client.CompanyDeletedAsync(new CompanyDeletedRequest { CompanyID = CompanyID });
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public async Task<Common.ComponentVersion> GetVersion()
        {
            try
            {
                var client = grpcClientFactory.CreateClient<ControllerManager.ControllerManagerClient>("CM_ExTask_Client");

                // The version call takes no arguments, so an empty protobuf message is sent.
                var ret = await client.GetVersionAsync(new Empty());
                
                // AutoMapper converts the generated ComponentVersion into the Common type, using
                // the maps from the profile registered alongside this class.
                return mapper.Map<Grpc.ControllerManager.ComponentVersion, Common.ComponentVersion>(ret);
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public async Task<IList<Common.ComponentVersion>> GetVersions(int CompanyID)
        {
            try
            {
                var client = grpcClientFactory.CreateClient<ControllerManager.ControllerManagerClient>("CM_ExTask_Client");

                var ret = await client.GetVersionsAsync(new GetVersionsRequest { CompanyID = CompanyID });
                // The reply carries its entries in the repeated Versions field, and an empty field
                // yields an empty list.
                return mapper.Map<IEnumerable<Grpc.ControllerManager.ComponentVersion>, List<Common.ComponentVersion>>(ret.Versions);
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public async Task SendCommandMessage(Common.CommandMessage[] commands)
        {
            try
            {
                var client = grpcClientFactory.CreateClient<ControllerManager.ControllerManagerClient>("CM_ExTask_Client");

                // Generated repeated fields such as Commands are get-only, so the mapped commands
                // are appended with AddRange instead of being assigned.
                SendCommandMessageRequest request = new SendCommandMessageRequest();
                request.Commands.AddRange(mapper.Map<Common.CommandMessage[], Grpc.ControllerManager.CommandMessage[]>(commands));

                await client.SendCommandMessageAsync(request);
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public async Task<string> ExecuteExTaskCommandAsync(Common.ExTaskCommand command)
        {
            try
            {
                // This call goes to the ExTask manager server client rather than the
                // ControllerManager client used by the company, version and command calls.
                var client = grpcClientFactory.CreateClient<ExTaskManagerServer.ExTaskManagerServerClient>("EM_Extask_Client");

                ExTaskCommandMessage request = mapper.Map<ExTaskCommandMessage>(command);
                var ret = await client.SendExTaskCommandMessageAsync(request);
                // The reply's Value field is returned unchanged.
                return ret.Value;
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public async Task Send(Common.HardwareEventMessage Message)
        {
            try
            {
                // HardwareEventMessageClient sends through this same client name.
                var client = grpcClientFactory.CreateClient<HardwareEventMessageService.HardwareEventMessageServiceClient>("RM_Extask_Client");

                await client.SendAsync(mapper.Map<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage>(Message));
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public Task<ServerCommon.Interfaces.LastAlarmEvent> WaitMessage(int CustomerID, int EventID, int AlarmHistoryID, TimeSpan timeout)
        {
            return Task.FromResult(default(ServerCommon.Interfaces.LastAlarmEvent));
        }

        public Task CancelWaitMessage(int CustomerID)
        {
            return Task.CompletedTask;
        }
    }
}
