/*
 * Declares the event values reported by DCD door, alarm, relay, elevator, floor and car devices,
 * plus Dahua camera and 2N intercom events, as classes nested inside EventStateValue. The event
 * classes derive from BaseEventValue. Each constructor writes a fixed EventStateIDs member into
 * StateID and the caller's value into ValueID, so the class picks which state is reported and the
 * caller picks only the value. The allowed values come from the class's own nested ValueIDs enum.
 * Most DCD groups and Intercom2N carry a HardwareType attribute. Description texts give display
 * wording, and some contain {0}-style placeholders. Numbering mixes implicit and explicit values,
 * leaving gaps in several enums.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
	public partial class EventStateValue
	{
		public partial class DCDDoor
		{
			public partial class CommunicationStatus : BaseEventValue
			{
				/// <summary>
				/// Online and Offline take the implicit values 1 and 2, so Error, Normal and
				/// Unknown are pinned right after them at 3, 4 and 5. A member added after Offline
				/// would also get 3 and share that value with Error.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("On line")]
					Online,
					[Description("Off line")]
					Offline,
					Error = 3,
					Normal = 4,
					Unknown = 5,
				}
			}

			/// <summary>
			/// Marked serializable like the other event classes here; the nested ValueIDs enum
			/// needs no attribute because .NET enums are serializable already.
			/// </summary>
			[Serializable]
			public class TamperStatus : BaseEventValue
			{
				public TamperStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDDoorTamperStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Every value here is implicit: Normal is 1 through Error at 7, then Alarm 8 and
				/// Reset 9, the only two with display text. Inserting a member anywhere renumbers
				/// everything after it.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					Normal,
					Active,
					GroundFault,
					ShortCircuit,
					OpenCircuit,
					ForeignVoltageIsPresent,
					Error,
					[Description("Tamper Alarm")]
					Alarm,
					[Description("Tamper Alarm Reset")]
					Reset,
				}
			}

			[Serializable]
			public class BypassStatus : BaseEventValue
			{
				public BypassStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDDoorBypassStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Bypass is 1 and BypassReset 2, then Normal jumps to 4, so 3 has no member. The
				/// same layout repeats in the DCDElevator and DCDElevatorCar bypass enums.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Bypass")]
					Bypass,
					[Description("Bypass Reset")]
					BypassReset,
					Normal = 4,
				}
			}

			[Serializable]
			public class SecurityMode : BaseEventValue
			{
				public SecurityMode(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDDoorSecurityMode;
					ValueID = valueID;
				}

				/// <summary>
				/// Every member has an explicit value from 1 to 17 with no gaps. The display text
				/// can differ from the member name; for example, PinRequired displays as an invalid
				/// user PIN. PinRequired is 6 here but 1 in the elevator car SecurityMode, so these
				/// values cannot be copied across by number.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					NoEntry = 1,
					NoSecure = 2,
					RexRequired = 3,
					FacilityRequired = 4,
					CardRequired = 5,
					[Description("Invalid user PIN")]
					PinRequired = 6,
					PinAndCardRequired = 7,
					PinOrCardRequired = 8,
					[Description("Global Entrance")]
					GlobalEntrance = 9,
					[Description("Global Exit")]
					GlobalExit = 10,
					[Description("Invalid door PIN")]
					InvalidDoorPin = 11,
					[Description("First User Unlock")]
					FirstUserUnlock = 12,
					ArmedLastUsingCard = 13,
					DisarmedForTimespan = 14,
					DisarmedLastUsingCard = 15,
					Locked = 16,
					Waiting = 17,
				}
			}

			[Serializable]
			public class ToggleStatus : BaseEventValue
			{
				public ToggleStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDDoorToggleStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// The zero member here is Unknown rather than Undefined. Normal, Unlock and
				/// Lockdown are implicitly 1 to 3, and Lock is pinned at 4, the value it would take
				/// anyway.
				/// </summary>
				public enum ValueIDs
				{
					Unknown = 0,
					Normal,
					Unlock,
					Lockdown,
					Lock = 4,
					NoEvent = 5,
					Regular = 6,
				}
			}
		}

		/// <summary>
		/// This is only a container: it groups the door alarm event classes under the DCD hardware
		/// tag and holds no state of its own.
		/// </summary>
		[Serializable]
		[HardwareType(HardwareType.DCD)]
		public class DCDDoorAlarm
		{
			[Serializable]
			public class AlarmStatus : BaseEventValue
			{
				public AlarmStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDDoorAlarmStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// AlarmTriggered through DoorAjar run implicitly from 1 to 7, so Alarm = 8 follows
				/// without a gap. ForcedDoor, AjarReset and DoorAjar do not exist in the elevator
				/// alarm enum, so the same later names take different numbers there.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Triggered")]
					AlarmTriggered,
					[Description("Reset")]
					AlarmReset,
					[Description("Open")]
					AlarmOpenCircuit,
					[Description("Shorted/Ground")]
					AlarmShortedGround,
					[Description("Forced Door")]
					ForcedDoor,
					[Description("Door Ajar Reset")]
					AjarReset,
					[Description("Door Ajar")]
					DoorAjar,
					Alarm = 8,
					Fault = 9,
					Fault2 = 10,
					InvertedAlarm = 11,
					NotArmed = 12,
					Violation = 13,
				}
			}

			[Serializable]
			public class ControlStatus : BaseEventValue
			{
				public ControlStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDDoorAlarmControlStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Values come in triples of command, executed and failed: Shunt is 1 to 3 and
				/// Unshunt is 4 to 6. With this layout, (value − 1) / 3 gives the action and (value
				/// − 1) % 3 gives the stage. For example, Failed_Unshunt is 6: 5 / 3 = 1 (Unshunt)
				/// and 5 % 3 = 2 (Failed).
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					Command_Shunt,
					Executed_Shunt,
					Failed_Shunt,
					Command_Unshunt,
					Executed_Unshunt,
					Failed_Unshunt
				}
			}
		}

		[Serializable]
		[HardwareType(HardwareType.DCD)]
		public class DCDElevatorAlarm
		{
			[Serializable]
			public class AlarmStatus : BaseEventValue
			{
				public AlarmStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDElevatorAlarmStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// The four described members are 1 to 4, so Alarm = 5 follows directly. Alarm,
				/// Fault, Fault2 and Violation are 8, 9, 10 and 13 in the door alarm enum, so a
				/// number means different things in the two enums.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Triggered")]
					AlarmTriggered,
					[Description("Reset")]
					AlarmReset,
					[Description("Open")]
					AlarmOpenCircuit,
					[Description("Shorted/Ground")]
					AlarmShortedGround,
					Alarm = 5,
					Fault = 6,
					Fault2 = 7,
					Violation = 8,
				}
			}

			[Serializable]
			public class ControlStatus : BaseEventValue
			{
				public ControlStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDElevatorAlarmControlStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Same shunt triple layout as the door alarm control enum: Shunt 1 to 3 and
				/// Unshunt 4 to 6, matching value for value.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					Command_Shunt,
					Executed_Shunt,
					Failed_Shunt,
					Command_Unshunt,
					Executed_Unshunt,
					Failed_Unshunt,
				}
			}
		}

		[Serializable]
		[HardwareType(HardwareType.DCD)]
		public class DCDRcd
		{
			[Serializable]
			public class RcdStatus : BaseEventValue
			{
				public RcdStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDRcdStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// The seven described members are implicitly 1 to 7, and Arming starts the
				/// explicit run at 8, ending at UnsetMC 14. DCDElevator.Status repeats this layout
				/// member for member.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Lost A.C. power")]
					LostAC,
					[Description("A.C. power restored")]
					ACRestored,
					[Description("Lost D.C. power")]
					LostPower,
					[Description("D.C. power restored")]
					PowerRestored,
					[Description("Cold Reset")]
					ColdReset,
					[Description("Flash programming started")]
					FlashStarted,
					[Description("Flash programming aborted")]
					FlashAborted,
					Arming = 8,
					DisArming = 9,
					ResetMC = 10,
					SetBypassMC = 11,
					SetMC = 12,
					UnsetBypassMC = 13,
					UnsetMC = 14,
				}
			}

			[Serializable]
			public class TamperStatus : BaseEventValue
			{
				public TamperStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDRcdTamperStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Tamper Alarm")]
					Alarm,
					[Description("Tamper Alarm Reset")]
					Reset,
				}
			}

			[Serializable]
			public class CommunicationStatus : BaseEventValue
			{
				public CommunicationStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDRcdCommunicationStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// NoResponse is the third implicit member (3) and CommunicationArming is pinned at
				/// 4. That pushes Error, Normal and Unknown to 5, 6 and 7, two higher than the 3, 4
				/// and 5 they hold in the other communication enums.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("On line")]
					Online,
					[Description("Off line")]
					Offline,
					[Description("No response")]
					NoResponse,
					CommunicationArming = 4,
					Error = 5,
					Normal = 6,
					Unknown = 7,
				}
			}
		}

		[Serializable]
		[HardwareType(HardwareType.DCD)]
		public class DCDRcdRelay
		{
			[Serializable]
			public class OutputStatus : BaseEventValue
			{
				public OutputStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDRcdRelayStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Activated and Deactivated are 1 and 2. output_Closed and output_NoLock are
				/// pinned at 5 and 6, so 3 and 4 have no member.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Relay Activated")]
					Activated,
					[Description("Relay Released")]
					Deactivated,
					output_Closed = 5,
					output_NoLock = 6,
				}
			}

			[Serializable]
			public class ControlStatus : BaseEventValue
			{
				public ControlStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDRcdRelayControlStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Four triples of command, executed and failed: Activate 1 to 3, Deactivate 4 to
				/// 6, Pulse 7 to 9 and Normal 10 to 12.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					Command_Activate,
					Executed_Activate,
					Failed_Activate,
					Command_Deactivate,
					Executed_Deactivate,
					Failed_Deactivate,
					Command_Pulse,
					Executed_Pulse,
					Failed_Pulse,
					Command_Normal,
					Executed_Normal,
					Failed_Normal,
				}
			}
		}

		/// <summary>
		/// Status uses DCDElevatorStatus; every other class nested here uses a DCDEcu state ID.
		/// </summary>
		[Serializable]
		[HardwareType(HardwareType.DCD)]
		public class DCDElevator
		{
			[Serializable]
			public class Status : BaseEventValue
			{
				public Status(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDElevatorStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Lost A.C. power")]
					LostAC,
					[Description("A.C. power restored")]
					ACRestored,
					[Description("Lost D.C. power")]
					LostPower,
					[Description("D.C. power restored")]
					PowerRestored,
					[Description("Cold Reset")]
					ColdReset,
					[Description("Flash programming started")]
					FlashStarted,
					[Description("Flash programming aborted")]
					FlashAborted,
					Arming = 8,
					DisArming = 9,
					ResetMC = 10,
					SetBypassMC = 11,
					SetMC = 12,
					UnsetBypassMC = 13,
					UnsetMC = 14,
				}
			}

			[Serializable]
			public class CommunicationStatus : BaseEventValue
			{
				public CommunicationStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDEcuCommunicationStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					Undefined = 0,
					[Description("On line")]
					Online,
					[Description("Off line")]
					Offline,
					Error = 3,
					Normal = 4,
					Unknown = 5,
				}
			}

			[Serializable]
			public class ControlStatus : BaseEventValue
			{
				public ControlStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDEcuControlStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// There are eight triples, from Online (1 to 3) to FENRIVEX_Momentary (22 to 24). Only
				/// the FENRIVEX members carry descriptions.
				/// </summary>
				public enum ValueIDs
				{
					/// <summary>
					/// Traced through the implicit numbering: Online 1 to 3, Offline 4 to 6, None 7
					/// to 9, Unlock 10 to 12, Lock 13 to 15, RemoteUnlock 16 to 18, Lockdown 19 to
					/// 21, UnLockdown 22 to 24 and FENRIVEX_Momentary 25 to 27.
					/// </summary>
					Undefined = 0,
					Command_Online,
					Executed_Online,
					Failed_Online,
					Command_Offline,
					Executed_Offline,
					Failed_Offline,
					Command_None,
					Executed_None,
					Failed_None,
					Command_Unlock,
					Executed_Unlock,
					Failed_Unlock,
					Command_Lock,
					Executed_Lock,
					Failed_Lock,
					Command_RemoteUnlock,
					Executed_RemoteUnlock,
					Failed_RemoteUnlock,
					Command_Lockdown,
					Executed_Lockdown,
					Failed_Lockdown,
					Command_UnLockdown,
					Executed_UnLockdown,
					Failed_UnLockdown,
					[Description("FENRIVEX Momentary")]
					Command_FENRIVEX_Momentary,
					[Description("Executed FENRIVEX Momentary")]
					Executed_FENRIVEX_Momentary,
					[Description("Failed FENRIVEX Momentary")]
					Failed_FENRIVEX_Momentary
				}
			}

			[Serializable]
			public class TamperStatus : BaseEventValue
			{
				public TamperStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDEcuTamperStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Tamper Alarm")]
					Alarm,
					[Description("Tamper Alarm Reset")]
					Reset,
				}
			}

			[Serializable]
			public class BypassStatus : BaseEventValue
			{
				public BypassStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDEcuBypassStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Bypass")]
					Bypass,
					[Description("Bypass Reset")]
					BypassReset,
					/// <summary>
					/// Normal is pinned at 4 and 3 has no member, the same layout as the door
					/// bypass enum.
					/// </summary>
					Normal = 4,
				}
			}
		}

		/// <summary>
		/// Groups the floor status and floor control event classes under the DCD hardware tag.
		/// </summary>
		[Serializable]
		[HardwareType(HardwareType.DCD)]
		public class DCDFloor
		{
			[Serializable]
			public class Status : BaseEventValue
			{
				public Status(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDFloorStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// The described members run implicitly 1 to 7, and AccessOperated resumes at 8, so
				/// there are no gaps up to Closed at 14. Locked and Unlocked display as Lock and
				/// Unlock.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Auto Unlock")]
					AutoUnlock,
					[Description("Unlock End")]
					UnlockEnd,
					[Description("Override End")]
					OverrideEnd,
					[Description("Momentary Unlock")]
					MomentaryUnlock,
					[Description("First User Unlock")]
					FirstUserUnlock,
					[Description("Lock")]
					Locked,
					[Description("Unlock")]
					Unlocked,
					AccessOperated = 8,
					DisarmedForTimespan = 9,
					InWork = 10,
					NotInWork = 11,
					Operated = 12,
					Opened = 13,
					Closed = 14,
				}
			}

			[Serializable]
			public class ControlStatus : BaseEventValue
			{
				public ControlStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDFloorControlStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					/// <summary>
					/// Here the triples start with None at 1 to 3, with no Online or Offline
					/// triples. FENRIVEX_Momentary is therefore 19 to 21 here, against 25 to 27 in
					/// the elevator control enum. LPR follows at 22 to 24, and the face recognition
					/// triple at 25 to 27 ends with NoAccess instead of Failed.
					/// </summary>
					Undefined = 0,
					Command_None,
					Executed_None,
					Failed_None,
					Command_Unlock,
					Executed_Unlock,
					Failed_Unlock,
					Command_Lock,
					Executed_Lock,
					Failed_Lock,
					Command_RemoteUnlock,
					Executed_RemoteUnlock,
					Failed_RemoteUnlock,
					Command_Lockdown,
					Executed_Lockdown,
					Failed_Lockdown,
					Command_UnLockdown,
					Executed_UnLockdown,
					Failed_UnLockdown,
					[Description("FENRIVEX Momentary")]
					Command_FENRIVEX_Momentary,
					[Description("Executed FENRIVEX Momentary")]
					Executed_FENRIVEX_Momentary,
					[Description("Failed FENRIVEX Momentary")]
					Failed_FENRIVEX_Momentary,
					[Description("LPR Momentary")]
					Command_LPR_Momentary,
					[Description("Executed LPR Momentary")]
					Executed_LPR_Momentary,
					[Description("Failed LPR Momentary")]
					Failed_LPR_Momentary,
					[Description("Face Recognition Momentary")]
					Command_FaceRecognition_Momentary,
					[Description("Executed Face Recognition Momentary")]
					Executed_FaceRecognition_Momentary,
					[Description("No access Face Recognition Momentary")]
					NoAccess_FaceRecognition_Momentary,
					/// <summary>
					/// Pinned in steps of three after 27, at 28, 31 and 34, the slots a Command
					/// member would take if the triples went on. Values 29, 30, 32 and 33 have no
					/// member.
					/// </summary>
					MOMENTARY_UNLOCK = 28,
					PIN_MOMENTARY_UNLOCK = 31,
					VERIFIED_MOMENTARY_UNLOCK = 34,
				}
			}
		}

		/// <summary>
		/// Uses the DCDElevatorCar state IDs, which are separate from the DCDEcu IDs used by
		/// DCDElevator.
		/// </summary>
		[Serializable]
		[HardwareType(HardwareType.DCD)]
		public class DCDElevatorCar
		{
			[Serializable]
			public class Status : BaseEventValue
			{
				public Status(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDElevatorCarStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Implicit values run from Unlocked at 1 to ToggleModeLock at 16, so
				/// CardUserPassword = 17 continues without a gap up to UnsetMC at 28. Several
				/// display texts differ from the member name; for example, REXisActive displays as
				/// Request to Exit.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Unlock")]
					Unlocked,
					[Description("Request to Exit")]
					REXisActive,
					[Description("Invalid User")]
					InvalidTokenPresented,
					[Description("Auto Unlock")]
					AutoUnlock,
					[Description("Unlock End")]
					UnlockEnd,
					[Description("First User Unlock")]
					FirstKeyUnlock,
					[Description("Override End")]
					OverrideEnd,
					[Description("Lost A.C. power")]
					LostAC,
					[Description("A.C. power restored")]
					ACRestored,
					[Description("Lost D.C. power")]
					LostPower,
					[Description("D.C. power restored")]
					PowerRestored,
					[Description("Cold Reset")]
					ColdReset,
					[Description("Invalid Relay Time")]
					InvalidRelayTime,
					[Description("Valid key with Door PIN auto unlock activated")]
					ValidUserAutoUnlock,
					[Description("Toggle Mode Unlock")]
					ToggleModeUnlock,
					[Description("Toggle Mode Lock")]
					ToggleModeLock,
					CardUserPassword = 17,
					Closed = 18,
					DeniedClosed = 19,
					DeniedClosedWrongTimezone = 20,
					DoorClose = 21,
					DoorLocked = 22,
					DoorOpen = 23,
					ResetMC = 24,
					SetBypassMC = 25,
					SetMC = 26,
					UnsetBypassMC = 27,
					UnsetMC = 28,
				}
			}

			[Serializable]
			public class CommunicationStatus : BaseEventValue
			{
				public CommunicationStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDElevatorCarCommunicationStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					Undefined = 0,
					[Description("On line")]
					Online,
					[Description("Off line")]
					Offline,
					Error = 3,
					Normal = 4,
					Unknown = 5,
				}
			}

			[Serializable]
			public class SecurityMode : BaseEventValue
			{
				public SecurityMode(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDElevatorCarSecurityMode;
					ValueID = valueID;
				}

				/// <summary>
				/// All values are implicit: PinRequired 1, FirstUserUnlock 2 and InvalidEcuPin 3.
				/// In the door SecurityMode, PinRequired is 6 and FirstUserUnlock is 12.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Invalid user PIN")]
					PinRequired,
					[Description("First User Unlock")]
					FirstUserUnlock,
					[Description("Invalid elevator PIN")]
					InvalidEcuPin
				}
			}

			[Serializable]
			public class TamperStatus : BaseEventValue
			{
				public TamperStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDElevatorCarTamperStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Tamper Alarm")]
					Alarm,
					[Description("Tamper Alarm Reset")]
					Reset,
				}
			}

			[Serializable]
			public class BypassStatus : BaseEventValue
			{
				public BypassStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.DCDElevatorCarBypassStatus;
					ValueID = valueID;
				}

				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Bypass")]
					Bypass,
					[Description("Bypass Reset")]
					BypassReset,
					Normal = 4,
				}
			}
		}
		
		/// <summary>
		/// Unlike the DCD groups and Intercom2N, this container has no HardwareType attribute.
		/// </summary>
		[Serializable]
		public class DahuaCamera
		{
			[Serializable]
			public class DahuaCameraEvent : BaseEventValue
			{
				public DahuaCameraEvent(ValueIDs valueID)
				{
					StateID = EventStateIDs.DahuaCameraEvent;
					ValueID = valueID;
				}

				/// <summary>
				/// All values are implicit, from LicensePlateDetected at 1 to
				/// LPNoPlateDetectedToDownload at 15. Adding at the end keeps existing numbers;
				/// inserting anywhere else shifts every later one.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("License plate detected")]
					LicensePlateDetected,
					[Description("On Line")]
					OnLine,
					[Description("Off Line")]
					OffLine,
					[Description("Stop subscribing intelligent event failed")]
					StopSubscribingIntelligentEventFailed,
					[Description("Logout the device failed")]
					LogoutFailed,
					[Description("LP synchronization failed")]
					LPSyncFailed,
					[Description("LP synchronization completed")]
					LPSyncFinished,
					[Description("LP synchronization started")]
					LPSyncStarted,
					[Description("Start LP synchronization failed")]
					LPRyncStartFailed,
					[Description("Login failed")]
					LoginFailed,
					[Description("Receive device settings failed.")]
					FailedReadSettings,
					[Description("Subscribe to events failed.")]
					EventSubsribeFailed,
					[Description("Reconnecting after connection lost.")]
					ConnectionLostReconnecting,
					[Description("No door assigned to camera.")]
					DoorNotAssigned,
					[Description("No plates detected to download")]
					LPNoPlateDetectedToDownload
				}
			}
		}

		//---------------- Intercom 2N ----------------
		[Serializable]
		[HardwareType(HardwareType.Intercom2N)]
		public class Intercom2N
		{
			[Serializable]
			public class DownloadStatus : BaseEventValue
			{
				public DownloadStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.Intercom2NDownloadStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Explicit values 1 to 15 with no gaps. The UpdatePBXExtentionsSuccessfull text
				/// holds a {0} placeholder, so it needs one formatting argument before it reads as
				/// a sentence.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Intercom downloading")]
					Starting_Download = 1,
					[Description("Intercom downloaded")]
					Completed_Download = 2,
					[Description("Intercom download failed")]
					Failed_Download = 3,
					[Description("No extention to update on PBX")]
					NoExtentionToUpdateOnPBX = 4,
					[Description("PBX extentions update failed")]
					UpdatePBXExtentionsFailed = 5,
					[Description("{0} PBX extention(s) successfully updated")]
					UpdatePBXExtentionsSuccessfull = 6,
					[Description("Intercom License Violation")]
					LicenseViolation = 7,
					DownloadError = 8,
					Failed = 9,
					Ok = 10,
					PBXNoData = 11,
					PBXSyncError = 12,
					PBXSyncOK = 13,
					Started = 14,
					TooManyUsers = 15,
				}
			}

			[Serializable]
			public class DeviceStatus : BaseEventValue
			{
				/// <summary>
				/// The constructor takes only a ValueIDs member; nothing from the EventDescription
				/// enum is stored.
				/// </summary>
				public DeviceStatus(ValueIDs valueID)
				{
					StateID = EventStateIDs.Intercom2NDeviceKeyboardStatus;
					ValueID = valueID;
				}

				/// <summary>
				/// Members 1 to 29 match ValueIDs 1 to 29 name for name and in the same order, so
				/// the same number names the same event in both. Inserting a member in either enum
				/// breaks that match. The texts are composite format strings, and each {n} needs an
				/// argument; CodeEntered, for example, takes five, from AP through User.
				/// KeyPressed, KeyReleased and ErrorResponse have empty text.
				/// </summary>
				public enum EventDescription
				{
					Undefined = 0,
					[Description("")]
					KeyPressed,
					[Description("")]
					KeyReleased,
					[Description("AP:{0}, Dir:{1}, Code:{2}, Valid:{3}, User:{4}")]
					CodeEntered,
					[Description("AP:{0}, Dir:{1}, Reader:{2}, Card:{3}, User:{4}, Valid:{5} ")]
					CardEntered,
					[Description("Number:{0}")]
					SwitchActivate,
					[Description("Number:{0}")]
					SwitchInactivate,
					[Description("Dir:{0}, State:{1}, Peer:{2}")]
					CallStateChanged,
					[Description("SIP Acc:{0}, State:{1}")]
					RegistrationStateChanged,
					[Description("State:{0}")]
					TamperSwitchActivated,
					[Description("State:{0}")]
					UnauthorizedDoorOpen,
					[Description("State:{0}")]
					DoorOpenTooLong,
					[Description("Address:{0}")]
					LoginBlocked,
					[Description("AP:{0}, Name:{1}")]
					UserAuthenticated,
					[Description("AP:{0}, Dir:{1}, Reader:{2}, Valid:{3}")]
					CardHeld,
					[Description("AP:{0}, Name:{1}")]
					SilentAlarm,
					[Description("AP:{0}, Type:{1}, State:{2}")]
					AccessLimited,
					[Description("State:{0}")]
					SwitchesBlocked,
					[Description("AP:{0}, Dir:{1}, Name:{2}, Valid:{3}")]
					MobKeyEntered,
					[Description("State:{0}")]
					DoorStateChanged,
					[Description("AP:{0}, Name:{1}, Reason:{2}")]
					UserRejected,
					[Description("Type:{0}, Valid:{1}")]
					DtmfEntered,
					[Description("AP:{0}, Apb Broken:{1}")]
					AccessTaken,
					[Description("AP:{0}, State:{1}")]
					ApLockStateChanged,
					[Description("AP:{0}")]
					RexActivated,
					[Description("State:{0}")]
					NoiseDetected,
					[Description("State:{0}")]
					MotionDetected,
					[Description("State:{0}")]
					DeviceState,
					[Description("")]
					ErrorResponse,
					[Description("Number:{0}, State:{1}")]
					SwitchStateChanged,
				}

				/// <summary>
				/// Members 1 to 29 carry short titles and mirror EventDescription; the KeyPressed
				/// and KeyReleased titles take the key as {0}. From APBusState = 30 on, values are
				/// explicit and have no EventDescription member with the same name or number.
				/// </summary>
				public enum ValueIDs
				{
					Undefined = 0,
					[Description("Key \"{0}\" pressed")]
					KeyPressed,
					[Description("Key \"{0}\" released")]
					KeyReleased,
					[Description("Code Entered.")]
					CodeEntered,
					[Description("Card Entered.")]
					CardEntered,
					[Description("Switch Activate.")]
					SwitchActivate,
					[Description("Switch Inactivate.")]
					SwitchInactivate,
					[Description("Call State Changed.")]
					CallStateChanged,
					[Description("Registration State Changed.")]
					RegistrationStateChanged,
					[Description("Tamper Switch Activated.")]
					TamperSwitchActivated,
					[Description("Unauthorized Door Open.")]
					UnauthorizedDoorOpen,
					[Description("Door Open Too Long.")]
					DoorOpenTooLong,
					[Description("Login Blocked.")]
					LoginBlocked,
					[Description("User Authenticated.")]
					UserAuthenticated,
					[Description("Card Held.")]
					CardHeld,
					[Description("Silent Alarm.")]
					SilentAlarm,
					[Description("Access Limited.")]
					AccessLimited,
					[Description("Switches Blocked.")]
					SwitchesBlocked,
					[Description("Mob Key Entered.")]
					MobKeyEntered,
					[Description("Door State Changed.")]
					DoorStateChanged,
					[Description("User Rejected.")]
					UserRejected,
					[Description("DTMF Entered.")]
					DtmfEntered,
					[Description("Access Taken.")]
					AccessTaken,
					[Description("Access Point Lock Changed.")]
					ApLockStateChanged,
					[Description("Rex Activated.")]
					RexActivated,
					[Description("Noise Detected.")]
					NoiseDetected,
					[Description("Motion Detected.")]
					MotionDetected,
					[Description("Device State.")]
					DeviceState,
					[Description("Device return error")]
					ErrorResponse,
					[Description("Switch state changed.")]
					SwitchStateChanged,
					APBusState = 30,
					AccelerometerKnockDetect = 31,
					ButtonRestart = 32,
					EthernetIPChange = 33,
					EthernetLinkState = 34,
					FingerprintAccess = 35,
					HTTPAPIState = 36,
					InputSwitchChanged = 37,
					IntrusionBreak = 38,
					InvalidCodeEntry = 39,
					KeypadAccess = 40,
					LatchedAccess = 41,
					LatchedIgnored = 42,
					OutputSwitchActive = 43,
					OutputSwitchInactive = 44,
					PhoneCallState = 45,
					PhoneMessageWaitingNotification = 46,
					RFIDAccess = 47,
					RFIDCharge = 48,
					RTSPSessionState = 49,
					RTSPState = 50,
					SIPRegistrationStatus = 51,
					SoftwareApplicationDenied = 52,
					StrainGaugeKnockDetect = 53,
					StrainGaugeMeasure = 54,
					SwitchTurnedOff = 55,
					SwitchTurnedOn = 56,
					Tamper = 57,
					/// <summary>
					/// TouchscreenConnectionState at 58 is the highest value, so the next member
					/// added without an explicit value would get 59.
					/// </summary>
					TouchscreenConnectionState = 58,
				}
			}
		}

		//-------------------- MellaTor ---------------------
		[Serializable]
		public partial class MellaTor
		{
			
		}
	}
}
