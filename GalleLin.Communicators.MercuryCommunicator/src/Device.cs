/*
 * Maps each device type to its start, necessary, completed and failed download-status IDs, and
 * builds the controller packet that removes and downloads changed devices of one type.
 * Hardware.Download and System.Download both read the maps to delete and to download from
 * DeviceMap, add a Packet child under the parent tag, and append one remove or download command
 * per map. Each object ID is recorded as ok or failed in a Downloaded result. Every successful
 * command gets the map's commit action and is subtracted from the controller's _sensQueue.
 * Hardware covers doors, readers, inputs, outputs and elevators, System covers card formats,
 * access levels, holidays, regions and time periods, and status events are sent only when
 * bShowEvent is set.
 */
using System;
using GalleLin.Common.Mercury;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using static GalleLin.Common.EventStateValue.MercuryController;

namespace GalleLin.Communicators.MercuryCommunicator
{
	internal sealed class Device
	{
		/// <summary>
		/// Gives the Starting_ status ID for the ten downloadable types; any other type, such as
		/// Controller, throws InvalidOperationException, so the default value is never returned.
		/// </summary>
		public static DownloadStatus.ValueIDs GetStartEvent( MercuryDeviceType devType)
		{
			DownloadStatus.ValueIDs eventID = default;
			switch( devType)
			{
				case MercuryDeviceType.Door:
					eventID = DownloadStatus.ValueIDs.Starting_Doors;
					break;
				case MercuryDeviceType.Reader:
					eventID = DownloadStatus.ValueIDs.Starting_Readers;
					break;
				case MercuryDeviceType.Input:
					eventID = DownloadStatus.ValueIDs.Starting_Inputs;
					break;
				case MercuryDeviceType.Output:
					eventID = DownloadStatus.ValueIDs.Starting_Outputs;
					break;
				case MercuryDeviceType.Elevator:
					eventID = DownloadStatus.ValueIDs.Starting_Elevators;
					break;
				case MercuryDeviceType.AccessLevel:
					eventID = DownloadStatus.ValueIDs.Starting_AccessLevels;
					break;
				case MercuryDeviceType.CardFormat:
					eventID = DownloadStatus.ValueIDs.Starting_CardFormats;
					break;
				case MercuryDeviceType.Holiday:
					eventID = DownloadStatus.ValueIDs.Starting_Holidays;
					break;
				case MercuryDeviceType.Region:
					eventID = DownloadStatus.ValueIDs.Starting_Regions;
					break;
				case MercuryDeviceType.TimePeriod:
					eventID = DownloadStatus.ValueIDs.Starting_TimePeriods;
					break;
				default:
					throw new InvalidOperationException( String.Format("Device.GetNecessaryEvent(): Unknown device type: {0}", devType));
			}
			return eventID;
		}
		/// <summary>
		/// Gives the Necessary_ status ID, which the Download methods send after the start event
		/// when a full download finds nothing to send.
		/// </summary>
		public static DownloadStatus.ValueIDs GetNecessaryEvent(MercuryDeviceType devType)
		{
			DownloadStatus.ValueIDs eventID = default;
			switch(devType)
			{
				case MercuryDeviceType.Door:
					eventID = DownloadStatus.ValueIDs.Necessary_Doors;
					break;
				case MercuryDeviceType.Reader:
					eventID = DownloadStatus.ValueIDs.Necessary_Readers;
					break;
				case MercuryDeviceType.Input:
					eventID = DownloadStatus.ValueIDs.Necessary_Inputs;
					break;
				case MercuryDeviceType.Output:
					eventID = DownloadStatus.ValueIDs.Necessary_Outputs;
					break;
				case MercuryDeviceType.Elevator:
					eventID = DownloadStatus.ValueIDs.Necessary_Elevators;
					break;
				case MercuryDeviceType.AccessLevel:
					eventID = DownloadStatus.ValueIDs.Necessary_AccessLevels;
					break;
				case MercuryDeviceType.CardFormat:
					eventID = DownloadStatus.ValueIDs.Necessary_CardFormats;
					break;
				case MercuryDeviceType.Holiday:
					eventID = DownloadStatus.ValueIDs.Necessary_Holidays;
					break;
				case MercuryDeviceType.Region:
					eventID = DownloadStatus.ValueIDs.Necessary_Regions;
					break;
				case MercuryDeviceType.TimePeriod:
					eventID = DownloadStatus.ValueIDs.Necessary_TimePeriods;
					break;
				default:
					throw new InvalidOperationException( String.Format("Device.GetNecessaryEvent(): Unknown device type: {0}", devType));
			}
			return eventID;
		}
		/// <summary>
		/// Gives the Completed_ status ID; the Download methods put it in the packet's GrantMsg
		/// only when events are shown.
		/// </summary>
		public static DownloadStatus.ValueIDs GetCompletedEvent(MercuryDeviceType devType)
		{
			DownloadStatus.ValueIDs eventID = default;
			switch(devType)
			{
				case MercuryDeviceType.Door:
					eventID = DownloadStatus.ValueIDs.Completed_Doors;
					break;
				case MercuryDeviceType.Reader:
					eventID = DownloadStatus.ValueIDs.Completed_Readers;
					break;
				case MercuryDeviceType.Input:
					eventID = DownloadStatus.ValueIDs.Completed_Inputs;
					break;
				case MercuryDeviceType.Output:
					eventID = DownloadStatus.ValueIDs.Completed_Outputs;
					break;
				case MercuryDeviceType.Elevator:
					eventID = DownloadStatus.ValueIDs.Completed_Elevators;
					break;
				case MercuryDeviceType.AccessLevel:
					eventID = DownloadStatus.ValueIDs.Completed_AccessLevels;
					break;
				case MercuryDeviceType.CardFormat:
					eventID = DownloadStatus.ValueIDs.Completed_CardFormats;
					break;
				case MercuryDeviceType.Holiday:
					eventID = DownloadStatus.ValueIDs.Completed_Holiday;
					break;
				case MercuryDeviceType.Region:
					eventID = DownloadStatus.ValueIDs.Completed_Regions;
					break;
				case MercuryDeviceType.TimePeriod:
					eventID = DownloadStatus.ValueIDs.Completed_TimePeriod;
					break;
				default:
					throw new InvalidOperationException( String.Format("Device.GetCompletedEvent(): Unknown device type: {0}", devType));
			}
			return eventID;
		}
		/// <summary>
		/// Gives the Failed_ status ID, used both as the packet's RejectMsg and as the event sent
		/// when a whole download throws.
		/// </summary>
		public static DownloadStatus.ValueIDs GetFailedEvent(MercuryDeviceType devType)
		{
			DownloadStatus.ValueIDs eventID = default;
			switch(devType)
			{
				case MercuryDeviceType.Door:
					eventID = DownloadStatus.ValueIDs.Failed_Doors;
					break;
				case MercuryDeviceType.Reader:
					eventID = DownloadStatus.ValueIDs.Failed_Readers;
					break;
				case MercuryDeviceType.Input:
					eventID = DownloadStatus.ValueIDs.Failed_Inputs;
					break;
				case MercuryDeviceType.Output:
					eventID = DownloadStatus.ValueIDs.Failed_Outputs;
					break;
				case MercuryDeviceType.Elevator:
					eventID = DownloadStatus.ValueIDs.Failed_Elevators;
					break;
				case MercuryDeviceType.AccessLevel:
					eventID = DownloadStatus.ValueIDs.Failed_AccessLevels;
					break;
				case MercuryDeviceType.CardFormat:
					eventID = DownloadStatus.ValueIDs.Failed_CardFormats;
					break;
				case MercuryDeviceType.Holiday:
					eventID = DownloadStatus.ValueIDs.Failed_Holiday;
					break;
				case MercuryDeviceType.Region:
					eventID = DownloadStatus.ValueIDs.Failed_Regions;
					break;
				case MercuryDeviceType.TimePeriod:
					eventID = DownloadStatus.ValueIDs.Failed_TimePeriod;
					break;
				default:
					throw new InvalidOperationException( String.Format("Device.GetCompletedEvent(): Unknown device type: {0}", devType));
			}
			return eventID;
		}

