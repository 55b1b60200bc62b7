/*
 * Turns door, reader, card-format and region commands for a Mercury controller into packets queued
 * under a Tag, switching on each CommandMessage's CommandID. Download and update commands chain
 * system and hardware downloads, and the door and reader updates then clear and re-download reader
 * auto-triggers. Control commands first send a starting event, then build a packet tag through a
 * Door, Reader or Region call and attach GrantMsg and RejectMsg statuses that report the outcome.
 * Most control failures send a matching error event with sender -1, log the exception while the
 * controller is Online, and clear any tag already built. Unrecognised commands send an
 * UnknownCommand controller event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using static GalleLin.Common.EventStateValue.MercuryController;
using static GalleLin.Common.EventStateValue.MercuryDoor;
using static GalleLin.Common.EventStateValue.MercuryReader;
using static GalleLin.Common.EventStateValue.MercuryRegion;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Exceptions;
using GalleLin.ServerCommon.Enumerations;
using GalleLin.ServerCommon.Logging;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.MercuryCommunicator
{
    partial class Controller
    {
		/// <summary>
		/// Door and door-control commands. Download, update and region-style work goes under
		/// parentTag, while lock, unlock, momentary and lockout packets are built under
		/// _RootCmndTag instead.
		/// </summary>
		private void _DoorCmnd(CommandMessage cmndMsg, Tag parentTag, bool showMsg)
		{
			Tag TagCmndState = null;

			switch (cmndMsg.CommandID)
			{
				// Full door download. The steps go into one child packet tag in a fixed order:
				// time periods, reader packets, door packets, then the reader triggers are cleared
				// before they are downloaded again.
				case HardwareCommands.Download:
					try
					{
						Event.Controller.Send(this, DownloadStatus.ValueIDs.Downloading, _communicator, DateTime.Now, cmndMsg.SenderID);                               // Log event.
						// Every step below adds to this one child tag. The using block keeps the
						// EditingTag alive while its properties are set and its downloads are
						// queued.
						TagCmndState = parentTag.AddChild(Tag.Value.Packet);
						using (EditingTag TagState = new EditingTag(TagCmndState))
						{
							TagCmndState.CompanyID = Company;
							TagCmndState.ObjectID = cmndMsg.ObjectID;
							TagCmndState.DeviceType = MercuryDeviceType.Controller;
							// DoorError and Downloaded are the statuses this packet tag carries
							// for a rejected or granted result of the whole door download.
							TagCmndState.RejectMsg = new DownloadStatus(DownloadStatus.ValueIDs.DoorError);
							TagCmndState.GrantMsg = new DownloadStatus(DownloadStatus.ValueIDs.Downloaded);
							// Download passes the flag pair (true, false) here, while the update
							// path below passes (false, true) for the door packets.
							Device.System.Download(this, MercuryDeviceType.TimePeriod, TagCmndState, true, false, cmndMsg.SenderID); 					// Download timepriod first.
							Device.Hardware.Download(this, MercuryDeviceType.Reader, TagCmndState, true, false, cmndMsg.SenderID);					// Send packets to reader device.
							Device.Hardware.Download(this, MercuryDeviceType.Door, TagCmndState, true, false, cmndMsg.SenderID);						// Send packets to door device.
							_ClearAutoReaderTriggers(Scp, TagCmndState);																				// Clear Reader Triggers
							_DownloadReaderAutoTriggers(Scp, TagCmndState);																				// Download Reader Triggers
						}
					}
					catch (Exception exception)
					{
						// Failures on this path send no error event. The exception is logged only
						// while the controller is Online, and the partly filled tag is left as it
						// is.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._DoorCmnd.Door_Download: ");
						}
					}
					break;
				// Removed, Update and UpdateRelease share one path with no try/catch, so any
				// exception here goes back to the caller.
				case HardwareCommands.Removed:
				case HardwareCommands.Update:
				case HardwareCommands.UpdateRelease:
					TagCmndState = parentTag.AddChild(Tag.Value.Packet);
					using (EditingTag TagState = new EditingTag(TagCmndState))
					{
						TagCmndState.CompanyID = Company;
						TagCmndState.ObjectID = cmndMsg.ObjectID;
						TagCmndState.DeviceType = MercuryDeviceType.Controller;
						// The DoorStructure download is not sent now. It is registered on the
						// child tag as a commit action and runs against parentTag when that tag
						// commits, using the captured cmndMsg.SenderID.
						TagCmndState.AddCommit = () => Device.System.Download(this, MercuryDeviceType.DoorStructure, parentTag, true, false, cmndMsg.SenderID);  // Send so system will update.
						Device.Hardware.Download(this, MercuryDeviceType.Door, TagCmndState, false, true, cmndMsg.SenderID);						// Send packets to door device.
						_ClearAutoReaderTriggers(Scp, TagCmndState);																				// Clear Reader Triggers
						_DownloadReaderAutoTriggers(Scp, TagCmndState);																				// Download Reader Triggers
					}
					break;
				// Lock: a Locking event is sent first. Door.Lock then returns the packet tag, and
				// the Locked and LockError statuses are attached to it afterwards.
				case HardwareCommands.Door_Lock:
					try
					{
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.Locking, _communicator, DateTime.Now, cmndMsg.SenderID, null);     // Log event.
						Door door = new Door(this, cmndMsg.ObjectID);
						TagCmndState = door.Lock(_RootCmndTag);
						TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.Locked);
						TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LockError);
					}
					catch (Exception exception)
					{
						// The error event uses -1 as the sender rather than cmndMsg.SenderID.
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LockError, _communicator, DateTime.Now, -1, null);   // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._DoorCmnd.DoorLock: ");
						}
						// TagCmndState is still null if the event, the Door constructor or Lock
						// itself threw. Only a tag that Lock already returned is cleared.
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				// Unlock follows the lock pattern, with Unlocking, Unlocked and UnlockError
				// statuses.
				case HardwareCommands.Door_Unlock:
					try
					{
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.Unlocking, _communicator, DateTime.Now, cmndMsg.SenderID, null);   // Log event.
						Door door = new Door(this, cmndMsg.ObjectID);
						TagCmndState = door.Unlock(_RootCmndTag);
						TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.Unlocked);
						TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.UnlockError);
					}
					catch (Exception exception)
					{
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.UnlockError, _communicator, DateTime.Now, -1, null);   // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._DoorCmnd.DoorUnlock: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				// Momentary unlock sends a Grant event. Its tag reports GrantComplete on success
				// and GrantActiveError on rejection.
				case HardwareCommands.Door_Momentary:
					try
					{
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.Grant, _communicator, DateTime.Now, cmndMsg.SenderID, null);    // Log event.
						Door door = new Door(this, cmndMsg.ObjectID);
						TagCmndState = door.MomentaryUnlock(_RootCmndTag);
						TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.GrantComplete);
						TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.GrantActiveError);
					}
					catch (Exception exception)
					{
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.GrantActiveError, _communicator, DateTime.Now, -1, null);    // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._DoorCmnd.DoorMomentaryUnlock: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				// Lockout follows the same pattern.
				case HardwareCommands.DoorLockOut:
					try
					{
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LockoutOn, _communicator, DateTime.Now, cmndMsg.SenderID, null);   // Log event.
						Door door = new Door(this, cmndMsg.ObjectID);
						TagCmndState = door.LockOut(_RootCmndTag);
						TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LockoutActive);
						TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LockoutError);
					}
					catch (Exception exception)
					{
						// The event sent on an exception is LockoutFault, while the tag's
						// RejectMsg for a rejected packet is LockoutError.
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LockoutFault, _communicator, DateTime.Now, -1, null);   // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._DoorCmnd.DoorLockOut: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				// Card-checked momentary unlock. The card must be active and one of its
				// access-level time periods for this door must be active at the command time
				// before the door is pulsed.
				case HardwareCommands.FENRIVEX_Momentary:
					try
					{
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.FenrivexGrant, _communicator, DateTime.Now, cmndMsg.SenderID, null);    // Log event.
						// A missing CardID or AclLocationId entry, or a value that is not a boxed
						// int, throws here. The catch below reports it as FenrivexGrantActiveError with
						// the exception text.
						int CardID = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardID];
						int AclLocationId = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.AclLocationId];
						MercuryMillenniumNet SqlConn = this.SqlConn;
						// Cards_GetList is filtered by ID, and FirstOrDefault yields null when no
						// card matches. A missing card is not rejected here; the time-period step
						// below decides.
						DataProvider.Models.MillenniumNet.Card card = SqlConn.Cards_GetList(ID: CardID).FirstOrDefault();
						// CardFacilityCode stays -1 when no card row is found. That value is then
						// stored as the tag's CardNumber if a time period still allows entry.
						long CardFacilityCode = -1;
						if (card != null)
						{
							CardFacilityCode = card.EncodedCardNumber;
							DateTime timeNow = DateTime.Now;
							// Activation is inclusive and expiration is exclusive. For example,
							// with ActivationDate 08:00 and ExpirationDate 18:00, a command at
							// 18:00 throws "Card is inactive".
							if (!(card.Active && card.ActivationDate <= timeNow && timeNow < card.ExpirationDate))
							{
								throw new Exception("Card is inactive");
							}
						}
						// cmndMsg.Time, not the current clock, is converted to controller time.
						// That converted time drives both the ACL lookup and the IsActive checks.
						DateTime controllerTime = LocalTimeToControllerTime(cmndMsg.Time);
						IList<int> timePeriodIds = SqlConn.Cards_GetAclTimePeriodList(CardID, cmndMsg.ObjectID, cmndMsg.ObjectType, cmndMsg.HardwareType, AccessLevelObjectType.Door, controllerTime);
						// One active period among the returned IDs is enough. For example, IDs {3,
						// 7} with only 7 active gives isValidTime true.
						bool isValidTime = timePeriodIds.Where(row => ControllerManager.Instance.TimePeriodManager.IsActive(row, cmndMsg.HardwareType, controllerTime, TenantID)).Any();
						if (isValidTime)
						{
							Door door = new Door(this, cmndMsg.ObjectID);
							TagCmndState = door.MomentaryUnlock(_RootCmndTag);
							TagCmndState.CardNumber = CardFacilityCode;
							TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.FenrivexGrantComplete);
							TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.FenrivexGrantActiveError);
						}
						else
						{
							// An empty period list reports "Unknown card", and a non-empty list
							// with none active reports "Invalid time". Both messages reach the
							// error event through the catch below.
							throw new Exception(timePeriodIds.Count == 0 ? "Unknown card" : "Invalid time");
						}

					}
					catch (Exception exception)
					{
						// Unlike the plain door commands, this error event carries
						// exception.Message as its last argument, so the rejection reason is
						// recorded.
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.FenrivexGrantActiveError, _communicator, DateTime.Now, -1, exception.Message);    // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._DoorCmnd.DoorFenrivexMomentaryUnlock: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				// LPR momentary unlock repeats the card and time-period checks, reporting with the
				// Lpr grant statuses.
				case HardwareCommands.LPR_Momentary:
					try
					{
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LprGrant, _communicator, DateTime.Now, cmndMsg.SenderID, null);    // Log event.
						int CardID = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardID];
						int AclLocationId = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.AclLocationId];
						MercuryMillenniumNet SqlConn = this.SqlConn;
						DataProvider.Models.MillenniumNet.Card card = SqlConn.Cards_GetList(ID: CardID).FirstOrDefault();
						long CardFacilityCode = -1;
						if (card != null)
						{
							CardFacilityCode = card.EncodedCardNumber;
							DateTime timeNow = DateTime.Now;
							// Same validity window as the FENRIVEX path: activation is inclusive and
							// expiration is exclusive.
							if (!(card.Active && card.ActivationDate <= timeNow && timeNow < card.ExpirationDate))
							{
								throw new Exception("Card is inactive");
							}
						}
						// As in the FENRIVEX path, the command's own time is converted to
						// controller time for the time-period checks.
						DateTime controllerTime = LocalTimeToControllerTime(cmndMsg.Time);
						IList<int> timePeriodIds = SqlConn.Cards_GetAclTimePeriodList(CardID, cmndMsg.ObjectID, cmndMsg.ObjectType, cmndMsg.HardwareType, AccessLevelObjectType.Door, controllerTime);
						// The LPR grant uses the same rule as the FENRIVEX grant: any one active linked
						// time period allows entry.
						bool isValidTime = timePeriodIds.Where(row => ControllerManager.Instance.TimePeriodManager.IsActive(row, cmndMsg.HardwareType, controllerTime, TenantID)).Any();
						if (isValidTime)
						{
							Door door = new Door(this, cmndMsg.ObjectID);
							TagCmndState = door.MomentaryUnlock(_RootCmndTag);
							TagCmndState.CardNumber = CardFacilityCode;
							TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LprGrantComplete);
							TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus(GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LprGrantActiveError);
						}
						else
						{
							throw new Exception(timePeriodIds.Count == 0 ? "Unknown card" : "Invalid time");
						}

					}
					catch (Exception exception)
					{
						// The failure reason is passed on in exception.Message, as in the FENRIVEX
						// path.
						Event.Door.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs.LprGrantActiveError, _communicator, DateTime.Now, -1, exception.Message);    // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._DoorCmnd.DoorLprMomentaryUnlock: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				default:
					Event.Controller.Send(this, GalleLin.Common.EventStateValue.MercuryController.ControlStatus.ValueIDs.UnknownCommand, _communicator, DateTime.Now, cmndMsg.SenderID);               // Log event.
					_logger.LogError("ControllerThreadCommand._DoorCmnd.default: Unknown command {0}", cmndMsg.CommandID);
					break;
			}
		}
		/// <summary>
		/// Reader commands. All packets go under parentTag, and the online and offline commands
		/// attach a DeviceMap action that runs when the tag commits.
		/// </summary>
		private void _ReaderCmnd(CommandMessage cmndMsg, Tag parentTag)
		{
			Tag TagCmndState = null;
			switch (cmndMsg.CommandID)
			{
				case HardwareCommands.Download:
					// A plain download passes (true, true) for the reader packets and does nothing
					// else, so no door or trigger packets follow.
					Device.Hardware.Download(this, MercuryDeviceType.Reader, parentTag, true, true, cmndMsg.SenderID);                                       // Send packet to reader device so destroy existing packets and send complete download.
					break;
				case HardwareCommands.Removed:
				case HardwareCommands.Update:
				case HardwareCommands.UpdateRelease:
					// Update order: door structure, reader packets, time periods, then a door
					// download for each door ID the reader download reports as OkDownloaded.
					Device.System.Download(this, MercuryDeviceType.DoorStructure, parentTag, false, false, cmndMsg.SenderID);
					Downloaded door_downloaded = Device.Hardware.Download(this, MercuryDeviceType.Reader, parentTag, false, true, cmndMsg.SenderID);     // Send packets to reader device.
					Device.System.Download(this, MercuryDeviceType.TimePeriod, parentTag, false, false, cmndMsg.SenderID);
					// Only doors listed in OkDownloaded are revisited. If the reader download
					// reports none, the loop is skipped and only the triggers are refreshed.
					foreach (int doorID in door_downloaded.OkDownloaded)
					{
						// Each door ID has its own try/catch, so a failure loading one door is
						// logged and the loop moves on to the next ID.
						try
						{
							Doors doors = new Doors(this, doorID);
							foreach (Door door in doors.Fields)
							{
								// Offline doors get no download and no DeviceMap commit.
								if (door.IsOnline)
								{
									// The door packet goes under door_downloaded.Tag, not
									// parentTag. TagCmndState is replaced on each door, so it only
									// ever holds the latest door's tag.
									TagCmndState = door.Download(door_downloaded.Tag);
									DeviceMap map = new DeviceMap(SqlConn, this, door.ID, MercuryDeviceType.Door, door.Number, door.Address);
									// DownloadComplete on the door's map runs when this door tag
									// commits.
									TagCmndState.AddCommit = new Tag.CommitDelegate(map.DownloadComplete);
								}
							}
						}
						catch (Exception exception)
						{
							if (State == ControllerState.Online)
							{
								_logger.LogError(exception, "ControllerCommand.Reader_IncrementalDownload.LoadDoor: ");
							}
						}
					}
					// The triggers are cleared and downloaded once, after all doors, and only on
					// the update path.
					_ClearAutoReaderTriggers(Scp, parentTag);                                                                                           // Clear reader triggers
					_DownloadReaderAutoTriggers(Scp, parentTag);                                                                                        // Download Reader Triggers
					break;
				case HardwareCommands.ReaderMomentaryOnline:
					try
					{
						// Momentary online: a Command_Online event is sent, then the reader is
						// fully downloaded under parentTag.
						Event.Reader.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryReader.ControlStatus.ValueIDs.Command_Online, _communicator, DateTime.Now, cmndMsg.SenderID);  // Log event.
						Reader reader = new Reader(this, cmndMsg.ObjectID);
						// The DeviceMap is built before the download so that its DownloadComplete
						// can be registered as the tag's commit action.
						DeviceMap map = new DeviceMap(SqlConn, this, cmndMsg.ObjectID, MercuryDeviceType.Reader, reader.Number, reader.Address);
						TagCmndState = reader.Download(parentTag);
						TagCmndState.CompanyID = Company;
						TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryReader.ControlStatus(GalleLin.Common.EventStateValue.MercuryReader.ControlStatus.ValueIDs.Executed_Online);
						TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryReader.ControlStatus(GalleLin.Common.EventStateValue.MercuryReader.ControlStatus.ValueIDs.Failed_Online);
						TagCmndState.AddCommit = new Tag.CommitDelegate(map.DownloadComplete);
					}
					catch (Exception exception)
					{
						Event.Reader.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryReader.ControlStatus.ValueIDs.Failed_Online, _communicator, DateTime.Now, -1);    // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._ReaderCmnd.Reader_Online: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				case HardwareCommands.ReaderMomentaryOffline:
					try
					{
						// Momentary offline: a Command_Offline event is sent, then the reader is
						// removed by channel, SIO and reader number, and the map is removed when
						// the tag commits.
						Event.Reader.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryReader.ControlStatus.ValueIDs.Command_Offline, _communicator, DateTime.Now, cmndMsg.SenderID);  // Log event.
						Reader reader = new Reader(this, cmndMsg.ObjectID);
						DeviceMap map = new DeviceMap(SqlConn, this, cmndMsg.ObjectID, MercuryDeviceType.Reader, reader.Number, reader.Address);
						TagCmndState = Reader.Remove(this, reader.Address.Channel, reader.Address.Sio, reader.Number, parentTag);
						// ObjectID is set here from reader.ID. The tag comes from the static
						// Reader.Remove, which does not receive the reader's ID.
						TagCmndState.ObjectID = reader.ID;
						TagCmndState.CompanyID = Company;
						TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryReader.ControlStatus(GalleLin.Common.EventStateValue.MercuryReader.ControlStatus.ValueIDs.Executed_Offline);
						TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryReader.ControlStatus(GalleLin.Common.EventStateValue.MercuryReader.ControlStatus.ValueIDs.Failed_Offline);
						TagCmndState.AddCommit = new Tag.CommitDelegate(map.Remove);
					}
					catch (Exception exception)
					{
						Event.Reader.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryReader.ControlStatus.ValueIDs.Failed_Offline, _communicator, DateTime.Now, -1);    // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._ReaderCmnd.Reader_Offline: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				default:
					Event.Controller.Send(this, GalleLin.Common.EventStateValue.MercuryController.ControlStatus.ValueIDs.UnknownCommand, _communicator, DateTime.Now, cmndMsg.SenderID);               // Log event.
					// Unlike the door, card-format and region handlers, an unknown reader command
					// is logged only while the controller is Online. The UnknownCommand event is
					// sent either way.
					if (State == ControllerState.Online)
					{
						_logger.LogError("ControllerThreadCommand._ReaderCmnd.default: Unknown command {0}", cmndMsg.CommandID);
					}
					break;
			}
		}
		/// <summary>
		/// Card-format commands only send system time-period downloads. Updates use the flag pair
		/// (true, true) and a download uses (true, false).
		/// </summary>
		private void _CardFormatCmnd(CommandMessage cmndMsg, Tag parentTag)
		{
			switch (cmndMsg.CommandID)
			{
				// Send packets to controller (for time period and other necessary data)
				case HardwareCommands.Removed:
				case HardwareCommands.Update:
				case HardwareCommands.UpdateRelease:
					Device.System.Download(this, MercuryDeviceType.TimePeriod, parentTag, true, true, cmndMsg.SenderID);
					break;
				case HardwareCommands.Download:
					Device.System.Download(this, MercuryDeviceType.TimePeriod, parentTag, true, false, cmndMsg.SenderID);
					break;
				default:
					Event.Controller.Send(this, GalleLin.Common.EventStateValue.MercuryController.ControlStatus.ValueIDs.UnknownCommand, _communicator, DateTime.Now, cmndMsg.SenderID);               // Log event.
					_logger.LogError("ControllerThreadCommand._CardFormatCmnd.default: Unknown command {0}", cmndMsg.CommandID);
					break;
			}
		}
		/// <summary>
		/// Region commands. Downloads and updates use parentTag directly, while the reset commands
		/// build their own child packet tag.
		/// </summary>
		private void _RegionCmnd(CommandMessage cmndMsg, Tag parentTag)
		{
			Tag TagCmndState = null;
			switch (cmndMsg.CommandID)
			{
				case HardwareCommands.Download:
					// A download sends only the region packets. Updates below also queue door
					// packets.
					Device.System.Download(this, MercuryDeviceType.Region, parentTag, true, false, cmndMsg.SenderID);
					break;
				case HardwareCommands.Removed:
				case HardwareCommands.Update:
				case HardwareCommands.UpdateRelease:
					Device.System.Download(this, MercuryDeviceType.Region, parentTag, false, true, cmndMsg.SenderID);
					Device.Hardware.Download(this, MercuryDeviceType.Door, parentTag, true, false, cmndMsg.SenderID);                                   // Send door packet too so door point will process region.
					break;
				// Reset count: a Resetting event is sent, then the region number from the
				// DeviceMap, not cmndMsg.ObjectID, is passed to ResetOccupancyCount inside the
				// child tag.
				case HardwareCommands.Region_Reset_Count:
					try
					{
						Event.Region.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus.ValueIDs.Resetting, _communicator, DateTime.Now, cmndMsg.SenderID);                                        // Log event.
						TagCmndState = parentTag.AddChild(Tag.Value.Packet);
						using (EditingTag TagState = new EditingTag(TagCmndState))
						{
							TagCmndState.CompanyID = Company;
							TagCmndState.ObjectID = cmndMsg.ObjectID;
							TagCmndState.DeviceType = MercuryDeviceType.Region;
							TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus(GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus.ValueIDs.Reset);
							TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus(GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus.ValueIDs.ResetError);
							// GetItem looks up the Region map for this object. Its ObjectID, cast
							// to short, is the value handed to the Region call.
							DeviceMap map = DeviceMap.GetItem(this, cmndMsg.ObjectID, MercuryDeviceType.Region, false);
							Region.ResetOccupancyCount(this, (short)map.ObjectID, TagCmndState);
						}
					}
					catch (Exception exception)
					{
						Event.Region.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus.ValueIDs.ResetError, _communicator, DateTime.Now, -1);    // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._RegionCmnd().Region_Reset: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				// Set-to-maximum works like the reset, but the count comes from the policy loaded
				// with cmndMsg.ObjectID.
				case HardwareCommands.Region_Set_to_Maximum_Count:
					try
					{
						Event.Region.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus.ValueIDs.ResettingMax, _communicator, DateTime.Now, cmndMsg.SenderID);                                        // Log event.
						TagCmndState = parentTag.AddChild(Tag.Value.Packet);

						using (EditingTag TagState = new EditingTag(TagCmndState))
						{
							TagCmndState.CompanyID = Company;
							TagCmndState.ObjectID = cmndMsg.ObjectID;
							TagCmndState.DeviceType = MercuryDeviceType.Region;
							TagCmndState.GrantMsg = new GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus(GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus.ValueIDs.ResetMax);
							TagCmndState.RejectMsg = new GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus(GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus.ValueIDs.ResetMaxError);
							DeviceMap map = DeviceMap.GetItem(this, cmndMsg.ObjectID, MercuryDeviceType.Region, false);
							// The policy is read by the command's ObjectID, while the region
							// number comes from the DeviceMap lookup above.
							Policy Policy = new Policy(SqlConn, cmndMsg.ObjectID);
							Region.SetMaxOccupancyCount(this, (short)map.ObjectID, Policy.MaximumOccupancy, TagCmndState);
						}	
					}
					catch (Exception exception)
					{
						// The ResetMaxError event uses sender -1, and the tag, if it was created,
						// is cleared below.
						Event.Region.Send(this, cmndMsg.ObjectID, Company, GalleLin.Common.EventStateValue.MercuryRegion.ControlStatus.ValueIDs.ResetMaxError, _communicator, DateTime.Now, -1);   // Log event.
						if (State == ControllerState.Online)
						{
							_logger.LogError(exception, "ControllerThreadCommand._RegionCmnd().Region_Max: ");
						}
						if (TagCmndState != null)
						{
							TagCmndState.Clear();
						}
					}
					break;
				default:
					// An unknown region command sends the UnknownCommand event and is always
					// logged, whatever the controller state.
					Event.Controller.Send(this, GalleLin.Common.EventStateValue.MercuryController.ControlStatus.ValueIDs.UnknownCommand, _communicator, DateTime.Now, cmndMsg.SenderID);               // Log event.
					_logger.LogError("ControllerThreadCommand._RegionCmnd.default: Unknown command {0}", cmndMsg.CommandID);
					break;
			}
		}
    }
}
