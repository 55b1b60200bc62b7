/*
 * Describes a new operator session, with data annotations enforcing its limits when validated.
 * OperatorID and CompanyID must be at least 1 and SessionTimeOut at least 0. RequiredAttribute
 * rejects a null Tenants list but accepts an empty one, and it rejects a null, empty or whitespace
 * IPAddress.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Models
{
	public class StartSessionInfo
	{
		[Range(1, int.MaxValue)]
		public int OperatorID { get; set; }

		[Range(1, int.MaxValue)]
		public int CompanyID { get; set; }

		[Range(0, int.MaxValue)]
		public int SessionTimeOut { get; set; }

		public bool IsGlobalAdmin { get; set; }

		public ThreatLevel MaxThreadLevel { get; set; }

		[Required]
		public List<int> Tenants { get; set; }

		[Required]
		public string IPAddress { get; set; }

		public bool NoSessionTimeOut { get; set; }

		public bool TFA_Enabled { get; set; }
		public string TFA_Secret { get; set; }
		public bool TFA_SecretPresent { get; set; }

		public OperatorLoggedFrom OperatorLoggedFrom { get; set; }
	} // StartSessionInfo
}