		//------------------------------------------------------------------------------
		// Hardware device class
		//
		internal sealed class Hardware
		{
			private static readonly ILogger<Hardware> _logger = CommunicatorSettings.Default.GetLogger<Hardware>();
			/// <summary>
			/// Always adds the packet before knowing whether there is work; removals run first,
			/// then downloads. A failing item marks the whole packet Failed and records its ID, but
			/// the loop goes on with the next map. An exception outside the loops sends the failed
			/// event, logs and clears the packet, yet res is still returned with whatever IDs were
			/// collected.
			/// </summary>
			public static Downloaded Download( Controller controller, MercuryDeviceType devType, Tag parentTag, bool bFull, bool bShowEvent, int operatorID) // parent Tag
			{
				Downloaded res = new Downloaded();
				try
				{
					bool nothingToDo = true;
					Tag tag = null;
					// Собираем все изменённые устройства

					res.Tag = parentTag.AddChild( Tag.Value.Packet);
					// All packet fields and commands are set inside one EditingTag scope, which is
					// disposed even when an exception leaves the block.
					using( new EditingTag( res.Tag))
					{
						res.Tag.CompanyID = controller.Company;
						res.Tag.ObjectID = controller.ID;
						res.Tag.DeviceType = MercuryDeviceType.Controller;
						// RejectMsg is set on every call, GrantMsg only when events are shown.
						res.Tag.RejectMsg = new DownloadStatus( Device.GetFailedEvent( devType));
						if( bShowEvent)
							res.Tag.GrantMsg = new DownloadStatus( Device.GetCompletedEvent( devType));

						foreach( DeviceMap info in DeviceMap.GetToDelete( controller, devType))
						{
							try
							{
								// Пропуск удаления не существующих в базе закладок
								if( devType == MercuryDeviceType.Door && info.Sio == -1)
									continue;

								// Set only after the door skip, so a run that skips nothing but
								// doors with Sio -1 still counts as having nothing to do.
								nothingToDo = false;
								short address = (short)info.DeviceNumber;
								// For inputs and outputs the hardware address and the database
								// number differ: with DeviceNumber 12 and Address.Number 3, Remove
								// gets number 3 and address 12; for other types both are 12.
								short dbAddress = address;
								if( devType == MercuryDeviceType.Input || devType == MercuryDeviceType.Output)
									address = info.Address.Number;

								tag = Hardware.Remove( controller, devType, (short)info.Channel, (short)info.Sio, address, res.Tag, dbAddress);
								// The map's Remove is attached as the tag's commit action rather
								// than called here.
								tag.AddCommit = info.Remove;
								res.OkRemoved.Add( info.ObjectID);
								// The new command's ID is taken off the controller's _sensQueue
								// right after it is queued.
								controller._sensQueue.Minus( (ulong)tag.ID);
							}
							catch( Exception e)
							{
								// Errors are logged only while the controller is online, but the
								// failure is recorded in every state.
								if( controller.State == ControllerState.Online)
									_logger.LogError( e, "Device.Download().Remove: ");
								res.Tag.Status = CommandStatus.Failed;
								res.FailedRemoved.Add( info.ObjectID);
							}
						} // foreach

						// и все изменения, которые варятся в Общее Изменение
						// пересылка в девайс полной Сетки
						foreach( DeviceMap info in DeviceMap.GetToDownload( controller, devType, bFull))
						{
							try
							{
								if( devType == MercuryDeviceType.Door && info.Sio == -1)
									continue;

								nothingToDo = false;
								// A system device type makes Create throw, which lands in the
								// catch below as a failed download.
								var device = Hardware.Create( controller, devType, info.ObjectID);
								tag = device.Download( res.Tag);
								tag.AddCommit = info.DownloadComplete;
								res.OkDownloaded.Add( info.ObjectID);
								controller._sensQueue.Minus( (ulong)tag.ID);
							}
							catch( Exception e)
							{
								if( controller.State == ControllerState.Online)
									_logger.LogError( e, "Device.Download().Download: ");
								res.Tag.Status = CommandStatus.Failed;
								res.FailedDownloaded.Add( info.ObjectID);
							}
						} // foreach

						// The start event goes out when events are shown and the run is full or
						// found work; for example, a partial run with nothing to do sends no event
						// at all.
						if( (bShowEvent && bFull) || (bShowEvent && !nothingToDo && !bFull))
							Event.Controller.Send( controller, GetStartEvent( devType), controller.Communicator, DateTime.Now, operatorID);
						// A full run with nothing to do sends the necessary event right after the
						// start event.
						if( bShowEvent && nothingToDo && bFull)
							Event.Controller.Send( controller, GetNecessaryEvent( devType), controller.Communicator, DateTime.Now);
						// A packet with no commands is cleared and marked OK instead of being left
						// empty with a pending status.
						if( nothingToDo)
						{
							res.Tag.Clear();
							res.Tag.Status = CommandStatus.OK;
						}
					}
				}
				catch( Exception ex)
				{
					if( bShowEvent)
					{
						try
						{
							// The failed event is sent in its own try so that a send error cannot
							// hide the original exception.
							Event.Controller.Send( controller, GetFailedEvent( devType), controller.Communicator, DateTime.Now);
						}
						catch( Exception inner)
						{
							// Logs the send failure together with the text of the original
							// exception.
							_logger.LogError( inner, "Mercury.Device.Hardware.Download Exception:\r\n" + ex.ToString());
						}
					}
					if( controller.State == ControllerState.Online)
						_logger.LogError( ex, "Device.Download(): ");
					// res.Tag stays null when AddChild itself threw.
					if( res.Tag != null)
						res.Tag.Clear();
				}
				return res;
			}

