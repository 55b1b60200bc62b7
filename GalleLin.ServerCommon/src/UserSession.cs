/*
 * Carries one operator's session state between server and desktop, with the constructor stamping
 * the login time and computing the expiry.
 */
using System;
using System.Collections.Generic;

namespace GalleLin.ServerCommon
{
	/// <summary>
	/// Class created to exchange user's session information between server and GalleLin desktop
	/// </summary>
	public class UserSession
	{

		#region Presistant information
		public int OperatorID { get; set; }
		public string SessionID { get; set; }
		public int CompanyID { get; set; }
		public bool IsGlobalAdmin { get; set; }
		public DateTime LoggedAt { get; set; }
		public DateTime ExpiredAt { get; set; }
		public DateTime LastActivity { get; set; }
		public int SessionTimeOut { get; set; }
		public GalleLin.Common.ThreatLevel MaxThreadLevel { get; set; }
		public bool TFA_Enabled { get; set; }
		public string TFA_Secret { get; set; }
		public bool TFA_Verified { get; set; }
		public bool TFA_SecretPresent { get; set; }
		public string IPAddress { get; set; }
		public List<int> Tenants { get; set; }
		#endregion

		public UserSession(int OperatorID, int CompanyID, int SessionTimeOut, GalleLin.Common.ThreatLevel MaxThreadLevel,
			List<int> Tenants, string IPAddress, bool IsGlobalAdmin)
		{
			this.CompanyID = CompanyID;
			this.OperatorID = OperatorID;
			this.SessionTimeOut = SessionTimeOut;
			// Login and last activity share one local timestamp, from which the expiry below is
			// computed.
			LastActivity = LoggedAt = DateTime.Now;
			this.IsGlobalAdmin = IsGlobalAdmin;
			// A timeout of Int32.MaxValue means the session never expires; any other value counts
			// in minutes, e.g. 30 gives an expiry 30 minutes after login.
			if(SessionTimeOut == Int32.MaxValue)
				ExpiredAt = DateTime.MaxValue;
			else
				ExpiredAt = LastActivity.AddMinutes(SessionTimeOut);
			this.MaxThreadLevel = MaxThreadLevel;
			// The caller's list is stored by reference, not copied.
			this.Tenants = Tenants;
			this.IPAddress = IPAddress;
		}
	}
}
