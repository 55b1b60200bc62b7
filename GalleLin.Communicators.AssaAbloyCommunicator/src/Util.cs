/*
 * Converts values between the access-control wrapper's types and the Millenium event-state types,
 * builds log and error text, and reads operator, door and reader rows through
 * AssaAbloyCommunicator.Instance.SqlAccess. The enum converters share one pattern: a switch maps
 * the known members, and an unknown member is logged through Settings.Default.Logger and gets a
 * fallback value instead of an exception. DoorAttribute turns both kinds of attribute array into
 * name/value tuples and passes them to one overload that fills a single object. The DB helpers
 * dereference the communicator instance and its SqlAccess, so both must exist before these helpers
 * are called.
 */
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;
using GalleLin.AssaAbloyWrapper.Management;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using AssaAbloyController = GalleLin.Common.EventStateValue.AssaAbloyController;
using AssaAbloyDoor = GalleLin.Common.EventStateValue.AssaAbloyDoor;
using AssaAbloyReader = GalleLin.Common.EventStateValue.AssaAbloyReader;
using GalleLin.DataProvider.Models.MillenniumNet; 
namespace GalleLin.Communicators.AssaAbloyCommunicator;

static class Util
{
	#region PublicMethods
		#region Assa_AccessControl_Conversion
			/// <summary>
			/// Returns a set rather than a single flag so that Normal can map to no flags at all.
			/// An unknown value is logged and also yields an empty set, so callers cannot tell it
			/// apart from Normal by the result alone.
			/// </summary>
			public static HashSet<AssaAbloyWrapper.AccessControl.UserFlag> ToAssaUserFlag(	this CardUserFlag val)
			{
				var l_Logger = Settings.Default.Logger;
				var result   = new HashSet<AssaAbloyWrapper.AccessControl.UserFlag>();
				switch (val)
				{
					case CardUserFlag.Deadman:     result.Add(AssaAbloyWrapper.AccessControl.UserFlag.DEADMAN); break;
					case CardUserFlag.Informative: result.Add(AssaAbloyWrapper.AccessControl.UserFlag.FREEZE);  break;
					case CardUserFlag.Normal: break;
					default:
						l_Logger.LogError("ToAssaUserFlag(): Cannot convert int to UserFlag. Unknown type: {0}", val);
						break;
				}

				return result;
			}

			/// <summary>
			/// Starts from GENERAL so that an unknown AccessLevelType is logged and still converts
			/// to GENERAL rather than throwing.
			/// </summary>
			public static AssaAbloyWrapper.AccessControl.AuthorizationType ToAssaAccessLevelType(this AccessLevelType val)
			{
				var l_Logger           = Settings.Default.Logger;
				AssaAbloyWrapper.AccessControl.AuthorizationType result = AssaAbloyWrapper.AccessControl.AuthorizationType.GENERAL;
				switch (val)
				{
					case AccessLevelType.Clock:   result = AssaAbloyWrapper.AccessControl.AuthorizationType.CLOCK;   break;
					case AccessLevelType.Lockout: result = AssaAbloyWrapper.AccessControl.AuthorizationType.LOCKOUT; break;
					case AccessLevelType.Master:  result = AssaAbloyWrapper.AccessControl.AuthorizationType.MASTER;  break;
					case AccessLevelType.General: result = AssaAbloyWrapper.AccessControl.AuthorizationType.GENERAL; break;
					default:
						l_Logger.LogError("ToAssaAccessLevelType(): Cannot convert AccessLevelType to AccessControl.AuthorizationType. Unknown type: {0}", val);
						break;
				}

				return result;
			}
		#endregion Assa_AccessControl_Conversion
		#region Millenium
			/// <summary>
			/// An unknown status is logged and returns the default value of the target enum, not a
			/// chosen member.
			/// </summary>
			public static AssaAbloyController.CommunicationStatus.ValueIDs ToMillenium	(	this Dsr.CommunicationStatus val)
			{
				var l_Logger = Settings.Default.Logger;

				AssaAbloyController.CommunicationStatus.ValueIDs result = default;
				switch (val)
				{
					case Dsr.CommunicationStatus.Connecting: result = AssaAbloyController.CommunicationStatus.ValueIDs.Connecting; break;
					case Dsr.CommunicationStatus.Offline:    result = AssaAbloyController.CommunicationStatus.ValueIDs.Offline;    break;
					case Dsr.CommunicationStatus.Online:     result = AssaAbloyController.CommunicationStatus.ValueIDs.Online;     break;
					case Dsr.CommunicationStatus.Undefined:  result = AssaAbloyController.CommunicationStatus.ValueIDs.Undefined;  break;
					default:
						l_Logger.LogError("ToMillenium(): Cannot convert Dsr.CommunicationStatus to EventStateValue.AssaAbloyController.CommunicationStatus. Unknown type: {0}", val);
						break;
				}

				return result;
			}