			// Based on devType instantiate device
			public static IHardware Create( Controller controller, MercuryDeviceType devType, int ID)
			{
				IHardware device;
				switch( devType)
				{
					case MercuryDeviceType.Door:
						device = new Door( controller, ID);
						break;
					case MercuryDeviceType.Reader:
						device = new Reader( controller, ID);
						break;
					case MercuryDeviceType.Input:
						device = new Input( controller, ID);
						break;
					case MercuryDeviceType.Output:
						device = new Output( controller, ID);
						break;
					case MercuryDeviceType.Elevator:
						device = new Elevator( controller, ID);
						break;
					default:
						throw new InvalidOperationException( String.Format("Device.Create(): Unknown device type: {0}", devType));
				}
				return device;
			}

			// Delete device to controller
			public static Tag Remove( Controller controller, MercuryDeviceType devType, short channel, short sio, short number, Tag parentTag, short address)
			{
				Tag tag = null;
				switch( devType)
				{
					case MercuryDeviceType.Door:
						tag = Door.Remove( controller, number, parentTag);
						break;
					case MercuryDeviceType.Reader:
						tag = Reader.Remove( controller, channel, sio, number, parentTag);
						break;
					case MercuryDeviceType.Input:
						tag = Input.Remove( controller, channel, sio, number, parentTag, address);
						break;
					case MercuryDeviceType.Output:
						tag = Output.Remove( controller, channel, sio, number, parentTag, address);
						break;
					case MercuryDeviceType.Elevator:
						tag = Elevator.Remove( controller, number, parentTag);
						break;
					default:
						throw new InvalidOperationException( String.Format("Device.Remove(): Unknown device type: {0}", devType));
				}
				return tag;
			}
		}

