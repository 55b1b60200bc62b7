/*
 * Scheduler-side user session that passes every constructor argument unchanged to the shared base
 * session and adds only the place the operator logged in from.
 */
using System.Collections.Generic;

namespace GalleLin.Services.Scheduler.Models
{
    public class UserSession : GalleLin.ServerCommon.UserSession
    {
        public UserSession(int OperatorID, int CompanyID, int SessionTimeOut, Common.ThreatLevel MaxThreadLevel, List<int> Tenants, string IPAddress, bool IsGlobalAdmin)
            : base(OperatorID, CompanyID, SessionTimeOut, MaxThreadLevel, Tenants, IPAddress, IsGlobalAdmin)
        {

        }


        public ServerCommon.OperatorLoggedFrom OperatorLoggedFrom { get; set; }

    }
}