			/// <summary>
			/// Maps reader connectivity: true gives Online and false gives Offline; there is no
			/// Undefined case.
			/// </summary>
			public static AssaAbloyReader.CommunicationStatus.ValueIDs ToMillenium(this bool val) => val
				? AssaAbloyReader.CommunicationStatus.ValueIDs.Online
				: AssaAbloyReader.CommunicationStatus.ValueIDs.Offline;

			/// <summary>
			/// Maps each wrapper synchronization state to the reader state of matching meaning;
			/// OK_OUT_OF_SYNC becomes OutOfSync. Unmapped values are logged and give the enum's
			/// default value.
			/// </summary>
			public static AssaAbloyReader.SynchronizationStatus.ValueIDs ToMillenium(this AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus val)
			{
				var l_Logger = Settings.Default.Logger;

				AssaAbloyReader.SynchronizationStatus.ValueIDs result = default;
				switch (val)
				{
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.DOWNLOADING:     result = AssaAbloyReader.SynchronizationStatus.ValueIDs.Downloading;     break;
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.INITIAL:         result = AssaAbloyReader.SynchronizationStatus.ValueIDs.Initial;         break;
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.OK:              result = AssaAbloyReader.SynchronizationStatus.ValueIDs.Ok;              break;
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.OK_OUT_OF_SYNC:  result = AssaAbloyReader.SynchronizationStatus.ValueIDs.OutOfSync;       break;
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.OK_TAMPERED:     result = AssaAbloyReader.SynchronizationStatus.ValueIDs.OkTampered;      break;
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.UPLOADING:       result = AssaAbloyReader.SynchronizationStatus.ValueIDs.Uploading;       break;
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.UPLOADING_FAILED:result = AssaAbloyReader.SynchronizationStatus.ValueIDs.UploadingFailed; break;
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.USER_DEFINED:    result = AssaAbloyReader.SynchronizationStatus.ValueIDs.UserDefined;     break;
					case AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus.UNDEFINED:       result = AssaAbloyReader.SynchronizationStatus.ValueIDs.Undefined;       break;
					default:
						l_Logger.LogError("ToMillenium(): Cannot convert Management.AccessPointSynchronizationStatus to EventStateValue.AssaAbloyDoor.SynchronizationStatus.ValueIDs. Unknown type: {0}", val);
						break;
				}

				return result;
			}
		#endregion Millenium
		#region DateTimeConvert
			public static AssaAbloyWrapper.AccessControl.LocalDate ToHardwareLocalDate(this DateTime val) => new()
			{
				year       = val.Year,
				month      = val.Month,
				dayOfMonth = val.Day
			};

			/// <summary>
			/// Milliseconds are always sent as 0, so 14:05:09.750 becomes 14:05:09.000.
			/// </summary>
			public static AssaAbloyWrapper.AccessControl.LocalTime ToHardwareLocalTime(this DateTime val) => new()
			{
				hour        = val.Hour,
				minute      = val.Minute,
				second      = val.Second,
				millisecond = 0
			};

			/// <summary>
			/// Combines the date and time conversions; DateTime.Kind is not carried over, so the
			/// hardware receives the wall-clock fields exactly as given.
			/// </summary>
			public static AssaAbloyWrapper.AccessControl.LocalDateTime ToHardwareLocalDateTime(this DateTime val) => new()
			{
				localDate = val.ToHardwareLocalDate(),
				localTime = val.ToHardwareLocalTime()
			};