		//------------------------------------------------------------------------------
		// System device class
		//
		internal sealed class System
		{
			private static readonly ILogger<System> _logger = CommunicatorSettings.Default.GetLogger<System>();
			/// <summary>
			/// Unlike Hardware.Download, reads both lists first and returns a result with a null
			/// Tag when neither has entries. It has no door-style Sio skip and sends the start
			/// event before the packet is built. InvalidOperationException is logged as a warning,
			/// and any other exception as an error, whatever the controller state.
			/// </summary>
			public static Downloaded Download( Controller controller, MercuryDeviceType devType, Tag parentTag, bool bFull, bool bShowEvent, int operatorID)
			{
				Downloaded res = new Downloaded();
				try
				{
					Tag tag = null;
					IList<DeviceMap> deviceMapsToDelete = DeviceMap.GetToDelete( controller, devType);
					IList<DeviceMap> deviceMapsToDownload = DeviceMap.GetToDownload( controller, devType, bFull);

					if( deviceMapsToDelete.Count == 0 && deviceMapsToDownload.Count == 0)
					{
						// A full run with nothing to send still reports start and necessary; a
						// partial run reports nothing.
						if( bFull && bShowEvent)
						{
							Event.Controller.Send( controller, GetStartEvent( devType), controller.Communicator, DateTime.Now, operatorID);
							Event.Controller.Send( controller, GetNecessaryEvent( devType), controller.Communicator, DateTime.Now); 
						}
						return res;
					}

					if( bShowEvent)
						Event.Controller.Send( controller, GetStartEvent( devType), controller.Communicator, DateTime.Now, operatorID);
					res.Tag = parentTag.AddChild( Tag.Value.Packet);
					using( new EditingTag( res.Tag))
					{
						res.Tag.CompanyID = controller.Company;
						res.Tag.ObjectID = controller.ID;
						res.Tag.DeviceType = MercuryDeviceType.Controller;
						res.Tag.RejectMsg = new DownloadStatus( Device.GetFailedEvent( devType));
						if( bShowEvent)
							res.Tag.GrantMsg = new DownloadStatus( Device.GetCompletedEvent( devType));
						// Found deleted
						foreach( DeviceMap info in deviceMapsToDelete)
						{
							try
							{
								// The map's DeviceNumber, narrowed to short, is the only address a
								// system device needs.
								tag = Remove( controller, devType, (short)info.DeviceNumber, res.Tag);
								tag.AddCommit = info.Remove;
								res.OkRemoved.Add( info.ObjectID);
								controller._sensQueue.Minus( (ulong)tag.ID);
							}
							catch( InvalidOperationException e)
							{
								// InvalidOperationException is logged only as a warning, but it
								// fails the packet and the item just like any other exception.
								_logger.LogWarning( e, "Device.System.Download().Remove: ");
								res.Tag.Status = CommandStatus.Failed;
								res.FailedRemoved.Add( info.ObjectID);
							}
							catch( Exception e)
							{
								_logger.LogError( e, "Device.System.Download().Remove: ");
								res.Tag.Status = CommandStatus.Failed;
								res.FailedRemoved.Add( info.ObjectID);
							}
						}
						// everything, that is changed being gathered in gen.change is uploaded to device
						// upload on device complete grids
						foreach( DeviceMap info in deviceMapsToDownload)
						{
							try
							{
								// The device is loaded through the controller's SQL connection; an
								// unknown type throws ArgumentException and is logged as an error.
								var device = Create( controller.SqlConn, devType, info.ObjectID);
								tag = device.Download( controller, (short)info.DeviceNumber, res.Tag);
								// A null tag means no command was added; the map is then counted
								// neither as downloaded nor as failed and gets no commit action.
								if( tag == null)
									continue;
								tag.AddCommit = info.DownloadComplete;
								res.OkDownloaded.Add( info.ObjectID);
								controller._sensQueue.Minus( (ulong)tag.ID);
							}
							catch( InvalidOperationException e)
							{
								_logger.LogWarning( e, "Device.System.Download().Download: ");
								res.Tag.Status = CommandStatus.Failed;
								res.FailedDownloaded.Add( info.ObjectID);
							}
							catch( Exception e)
							{
								_logger.LogError( e, "Device.System.Download().Download: ");
								res.Tag.Status = CommandStatus.Failed;
								res.FailedDownloaded.Add( info.ObjectID);
							}
						}
					}
				}
				catch( Exception ex)
				{
					if( bShowEvent)
					{
						try
						{
							Event.Controller.Send( controller, GetFailedEvent( devType), controller.Communicator, DateTime.Now);
						}
						catch( Exception inner)
						{
							_logger.LogError( inner, "Mercury.Device.System.Download() Exception1:\r\n" + ex.ToString());
						}
					}
					if( controller.State == ControllerState.Online)
						_logger.LogError( ex, "Device.System.Download(): ");
					if( res.Tag != null)
						res.Tag.Clear();
				}
				return res;
			}

