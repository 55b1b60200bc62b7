/*
 * Gives the rest of the server access to session and license operations that run in the scheduler,
 * reached over gRPC. Each method turns its arguments into a request message, either directly or
 * through AutoMapper, and awaits the remote call. Where a value is returned, the reply is mapped
 * back to a domain model. The mapper needs profiles for every pair of types used here, which come
 * from the registration that adds SchedulerAutomapperProfile's assembly. Any failure, whether a
 * mapping error, a cancelled call or a remote error, goes through the same log-and-rethrow block.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.ClientFactory;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.UserSession;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using UltraGrpcUserSession = GalleLin.Grpc.UserSession.UserSession;
using GalleLin.ServerCommon.Models;
using System;

namespace GalleLin.GrpcSchedulerClient
{
    public class UserSessionClient : IUserSession
    {
        private readonly ILoggerAdapter<UserSessionClient> logger;
        /// <summary>
        /// Built from the SC_session registration in the constructor and shared by all calls of
        /// this instance.
        /// </summary>
        private readonly UltraGrpcUserSession.UserSessionClient client;
        /// <summary>
        /// Converts between domain models and protobuf messages in both directions. A missing map
        /// for any type pair used below makes AutoMapper throw at that call, inside the try.
        /// </summary>
        private readonly IMapper mapper;

        public UserSessionClient(ILoggerAdapter<UserSessionClient> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
        {
            this.logger = logger;
            client = grpcClientFactory.CreateClient<UltraGrpcUserSession.UserSessionClient>("SC_session");
            this.mapper = mapper;
        }

        public async Task ChangeSessionTimeOut(string SessionID, int SessionTimeOut)
        {
            try
            {
                // Both values go into the request with no local checks; a null SessionID throws in
                // the protobuf setter before the call is made.
                await client.ChangeSessionTimeOutAsync(new Grpc.UserSession.ChangeSessionTimeOutRequest() { SessionID = SessionID, SessionTimeOut = SessionTimeOut });
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(ChangeSessionTimeOut)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task<LicenseCheck?> CheckLicense(int CompanyID, bool ApplyNewLicense)
        {
            try
            {
                // Only this call sets a deadline here: three minutes from the moment the call
                // starts, in UTC. If the reply takes longer, gRPC ends the call with a
                // DeadlineExceeded status and the exception goes through the catch below.
                CheckLicenseResponse response =
                    await client.CheckLicenseAsync(new CheckLicenseRequest() { ApplyNewLicense = ApplyNewLicense, CompanyID = CompanyID }, 
                    deadline: DateTime.UtcNow.AddMinutes(3));
                // The reply is converted as a whole by the registered profile; no field is read
                // here directly.
                return mapper.Map<CheckLicenseResponse, LicenseCheck?>(response);
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(CheckLicense)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task CloseAllSession(int CompanyID)
        {
            try
            {
                await client.CloseAllSessionAsync(new Grpc.UserSession.CloseAllSessionRequest() { CompanyID = CompanyID });
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(CloseAllSession)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task CloseAllSessionExceptOne(int CompanyID, string LeaveSessionID)
        {
            try
            {
                // Both arguments go into the request as given; a null LeaveSessionID throws in the
                // protobuf setter before any call is made.
                await client.CloseAllSessionExceptOneAsync(new Grpc.UserSession.CloseAllSessionExceptOneRequest() { CompanyID = CompanyID, LeaveSessionID = LeaveSessionID });
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(CloseAllSessionExceptOne)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task CloseDeletedOperatorSession(string SessionID, int OperatorID)
        {
            try
            {
                await client.CloseDeletedOperatorSessionAsync(new Grpc.UserSession.CloseDeletedOperatorSessionRequest() { OperatorID = OperatorID, SessionID = SessionID });
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(CloseDeletedOperatorSession)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task CloseSession(string SessionID)
        {
            try
            {
                await client.CloseSessionAsync(new Grpc.UserSession.CloseSessionRequest() { SessionID = SessionID });
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(CloseSession)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task<IEnumerable<ServerCommon.UserSession>?> GetLoggedOperators(string SessionID, bool ProlongSession)
        {
            try
            {
                GetLoggedOperatorsResponse response =
                    await client.GetLoggedOperatorsAsync(new GetLoggedOperatorsRequest() { SessionID = SessionID, ProlongSession = ProlongSession });
                // The reply is mapped to a List and returned as an IEnumerable, so callers receive
                // a materialized list rather than a lazy sequence.
                return mapper.Map<GetLoggedOperatorsResponse, List<ServerCommon.UserSession>>(response);
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(GetLoggedOperators)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task<ServerCommon.UserSession?> GetSession(string SessionID, bool ProlongSession = true, CancellationToken token = default)
        {
            try
            {

                // The token is handed to the gRPC call, so cancelling it aborts the request, and
                // the resulting exception is logged and rethrown like any other. ProlongSession
                // defaults to true, so callers that omit it send true.
                UserSessionResponse response = await client.GetSessionAsync(new UserSessionRequest() { SessionID = SessionID, ProlongSession = ProlongSession },cancellationToken: token);
                return mapper.Map<UserSessionResponse, ServerCommon.UserSession?>(response);
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(GetSession)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task<Common.ComponentVersion?> GetVersion()
        {
            try
            {
                // The version request carries no arguments, so the empty well-known message is
                // sent, and the protobuf ComponentVersion is then mapped to the common one.
                GalleLin.Grpc.UserSession.ComponentVersion pb_result = await client.GetVersionAsync(new Empty());
                return mapper.Map<GalleLin.Grpc.UserSession.ComponentVersion, Common.ComponentVersion?>(pb_result);
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(GetVersion)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task LicenseChanged(int CompanyID)
        {
            try
            {
                await client.LicenseChangedAsync(new Grpc.UserSession.LicenseChangedRequest() { CompanyID = CompanyID });
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(LicenseChanged)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task OperatorTFAVerified(string SessionID)
        {
            try
            {
                await client.OperatorTFAVerifiedAsync(new Grpc.UserSession.OperatorTFAVerifiedRequest() { SessionID = SessionID });
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(OperatorTFAVerified)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public Task Start()
        {
            // Start and Stop finish at once and make no remote call.
            return Task.CompletedTask;
        }

        public async Task<string?> StartSession(ServerCommon.Models.StartSessionInfo Info)
        {
            try
            {
                // The domain StartSessionInfo is mapped to the protobuf message first, so a
                // mapping error fails before anything is sent. Only the SessionID of the reply is
                // returned.
                Grpc.UserSession.StartSessionResponse response = await client.StartSessionAsync(mapper.Map<ServerCommon.Models.StartSessionInfo, Grpc.UserSession.StartSessionInfo>(Info));
                // An unset SessionID comes back as an empty string, not null.
                return response.SessionID;
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(StartSession)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public Task Stop()
        {
            return Task.CompletedTask;
        }

        public async Task TenantsChanged(ServerCommon.Models.TenantsChanged tenantsChanged)
        {
            try
            {
                // The whole request message is produced by the mapper from the domain object; this
                // method sets no field itself.
                await client.TenantsChangedAsync(mapper.Map<ServerCommon.Models.TenantsChanged, Grpc.UserSession.TenantsChangedRequest>(tenantsChanged));
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(TenantsChanged)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task ThreadLevelChanged(ServerCommon.Models.ThreadLevelChanged threadLevelChanged)
        {
            try
            {
                // Built the same way as in TenantsChanged: the mapper produces the entire request
                // from the domain object.
                await client.ThreadLevelChangedAsync(mapper.Map<ServerCommon.Models.ThreadLevelChanged, Grpc.UserSession.ThreadLevelChangedRequest>(threadLevelChanged));
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(ThreadLevelChanged)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public void TimerAction()
        {
            
        }
    }
}