			/// <summary>
			/// Rebuilds a DateTime from the hardware structure, dropping milliseconds. The hardware
			/// fields are not range-checked, so a value such as month 13 makes the DateTime
			/// constructor throw ArgumentOutOfRangeException.
			/// </summary>
			public static DateTime ToUltraDateTime(this AssaAbloyWrapper.AccessControl.LocalDateTime val, DateTime dtDefault)
			{
				// Without a date there is nothing to build, so the caller's fallback is returned.
				if (null == val.localDate)
					return dtDefault;
				// A missing localTime gives midnight; for example, date 2020-03-01 with no time
				// yields 2020-03-01 00:00:00.
				return new DateTime(val.localDate.year,
					val.localDate.month,
					val.localDate.dayOfMonth,
					null != val.localTime ? val.localTime.hour      : 0,
					null != val.localTime ? val.localTime.minute    : 0,
					null != val.localTime ? val.localTime.second    : 0);
			}
		#endregion DateTimeConvert


		/// <summary>
		/// Builds a multi-section text with one header per non-empty list and one tab-indented line
		/// per item. A null or empty list adds nothing, so four empty lists return "". Each list is
		/// enumerated twice, once by Count() and once by All().
		/// </summary>
		public static string GetDetail(IEnumerable<string> deleted, IEnumerable<string> added, IEnumerable<string> updated, IEnumerable<string> fulled)
		{
			var strMsg = string.Empty;
			if (deleted != null && deleted.Count() != 0)
			{
				strMsg += "Deleted:\r\n\t";
				// All() is used only to visit every item; the lambda always returns true, so no
				// item is skipped.
				deleted.All(val => { strMsg += val + "\r\n\t"; return true; });
				// Each item is followed by "\r\n\t", so trimming removes the last tab and the next
				// header starts at the beginning of a line. For example, deleted ["A","B"] gives
				// "Deleted:\r\n\tA\r\n\tB\r\n".
				strMsg = strMsg.TrimEnd('\t');
			}

			if (added != null && added.Count() != 0)
			{
				strMsg += "Added:\r\n\t";
				added.All(val => { strMsg += val + "\r\n\t"; return true; });
				strMsg = strMsg.TrimEnd('\t');
			}

			if (updated != null && updated.Count() != 0)
			{
				strMsg += "Updated:\r\n\t";
				updated.All(val => { strMsg += val + "\r\n\t"; return true; });
				strMsg = strMsg.TrimEnd('\t');
			}

			if (fulled != null && fulled.Count() != 0)
			{
				strMsg += "Full:\r\n\t";
				fulled.All(val => { strMsg += val + "\r\n\t"; return true; });
				strMsg = strMsg.TrimEnd('\t');
			}

			return strMsg;
		}


		/// <summary>
		/// Serializes by the runtime type of o, not the static type, so derived-class fields are
		/// included; a null o throws before serialization.
		/// </summary>
		public static XmlElement SerializeToXmlElement(this object o)
		{
			var doc = new XmlDocument();
			// The nodes are only committed to doc when the writer is disposed, so DocumentElement
			// must be read after the using block.
			using (var writer = doc.CreateNavigator().AppendChild())
			{
				new XmlSerializer(o.GetType()).Serialize(writer, o);
			}

			return doc.DocumentElement;
		}

		/// <summary>
		/// Joins messages: "" plus "A" gives "A", while "A" plus "B" gives "A." followed by
		/// Environment.NewLine and "B". A null or empty str never gets the separator.
		/// </summary>
		public static string AppenLine(this string str, string error)
		{
			if (!string.IsNullOrEmpty(str))
				str += '.' + Environment.NewLine;
			str += error;
			return str;
		}
	#endregion PublicMethods

	#region Sub_Classes

		/// <summary>
		/// Database lookups for command handling, all made through the communicator's SqlAccess.
		/// </summary>
		public static class DB
		{
			/// <summary>
			/// Takes the first operator row for the id and gives "" when there is none or its Login
			/// is null.
			/// </summary>
			public static string GetOperatorName(int id) => AssaAbloyCommunicator.Instance.SqlAccess.Operators_GetList(id).FirstOrDefault()?.Login ?? "";

