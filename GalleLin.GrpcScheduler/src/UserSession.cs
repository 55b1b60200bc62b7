/*
 * Exposes user-session operations as a gRPC service by forwarding each call to an injected
 * ILocalUserSession and converting between protobuf messages and server models with AutoMapper.
 * Every RPC first logs its method name and the request serialized as JSON. Calls that return Empty
 * catch, log and swallow any exception, so the client gets the same empty reply on success and
 * failure. Calls that return data log and rethrow instead, except CheckLicense, which reports the
 * failure inside its response. Start, Stop and TimerAction hand lifecycle control straight to the
 * local session object.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcCommonScheduler.Models;
using GalleLin.Grpc.UserSession;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using GalleLin.Services.Scheduler.Interfaces;

namespace GalleLin.GrpcScheduler
{
    /// <summary>
    /// Besides the generated gRPC base, it implements IService and IStartStop. Its lifecycle
    /// members only delegate, so whoever drives IStartStop controls the underlying local session
    /// through this class.
    /// </summary>
    public class UserSession : Grpc.UserSession.UserSession.UserSessionBase, IService, IStartStop
    {
        private readonly ILoggerAdapter<UserSession> logger;
        /// <summary>
        /// Single backend for every RPC and lifecycle call; this class adds only logging, mapping
        /// and error handling around it.
        /// </summary>
        private readonly ILocalUserSession userSession;
        private readonly IMapper mapper;

        public UserSession(ILoggerAdapter<UserSession> logger, ILocalUserSession userSession, IMapper mapper)
        {
            this.logger = logger;
            this.userSession = userSession;
            this.mapper = mapper;
        }

        public override async Task<Empty> ChangeSessionTimeOut(ChangeSessionTimeOutRequest request, ServerCallContext context)
        {
            // Serializing the whole request puts every argument in the info log, which is the only
            // trace of the call when a later exception is swallowed.
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // Any exception from the backend is logged and dropped, so the caller cannot tell
                // whether the timeout was changed.
                await userSession.ChangeSessionTimeOut(request.SessionID, request.SessionTimeOut);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public override async Task<CheckLicenseResponse> CheckLicense(CheckLicenseRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                var response = await userSession.CheckLicense(request.CompanyID, request.ApplyNewLicense);
                // Success path returns the mapped backend result; the catch below builds the
                // response by hand instead.
                return mapper.Map<CheckLicenseResponse>(response);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
                // Failure is reported in-band rather than as a gRPC error: Error carries the
                // exception message and both flags are false.
                return new CheckLicenseResponse()
                {
                    Error = ex.Message,
                    NewLicensePresent = false,
                    SuccessfullyUpdated = false
                };
            }
        }

        public override async Task<Empty> CloseAllSession(CloseAllSessionRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // Failures are swallowed here as well; the reply is Empty either way.
                await userSession.CloseAllSession(request.CompanyID);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public override async Task<Empty> CloseAllSessionExceptOne(CloseAllSessionExceptOneRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // LeaveSessionID names the one session of the company that stays open.
                await userSession.CloseAllSessionExceptOne(request.CompanyID, request.LeaveSessionID);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public override async Task<Empty> CloseDeletedOperatorSession(CloseDeletedOperatorSessionRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // Both the session and the operator ID are passed through unchanged; the backend
                // decides what to close.
                await userSession.CloseDeletedOperatorSession(request.SessionID, request.OperatorID);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public override async Task<Empty> CloseSession(CloseSessionRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                await userSession.CloseSession(request.SessionID);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public override async Task<GetLoggedOperatorsResponse> GetLoggedOperators(GetLoggedOperatorsRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // ProlongSession is forwarded as given. The mapper turns the whole collection into
                // one response message, which needs a mapping from IEnumerable of sessions to
                // GetLoggedOperatorsResponse in the loaded profiles.
                var response = await userSession.GetLoggedOperators(request.SessionID, request.ProlongSession);
                return mapper.Map<IEnumerable<GalleLin.ServerCommon.UserSession>, GetLoggedOperatorsResponse>(response);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
                // A bare throw keeps the original stack trace, and the call fails at the gRPC
                // layer instead of returning a partial response.
                throw;
            }
        }

        public override async Task<UserSessionResponse> GetSession(UserSessionRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                var response = await userSession.GetSession(request.SessionID, request.ProlongSession);
                // The explicit type arguments pick the server UserSession model as the mapping
                // source, because that name also exists in the gRPC namespace.
                return mapper.Map<GalleLin.ServerCommon.UserSession, UserSessionResponse>(response);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
                throw;
            }
        }

        public override async Task<Grpc.UserSession.ComponentVersion> GetVersion(Empty request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                var response = await userSession.GetVersion();
                // Both the common and the gRPC types are named ComponentVersion, so both types are
                // spelled out to choose the right mapping.
                return mapper.Map<Common.ComponentVersion, Grpc.UserSession.ComponentVersion>(response);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
                throw;
            }
        }

        public override async Task<Empty> LicenseChanged(LicenseChangedRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                await userSession.LicenseChanged(request.CompanyID);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public override async Task<StartSessionResponse> StartSession(Grpc.UserSession.StartSessionInfo request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // The gRPC request is mapped into the server StartSessionInfo model. The backend
                // returns the new session ID itself, which is wrapped directly without the mapper.
                var response = await userSession.StartSession(mapper.Map<GalleLin.ServerCommon.Models.StartSessionInfo>(request));
                return new StartSessionResponse()
                {
                    SessionID = response,
                };
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
                throw;
            }
        }

        public override async Task<Empty> TenantsChanged(TenantsChangedRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // The request is mapped to the server TenantsChanged model before forwarding;
                // mapping errors are caught and swallowed like backend errors.
                await userSession.TenantsChanged(mapper.Map<ServerCommon.Models.TenantsChanged>(request));
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public override async Task<Empty> ThreadLevelChanged(ThreadLevelChangedRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // Same pattern as TenantsChanged: map to the server model, forward, log and
                // swallow any failure.
                await userSession.ThreadLevelChanged(mapper.Map<ServerCommon.Models.ThreadLevelChanged>(request));
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public override async Task<Empty> OperatorTFAVerified(OperatorTFAVerifiedRequest request, ServerCallContext context)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
            try
            {
                // Only the session ID is sent; failures leave no sign for the caller beyond the
                // error log.
                await userSession.OperatorTFAVerified(request.SessionID);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
            return new Empty();
        }

        public Task Stop()
        {
            // The backend task is returned without awaiting or try/catch, so its exceptions reach
            // the caller of Stop and are not logged here.
            return userSession.Stop();
        }

        public Task Start()
        {
            return userSession.Start();
        }
        /// <summary>
        /// Not wrapped in try/catch, so any exception from the backend propagates to whoever
        /// invokes the timer action.
        /// </summary>
        public void TimerAction()
        {
            userSession.TimerAction();
        }

    }
}
