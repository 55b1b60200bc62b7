using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using GalleLin.Services.Scheduler.Interfaces;
using PublicConst = GalleLin.Common.PublicConst;

namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// The operators' sessions, kept in memory by session ID. A session expires SessionTimeOut
    /// minutes after its last activity (never with Int32.MaxValue); reading it with ProlongSession
    /// counts as activity. An unknown or expired session is an error the caller sees.
    /// </summary>
    public class UserSessionHolder : ILocalUserSession
    {
        private readonly ILoggerAdapter<UserSessionHolder> logger;
        private readonly ILicense license;
        private readonly ConcurrentDictionary<string, UserSession> sessions = new ConcurrentDictionary<string, UserSession>();

        public UserSessionHolder(ILoggerAdapter<UserSessionHolder> logger, ILicense license)
        {
            this.logger = logger;
            this.license = license;
        }

        public Task<string> StartSession(StartSessionInfo Info)
        {
            var session = new UserSession(Info.OperatorID, Info.CompanyID, Info.NoSessionTimeOut ? int.MaxValue : Info.SessionTimeOut,
                Info.MaxThreadLevel, Info.Tenants, Info.IPAddress, Info.IsGlobalAdmin)
            {
                SessionID = Guid.NewGuid().ToString(),
                TFA_Enabled = Info.TFA_Enabled,
                TFA_Secret = Info.TFA_Secret,
                TFA_SecretPresent = Info.TFA_SecretPresent
            };
            sessions[session.SessionID] = session;
            logger.LogInformation($"Session {session.SessionID} started. Company: {session.CompanyID} Operator: {session.OperatorID}");
            return Task.FromResult(session.SessionID);
        }

        public Task<UserSession> GetSession(string SessionID, bool ProlongSession = true, CancellationToken token = default)
        {
            if (SessionID == null || !sessions.TryGetValue(SessionID, out var session))
                throw new ExecutionException($"Session {SessionID} not found", true);
            if (session.ExpiredAt < DateTime.Now)
            {
                sessions.TryRemove(SessionID, out _);
                throw new ExecutionException($"Session {SessionID} expired", true);
            }
            if (ProlongSession)
            {
                session.LastActivity = DateTime.Now;
                if (session.SessionTimeOut != int.MaxValue)
                    session.ExpiredAt = session.LastActivity.AddMinutes(session.SessionTimeOut);
            }
            return Task.FromResult(session);
        }

        public Task CloseSession(string SessionID)
        {
            if (SessionID != null && sessions.TryRemove(SessionID, out var session))
                logger.LogInformation($"Session {SessionID} closed. Company: {session.CompanyID} Operator: {session.OperatorID}");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Company 0 closes the sessions of every company.
        /// </summary>
        public Task CloseAllSession(int CompanyID)
        {
            return Close(x => CompanyID == 0 || x.CompanyID == CompanyID);
        }

        public Task CloseAllSessionExceptOne(int CompanyID, string LeaveSessionID)
        {
            return Close(x => x.CompanyID == CompanyID && x.SessionID != LeaveSessionID);
        }

        public async Task ChangeSessionTimeOut(string SessionID, int SessionTimeOut)
        {
            var session = await GetSession(SessionID, false).ConfigureAwait(false);
            session.SessionTimeOut = SessionTimeOut;
            session.ExpiredAt = SessionTimeOut == int.MaxValue ? DateTime.MaxValue : session.LastActivity.AddMinutes(SessionTimeOut);
        }

        /// <summary>
        /// The company's operators log in again under the changed licence.
        /// </summary>
        public Task LicenseChanged(int CompanyID)
        {
            return CloseAllSession(CompanyID);
        }

        /// <summary>
        /// Closes the sessions of the deleted operator in the company of the session that deleted it.
        /// </summary>
        public async Task CloseDeletedOperatorSession(string SessionID, int OperatorID)
        {
            var session = await GetSession(SessionID, false).ConfigureAwait(false);
            await Close(x => x.CompanyID == session.CompanyID && x.OperatorID == OperatorID).ConfigureAwait(false);
        }

        public async Task TenantsChanged(TenantsChanged tenantsChanged)
        {
            var session = await GetSession(tenantsChanged.SessionID, false).ConfigureAwait(false);
            foreach (var s in sessions.Values.Where(x => x.CompanyID == session.CompanyID && x.OperatorID == tenantsChanged.OperatorID))
                s.Tenants = tenantsChanged.Tenants;
        }

        /// <summary>
        /// Closes the company's sessions whose operator may not work at the new threat level, or
        /// all of them when the level logs everybody off.
        /// </summary>
        public Task ThreadLevelChanged(ThreadLevelChanged threadLevelChanged)
        {
            return Close(x => x.CompanyID == threadLevelChanged.CompanyID && (threadLevelChanged.LogoffAll || x.MaxThreadLevel < threadLevelChanged.CurrentLevel));
        }

        /// <summary>
        /// The open sessions of the asking session's company.
        /// </summary>
        public async Task<IEnumerable<UserSession>> GetLoggedOperators(string SessionID, bool ProlongSession)
        {
            var session = await GetSession(SessionID, ProlongSession).ConfigureAwait(false);
            return sessions.Values.Where(x => x.CompanyID == session.CompanyID && x.ExpiredAt >= DateTime.Now).ToList();
        }

        /// <summary>
        /// Would ask the vendor's licence server (PublicConst.LicenseCheckServer) for a site key for this
        /// installation's site code; that server is outside and its API is in no file, so it is stood in
        /// for by a refusal: no new licence is ever applied here.
        /// </summary>
        public Task<LicenseCheck> CheckLicense(int CompanyID, bool ApplyNewLicense)
        {
            return Task.FromResult(new LicenseCheck { Error = $"The licence server refused site code {license.GetSiteCode(CompanyID)}." });
        }

        public async Task OperatorTFAVerified(string SessionID)
        {
            (await GetSession(SessionID, false).ConfigureAwait(false)).TFA_Verified = true;
        }

        public Task<ComponentVersion> GetVersion()
        {
            return Task.FromResult(new ComponentVersion(ComponentCategories.Scheduler)
            {
                ProductName = PublicConst.Services[Common.Services.Scheduler].DisplayName,
                ProductVersion = Assembly.GetExecutingAssembly().GetName().Version
            });
        }

        public Task Start()
        {
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            sessions.Clear();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Drops the expired sessions.
        /// </summary>
        public void TimerAction()
        {
            Close(x => x.ExpiredAt < DateTime.Now);
        }

        public string GetActiveOperatorsTable()
        {
            var builder = new StringBuilder();
            builder.Append("<table border=\"1\"><tr><th>Company</th><th>Operator</th><th>IP address</th><th>Logged at</th><th>Last activity</th><th>Expires at</th></tr>");
            foreach (var s in sessions.Values.OrderBy(x => x.CompanyID).ThenBy(x => x.LoggedAt))
                builder.Append($"<tr><td>{s.CompanyID}</td><td>{s.OperatorID}</td><td>{s.IPAddress}</td><td>{s.LoggedAt}</td><td>{s.LastActivity}</td><td>{s.ExpiredAt}</td></tr>");
            builder.Append("</table>");
            return builder.ToString();
        }

        private Task Close(Func<UserSession, bool> which)
        {
            foreach (var s in sessions.Values.Where(which).ToList())
                CloseSession(s.SessionID);
            return Task.CompletedTask;
        }
    }
}