			/// <summary>
			/// Resolves which controller a command targets and returns 0 when none can be found.
			/// </summary>
			public static int GetDsrID(CommandMessage cmd)
			{
				// An ObjectID of 0 short-circuits before any database call.
				if (cmd.ObjectID == 0)
					return 0;

				var l_Logger = Settings.Default.Logger;

				var result = 0;
				switch (cmd.ObjectType)
				{
					// For a controller the object id already is the controller id.
					case ObjectType.AssaAbloyController:
						return cmd.ObjectID;
					case ObjectType.AssaAbloyDoor:
					{
						var t = AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDoors_GetList(cmd.ObjectID).FirstOrDefault();
						// A door or reader with no matching row is logged and falls through to 0.
						if (t != null)
							result = t.ControllerID;
						else
							l_Logger.LogError("DB.GetDsrID(): Cannot find door:{0} for command:{1}", cmd.ObjectID, cmd);
					}
						break;
					case ObjectType.AssaAbloyReader:
					{
						var t = AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyReaders_GetList(cmd.ObjectID).FirstOrDefault();
						if (t != null)
							result = t.ControllerID;
						else
							l_Logger.LogError("DB.GetDsrID(): Cannot find reader:{0} for command:{1}", cmd.ObjectID, cmd);
					}
						break;
				}

				// Object types other than controller, door and reader also return 0, and nothing
				// is logged for them.
				return result;
			}

			/// <summary>
			/// Records the outcome of an operator's command, keyed by sender, command, object id
			/// and object type; strError carries the error text.
			/// </summary>
			public static void WriteOperatorCommandResultInDb(CommandMessage cmd, string strError) => AssaAbloyCommunicator.Instance.SqlAccess.OperatorCommandResult_Add(cmd.SenderID, cmd.CommandID, cmd.ObjectID, cmd.ObjectType, strError);
		}

		/// <summary>
		/// Holds the attribute values reported for one door; any attribute not present keeps its
		/// field default.
		/// </summary>
		public class DoorAttribute
		{
			/// <summary>
			/// Both array overloads project to (name, value) tuples and delegate to the tuple
			/// overload; a null array gives a DoorAttribute with only defaults.
			/// </summary>
			public static DoorAttribute Convert(AccessPointAttributeValue[]? attributes)
			{
				if (null == attributes)
					return new DoorAttribute();
				return Convert(attributes.Select(v => Tuple.Create(v.name, v.Value)));
			}

			public static DoorAttribute Convert(AssaAbloyWrapper.DsrCallback.AccessPointAttributeValue[]? attributes)
			{
				if (null == attributes)
					return new DoorAttribute();
				return Convert(attributes.Select(
					v => Tuple.Create(v.name, v.Value)));
			}

