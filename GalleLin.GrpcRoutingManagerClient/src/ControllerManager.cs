/*
 * Wraps the controller-manager gRPC service behind IControllerManager. Each public method builds a
 * protobuf request, awaits the matching async call on one shared generated client, and converts
 * between protobuf and Common types with AutoMapper. Every method handles failure the same way:
 * the caught exception goes through TryGetException, is logged under the calling method's name,
 * and is rethrown. The client is created once in the constructor and kept for the object's
 * lifetime, so the named registration it uses must exist before the first instance is built.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.ClientFactory;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ControllerManager;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcRoutingManagerClient
{
    public class ControllerManager : IControllerManager
    {
        private readonly ILoggerAdapter<ControllerManager> logger;
        /// <summary>
        /// Created from the named registration "CM_RM_Client", which must match the name given in
        /// AddUltraRoutingManagerClient so the factory finds the address configured there.
        /// </summary>
        private readonly Grpc.ControllerManager.ControllerManager.ControllerManagerClient client;
        private readonly IMapper mapper;
        public ControllerManager(ILoggerAdapter<ControllerManager> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
        {
            this.logger = logger;
            client = grpcClientFactory.CreateClient<Grpc.ControllerManager.ControllerManager.ControllerManagerClient>("CM_RM_Client");
            this.mapper = mapper;
        }




        public async Task CompanyAdded(int CompanyID)
        {
            try
            {
                await client.CompanyAddedAsync(new Grpc.ControllerManager.CompanyAddedRequest { CompanyID = CompanyID });
            }
            catch (System.Exception ex)
            {
                var rtex = this.TryGetException(ex);
                logger.LogError(rtex, Helpers.GetMethodFullName(this));
                // When the handler returns the same exception, a bare throw keeps its original
                // stack trace; otherwise the converted exception is thrown as a new one.
                if (rtex == ex)
                    throw;
                else
                    throw rtex;
            }
        }

        public async Task CompanyDeleted(int CompanyID)
        {
            try
            {
                await client.CompanyDeletedAsync(new Grpc.ControllerManager.CompanyDeletedRequest { CompanyID = CompanyID });
            }
            catch (System.Exception ex)
            {
                var rtex = this.TryGetException(ex);
                logger.LogError(rtex, Helpers.GetMethodFullName(this));
                if (rtex == ex)
                    throw;
                else
                    throw rtex;
            }
        }


        public async Task<Common.ComponentVersion> GetVersion()
        {
            try
            {
                // The version call takes no arguments, so a protobuf Empty is sent.
                var resp = await client.GetVersionAsync(new Google.Protobuf.WellKnownTypes.Empty());
                return mapper.Map<GalleLin.Grpc.ControllerManager.ComponentVersion, Common.ComponentVersion>(resp);
            }
            catch (System.Exception ex)
            {
                var rtex = this.TryGetException(ex);
                logger.LogError(rtex, Helpers.GetMethodFullName(this));
                if (rtex == ex)
                    throw;
                else
                    throw rtex;
            }
        }

        public async Task<IList<Common.ComponentVersion>> GetVersions(int CompanyID)
        {
            try
            {
                var resp = await client.GetVersionsAsync(new GetVersionsRequest() { CompanyID = CompanyID });

                // The repeated Versions field is mapped element by element into a new List, so an
                // empty reply gives an empty list.
                return mapper.Map<IEnumerable<GalleLin.Grpc.ControllerManager.ComponentVersion>, List<Common.ComponentVersion>>(resp.Versions);
            }
            catch (System.Exception ex)
            {
                var rtex = this.TryGetException(ex);
                logger.LogError(rtex, Helpers.GetMethodFullName(this));
                if (rtex == ex)
                    throw;
                else
                    throw rtex;
            }
        }


        public async Task SendCommandMessage(Common.CommandMessage[] commands)
        {
            try
            {
                var req = new SendCommandMessageRequest();
                // Protobuf repeated fields have no setter, so the mapped array is appended to the
                // request's Commands collection instead of being assigned.
                req.Commands.AddRange(mapper.Map<GalleLin.Common.CommandMessage[], GalleLin.Grpc.ControllerManager.CommandMessage[]>(commands));
                await client.SendCommandMessageAsync(req);

            }
            catch (System.Exception ex)
            {
                var rtex = this.TryGetException(ex);
                logger.LogError(rtex, Helpers.GetMethodFullName(this));
                if (rtex == ex)
                    throw;
                else
                    throw rtex;
            }
        }
    }


    public static class ExceptionHandlerExtention
    {
        /// <summary>
        /// The receiver is ignored; the extension form only lets each client write
        /// this.TryGetException. The exception is passed to the shared GrpcCommon handler with the
        /// label "Routing Manager", and callers compare whatever it returns, possibly the same
        /// instance, against the original.
        /// </summary>
        public static System.Exception TryGetException(this object cls, System.Exception ex)
        {
            return GalleLin.GrpcCommon.ExceptionHandler.TryGetException(ex, "Routing Manager");
        }
    }

}
