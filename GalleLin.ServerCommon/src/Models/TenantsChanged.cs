/*
 * Reports a new tenant list for one operator's session; validation needs a non-empty SessionID, an
 * OperatorID of at least 1 and a non-null Tenants list, which may be empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.ServerCommon.Models
{
	public class TenantsChanged
	{
		[Required]
		public string SessionID { get; set; }
		[Range(1, int.MaxValue)]
		public int OperatorID { get; set; }

		[Required]
		public List<int> Tenants { get; set; }
	} // TenantsChanged
}