			/// <summary>
			/// Assigns attributes in input order, so a repeated attribute name ends with its last
			/// value.
			/// </summary>
			public static DoorAttribute Convert(IEnumerable<Tuple<AssaAbloyWrapper.DsrCallback.AccessPointAttribute, string>> attributes)
			{
				if (null == attributes)
					return new DoorAttribute();

				var l_Logger = Settings.Default.Logger;
				var result   = new DoorAttribute();
				foreach (var attr in attributes)
				{
					switch (attr.Item1)
					{
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.SERIAL_NUMBER: result.SerialNumber    = attr.Item2; break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.DESCRIPTION:   result.Description     = attr.Item2; break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.FIRMWARE_VER:  result.FirmwareVersion = attr.Item2; break;

						// bool.Parse and double.Parse throw FormatException on text they cannot
						// read, which aborts the conversion of the whole attribute list.
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.FIRMWARE_TAMPER: result.FirmwareTampered = bool.Parse(attr.Item2); break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.LOCK_STATUS:     result.LockStatus       = GetLockStatus(attr.Item2);   break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.CONTACT_STATUS:  result.ContactStatus    = GetContactStatus(attr.Item2); break;
						// InvariantCulture makes "3.6" parse as 3.6 whatever the host locale.
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.POWER_LEVEL:     result.BatteryLevel     = double.Parse(attr.Item2, System.Globalization.CultureInfo.InvariantCulture); break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.POWER_SUPPLY:    result.DcVoltage        = double.Parse(attr.Item2, System.Globalization.CultureInfo.InvariantCulture); break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.POWER_STATUS:    result.BatteryStatus    = attr.Item2; break;

						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.HW_VER: break; // Unused
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.SENSOR_VALUE: break; // Unused

						// These attributes are listed explicitly so that they are ignored quietly
						// instead of reaching the default branch and being logged as unknown.
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.ACCESS_INTERFACE_ID: break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.CL_INBOUND: break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.INV_INBOUND: break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.DoorPhysicalStateMachineStatus: break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.DoorLogicalStateMachineStatus: break;
						case AssaAbloyWrapper.DsrCallback.AccessPointAttribute.A255_Whitelist_Feature: break;
						default:
							l_Logger.LogError("DoorAttribute.Convert(): Unknown type {0}, value {1}", attr.Item1, attr.Item2);
							break;
					}
				}

				return result;
			}


			/// <summary>
			/// The comparison is case-sensitive: NORMAL maps to Locked, PASSAGE to Unlocked and
			/// LOCKDOWN to Lockdown. Anything else, including "normal", gives Undefined.
			/// </summary>
			private static AssaAbloyDoor.LockStatus.ValueIDs GetLockStatus(string val)
			{
				var l_Logger = Settings.Default.Logger;

				if ("NORMAL" == val)   return AssaAbloyDoor.LockStatus.ValueIDs.Locked;
				if ("PASSAGE" == val)  return AssaAbloyDoor.LockStatus.ValueIDs.Unlocked;
				if ("LOCKDOWN" == val) return AssaAbloyDoor.LockStatus.ValueIDs.Lockdown;

				// An unknown lock state is logged as a warning, while an unknown contact state
				// below is logged as an error.
				l_Logger.LogWarning("DoorAttribute.GetLockStatus(): Unknown lock state {0}", val);
				return AssaAbloyDoor.LockStatus.ValueIDs.Undefined;
			}

			/// <summary>
			/// Case-sensitive mapping of the reported contact state, with unknown text giving
			/// Undefined.
			/// </summary>
			private static AssaAbloyDoor.ContactStatus.ValueIDs GetContactStatus(string val)
			{
				var l_Logger = Settings.Default.Logger;

				switch (val)
				{
					// NONE is treated the same as CLOSED.
					case "NONE":        return AssaAbloyDoor.ContactStatus.ValueIDs.Closed;
					case "CLOSED":      return AssaAbloyDoor.ContactStatus.ValueIDs.Closed;
					case "DOOR_HELD":   return AssaAbloyDoor.ContactStatus.ValueIDs.HeldOpen;
					case "FORCED_OPEN": return AssaAbloyDoor.ContactStatus.ValueIDs.ForcedOpen;
					default:
						l_Logger.LogError("DoorAttribute.GetContactStatus(): Unknown door state {0}", val);
						break;
				}
				return AssaAbloyDoor.ContactStatus.ValueIDs.Undefined;
			}

			/// <summary>
			/// Starts as Undefined so that a door which never reports lock or contact status is
			/// distinguishable from a reported state.
			/// </summary>
			public AssaAbloyDoor.LockStatus.ValueIDs    LockStatus    = AssaAbloyDoor.LockStatus.ValueIDs.Undefined;
			public AssaAbloyDoor.ContactStatus.ValueIDs ContactStatus = AssaAbloyDoor.ContactStatus.ValueIDs.Undefined;
			public bool   FirmwareTampered;
			public double BatteryLevel;
			public double DcVoltage;

			/// <summary>
			/// Strings default to "" rather than null when the attribute is absent.
			/// </summary>
			public string Description     = "";
			public string SerialNumber    = "";
			public string FirmwareVersion = "";
			public string BatteryStatus   = "";
		}
	#endregion Sub_Classes
}
