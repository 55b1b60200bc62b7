/*
 * Client-side implementation of IControllerManagerServer that forwards each call to a remote gRPC
 * controller manager service. Arguments are either placed directly into request messages or mapped
 * from common types with AutoMapper. They are sent through a named gRPC client that is obtained
 * once in the constructor, and replies are mapped back to common types. Every remote call shares
 * one failure path: the exception is passed through ExceptionHandler, logged with the method's
 * full name and rethrown.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.ClientFactory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ControllerManager;
using GalleLin.GrpcCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcControllerManagerClient
{
    public class ControllerManager : IControllerManagerServer
    {
        private readonly ILoggerAdapter<ControllerManager> logger;
        private readonly GalleLin.Grpc.ControllerManager.ControllerManager.ControllerManagerClient client;
        private readonly IMapper mapper;
        public ControllerManager(ILoggerAdapter<ControllerManager> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
        {
            this.logger = logger;
            // The client name passed here must match the name used when the client is registered
            // in ServiceConfigurationExtention, because that registration supplies its settings.
            client = grpcClientFactory.CreateClient<GalleLin.Grpc.ControllerManager.ControllerManager.ControllerManagerClient>("CM_CM_Client");
            this.mapper = mapper;
        }
        /// <summary>
        /// There is no local lifecycle to manage: the client is ready once the constructor has run,
        /// so both methods complete immediately.
        /// </summary>
        public Task Start() => Task.CompletedTask;
        public Task Stop() => Task.CompletedTask;
        public async Task CompanyAdded(int CompanyID)
        {
            try
            {
                await client.CompanyAddedAsync(new CompanyAddedRequest() { CompanyID = CompanyID });
            }
            catch (Exception ex)
            {
                // ExceptionHandler.TryGetException receives the caught exception and may return it
                // unchanged or return a different object; whichever it returns is the one that
                // gets logged.
                var ex1 = this.TryGetException(ex);
                logger.LogError(ex1, Helpers.GetMethodFullName(this, nameof(CompanyAdded)));
                // This is a reference comparison. When the handler returned the original, a bare
                // throw rethrows it with its stack trace intact; otherwise the substituted
                // exception is thrown in its place.
                if (ex1 == ex) throw; else throw ex1;
            }
        }
        public async Task CompanyDeleted(int CompanyID)
        {

            try
            {
                await client.CompanyDeletedAsync(new CompanyDeletedRequest() { CompanyID = CompanyID });
            }
            catch (Exception ex)
            {
                var ex1 = this.TryGetException(ex);
                logger.LogError(ex1, Helpers.GetMethodFullName(this, nameof(CompanyDeleted)));
                if (ex1 == ex) throw; else throw ex1;
            }
        }
        
        public async Task<GalleLin.Common.ComponentVersion> GetVersion()
        {
            try
            {
                // The reply is awaited first and then converted to the common ComponentVersion
                // through the registered AutoMapper profile.
                return mapper.Map<GalleLin.Grpc.ControllerManager.ComponentVersion, GalleLin.Common.ComponentVersion>(await client.GetVersionAsync(new Empty()));
            }
            catch (Exception ex)
            {
                var ex1 = this.TryGetException(ex);
                logger.LogError(ex1, Helpers.GetMethodFullName(this, nameof(GetVersion)));
                if (ex1 == ex) throw; else throw ex1;
            }
        }

        public async Task<IList<GalleLin.Common.ComponentVersion>> GetVersions(int CompanyID)
        {
            try
            {
                // Only the repeated Versions field of the reply is mapped, and it becomes a new
                // List, so a reply with no versions yields an empty list.
                return mapper.Map<IEnumerable<GalleLin.Grpc.ControllerManager.ComponentVersion>, List<GalleLin.Common.ComponentVersion>>((await client.GetVersionsAsync(new GetVersionsRequest() { CompanyID = CompanyID })).Versions);
            }
            catch (Exception ex)
            {
                var ex1 = this.TryGetException(ex);
                logger.LogError(ex1, Helpers.GetMethodFullName(this, nameof(GetVersions)));
                if (ex1 == ex) throw; else throw ex1;
            }
        }

        public async Task SendCommandMessage(GalleLin.Common.CommandMessage[] commands)
        {
            try
            {
                SendCommandMessageRequest req = new();
                // Commands is a protobuf repeated field with no setter, so the mapped array is
                // appended to the collection created along with the request.
                req.Commands.AddRange(mapper.Map<GalleLin.Common.CommandMessage[], GalleLin.Grpc.ControllerManager.CommandMessage[]>(commands));
                await client.SendCommandMessageAsync(req);
            }
            catch (Exception ex)
            {
                var ex1 = this.TryGetException(ex);
                logger.LogError(ex1, Helpers.GetMethodFullName(this, nameof(SendCommandMessage)));
                if (ex1 == ex) throw; else throw ex1;
            }
        }

    }
    public static class ExceptionHandlerExtention
    {
        /// <summary>
        /// This is an extension on any object so each client method can call this.TryGetException,
        /// and it fixes the component name passed to ExceptionHandler as "Controller Manager".
        /// </summary>
        public static Exception TryGetException(this object cls, Exception ex)
        {
            return ExceptionHandler.TryGetException(ex, "Controller Manager");
        }
    }

}
