/*
 * Operator session service: it opens sessions from StartSessionInfo, looks them up by string ID,
 * and closes one session, all sessions of a company, or all but one. It also reacts to license,
 * tenant, operator-deletion and thread-level changes, lists logged-in operators, checks licenses,
 * and records OperatorTFAVerified.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IUserSession : IVersion, IService
    {
        Task ThreadLevelChanged(ThreadLevelChanged threadLevelChanged);
        Task<UserSession> GetSession(string SessionID, bool ProlongSession = true, CancellationToken token = default);
        Task<string> StartSession(StartSessionInfo Info);
        Task CloseSession(string SessionID);
        Task CloseAllSession(int CompanyID);
        Task CloseAllSessionExceptOne(int CompanyID, string LeaveSessionID);
        Task ChangeSessionTimeOut(string SessionID, int SessionTimeOut);
        Task LicenseChanged(int CompanyID);
        Task CloseDeletedOperatorSession(string SessionID, int OperatorID);
        Task TenantsChanged(GalleLin.ServerCommon.Models.TenantsChanged tenantsChanged);
        Task<IEnumerable<UserSession>> GetLoggedOperators(string SessionID, bool ProlongSession);
        Task<LicenseCheck> CheckLicense(int CompanyID, bool ApplyNewLicense);
        Task OperatorTFAVerified(string SessionID);
    }
}
