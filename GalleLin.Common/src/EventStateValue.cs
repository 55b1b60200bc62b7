/*
 * Defines the value codes for door battery, door access and audit events, nested under
 * EventStateValue, with constructors that tag each value object with its event state. Each
 * constructor sets StateID to one fixed EventStateIDs member and ValueID to the code passed in.
 * Together the two values identify both the kind of event and its specific outcome.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
	public partial class EventStateValue
	{
		#region AssaAbloyDoor
		public partial class AssaAbloyDoor
		{
			#region BatteryStatus
			public partial class BatteryStatus : BaseEventValue
			{
				/// <summary>
				/// Codes are numbered explicitly from 0, and Undefined is the default value.
				/// Entries 6 to 10 carry no Description attribute.
				/// </summary>
				public enum ValueIDs
				{
					[Description("Unknown")]
					Undefined	= 0,
					[Description("Battery depleted")]
					Depleted	= 1,
					[Description("Battery replaced")]
					Replaced	= 2,
					[Description("Battery critical")]
					Critical	= 3,
					[Description("Battery warning")]
					Warning		= 4,
					[Description("Battery check error")]
					CheckError	= 5,
					BATTERY_LOW = 6,
					BATTERY_OK = 7,
					BATTERY_WARNING = 8,
					POWER_LOST = 9,
					POWER_RESTORED = 10,
				}
			}
			#endregion

			#region AccessStatus
			[Serializable]
			public class AccessStatus : BaseEventValue
			{
				/// <summary>
				/// Fixing StateID to the access-status state means the given ValueID is read as an
				/// AccessStatus code. For example, new AccessStatus(ValueIDs.AccessGranted) yields
				/// state AssaAbloyDoorAccessStatus with value 10.
				/// </summary>
				public AccessStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.AssaAbloyDoorAccessStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					[Description("Unknown")]
					Undefined											= 0,
					[Description("Access denied")]
					AccessDenied										= 1,
					[Description("Access denied: schedule")]
					AccessDenied_Schedule								= 2,
					[Description("Access denied: lockout")]
					AccessDenied_Lockout								= 3,
					[Description("Access denied: bolted")]
					AccessDenied_Bolted									= 4,
					[Description("Access denied: expired")]
					AccessDenied_Expired								= 5,
					[Description("Access denied: busy")]
					AccessDenied_Busy									= 6,
					[Description("Access denied: suspended")]
					AccessDenied_Suspended								= 7,
					[Description("Access denied: panic")]
					AccessDenied_Panic									= 8,
					[Description("Access denied: passage")]
					AccessDenied_Passage								= 9,
					[Description("Access granted")]
					AccessGranted										= 10,
					[Description("Access granted: remote unlock")]
					AccessGranted_RemoteUnlock							= 11,
					[Description("Access granted: one time user")]
					AccessGranted_OneTimeUser							= 12,
					[Description("Access granted: notify")]
					AccessGranted_Notify								= 13,
					[Description("Access granted: deadbolt override")]
					AccessGranted_DeadboltOverride						= 14,
					/// <summary>
					/// Entries from 15 onward carry no Description attribute.
					/// </summary>
					ABORT = 15,
					ACCESS_DENIED_ANTIPASS = 16,
					ACCESS_DENIED_TIMEZONE = 17,
					DOOR_FORCED = 18,
					DOOR_PROPPED = 19,
					INPUT = 20,
					INVALID_CARD = 21,
					OFF = 22,
					ON = 23,
					OUTPUT = 24,
					RESPONSE = 25,
					TIMEOUT = 26,
				}
			}
			#endregion
		}
		#endregion

		#region AuditState
		[Serializable]
		public partial class AuditState : BaseEventValue
		{
			/// <summary>
			/// Follows the same pattern as AccessStatus, but tags the value with the Audit state ID
			/// instead.
			/// </summary>
			public AuditState(ValueIDs valueID)
			{
				StateID = EventStateIDs.Audit;
				ValueID = valueID;
			}
		}
		#endregion
	}
}