			// Loads device(cardformat, accesslevel, holiday, region or timeperiod)
			// Based on devType instantiate device
			// "System" devices
			public static ISystem Create( MercuryMillenniumNet sqlConn, MercuryDeviceType devType, int ID)
			{
				ISystem device;
				switch( devType)
				{
					case MercuryDeviceType.CardFormat:
						device = new CardFormat( sqlConn, ID);
						break;
					case MercuryDeviceType.AccessLevel:
						device = new AccessLevel( sqlConn, ID);
						break;
					case MercuryDeviceType.Holiday:
						device = new Holiday( sqlConn, ID);
						break;
					case MercuryDeviceType.Region:
						device = new Region( sqlConn, ID);
						break;
					case MercuryDeviceType.TimePeriod:
						device = new TimePeriod( sqlConn, ID);
						break;
					default:
						throw new ArgumentException( String.Format( "Device.System.Create(): Unknown devicetype: {0}", devType));
				}
				return device;
			}

			// devices, located in mercury
			// Removes Cardformat, AccessLevel, Holiday, Region or TimePeriod in Controller according to devType
			public static Tag Remove( Controller controller, MercuryDeviceType devType, short number, Tag parentTag)
			{
				Tag tag = null;
				switch( devType)
				{
					case MercuryDeviceType.CardFormat:
						tag = CardFormat.Remove( controller, number, parentTag);
						break;
					case MercuryDeviceType.AccessLevel:
						tag = AccessLevel.Remove( controller, number, parentTag);
						break;
					case MercuryDeviceType.Holiday:
						// Holidays are removed as a set: number is ignored, so each deleted
						// holiday map adds a remove-all command.
						tag = Holiday.RemoveAll( controller, parentTag);
						break;
					case MercuryDeviceType.Region:
						tag = Region.Remove( controller, number, parentTag);
						break;
					case MercuryDeviceType.TimePeriod:
						tag = TimePeriod.Remove( controller, number, parentTag);
						break;
					default:
						throw new ArgumentException( String.Format( "Device.System.Remove(): Unknown devicetype: {0}", devType));
				}
				return tag;
			}
		}
	}
	//------------------------------------------------------------------------------
	// Downloaded class
	//
	internal sealed class Downloaded
	{
		public Tag				Tag;
		public List<int>		OkDownloaded = new List<int>();
		public List<int>		FailedDownloaded = new List<int>();
		public List<int>		OkRemoved = new List<int>();
		public List<int>		FailedRemoved = new List<int>();
	}
}
