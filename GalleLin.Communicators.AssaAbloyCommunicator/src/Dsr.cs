/*
 * Represents one door-access controller reached over two HTTP service clients, one for management
 * and one for access control, and keeps the local database, the cached reader and device maps and
 * the controller in step. Operator commands come in through ProcessCommand, which routes them by
 * object type and command ID to download routines that run in a fixed order (holidays, time
 * periods, readers, doors, cards, access levels). Connect registers for callbacks and starts a
 * poll timer that re-connects while offline and, once online, pings the controller or pulls logs.
 * Callback notifications and log entries are turned into reader, door and alarm events. The nested
 * Manager holds every controller in a dictionary guarded by a reader-writer lock and broadcasts
 * callbacks to each of them. Map reads and writes the database rows that track controller download
 * state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.AssaAbloyWrapper;
using GalleLin.AssaAbloyWrapper.AccessControl;
using GalleLin.AssaAbloyWrapper.DsrCallback;
using GalleLin.AssaAbloyWrapper.Management;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using static GalleLin.Communicators.AssaAbloyCommunicator.Dsr;
using AccessControl = GalleLin.AssaAbloyWrapper.AccessControl;
using AccessPoint = GalleLin.AssaAbloyWrapper.Management.AccessPoint;
using LogEntry = GalleLin.AssaAbloyWrapper.AccessControl.LogEntry;
using LogOrigin = GalleLin.AssaAbloyWrapper.AccessControl.LogOrigin;
using LogCode = GalleLin.AssaAbloyWrapper.AccessControl.LogCode;
using LogOriginType = GalleLin.AssaAbloyWrapper.AccessControl.LogOriginType;
using DsrUUID = GalleLin.AssaAbloyWrapper.AccessControl.DsrUUID;

using Microsoft.Extensions.Logging;


namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Expected lifecycle: construct from a database row or ID, call Connect (which also starts the
    /// poll timer), feed it commands and callbacks, then Dispose. Many members are shared with the
    /// timer thread and callback threads, which is why the state flags are volatile.
    /// </summary>
    internal class Dsr : IDisposable
    {
        public int ID;
        public string Name;
        public bool Enabled;
        public int TenantID;
        private string HostName;
        private int Port;
        /// <summary>
        /// Seconds between connection polls; the timer period is this value times 1000. A missing
        /// PollPeriod in the row becomes 0.
        /// </summary>
        private int Poll;
        private bool UseEncryption;
        public DebugLogger DebugLogger{get; private set;}
        public ManagementWrapper clientManagement;
        public AccessControlWrapper clientAccessControl;
        public EventMessage Event;
        public Reader.Map mapReader;
        public DeviceMap mapDevice;

        private AssaAbloyDb sqlAccess;

        /// <summary>
        /// Starts true. As a result, the first Disconnect, which Connect calls before registering,
        /// tries an unregister for enabled controllers even though nothing has been registered yet.
        /// Any error from that attempt is swallowed.
        /// </summary>
        private volatile bool _isCallBackRegistred = true;
        /// <summary>
        /// Set only for the duration of ProcessCommand and exposed through IsBusy. It is a flag for
        /// observers and does not serialize calls.
        /// </summary>
        private volatile bool _busy;
        /// <summary>
        /// Read by timer and callback threads, so it is volatile. Once set it is never cleared, and
        /// Connect and the poll callback stop acting on it.
        /// </summary>
        private volatile bool _isDisposed;
        /// <summary>
        /// Defaults to Undefined (0). All changes go through _SetOnlineStatus, which decides which
        /// transitions emit events.
        /// </summary>
        private CommunicationStatus _commStatus;
        private Timer _timerConnectionPoll;
        /// <summary>
        /// Maps a log code and family to the events sent for a door alarm, and reports codes it
        /// does not know.
        /// </summary>
        protected AccessControl.EventMap eventMap = new();

        public Dsr(AssaAbloyController rowDsr)
        {
            this._Init(rowDsr);
        }
        
        public Dsr(int  id)
        {
            // Takes the first controller row for this ID. If there is none, the object is left
            // uninitialized, with ID 0 and null clients and maps.
            AssaAbloyController? value = AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyControllers_GetList(id).FirstOrDefault();
            if (value == null)
            {
                Settings.Default.Logger?.LogError("Dsr.Dsr(int): Cannot find Dsr:{0}", id);
                return;
            }
            
             _Init(value);
        }
        
        /// <summary>
        /// Copies the row into fields and creates the event, reader-map, device-map and
        /// debug-logger helpers before opening the clients, because they take this instance. No
        /// network call is made here; connection and callback registration happen later in Connect.
        /// </summary>
        void _Init(AssaAbloyController rowDsr)
        {
            this.ID = rowDsr.ID;
            this.Name = rowDsr.Name;
            this.Enabled = rowDsr.OnLine;
            this.TenantID = rowDsr.TenantID;
            this.HostName = rowDsr.IPAddress;
            this.Port = rowDsr.IPPort;
            this.Poll = rowDsr.PollPeriod.GetValueOrDefault();
            this.UseEncryption = rowDsr.UseEncryption;
            this.sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
            this.Event = new EventMessage(this);
            this.mapReader = new Reader.Map(this);
            this.mapDevice = new DeviceMap(this);
            this.DebugLogger = new DebugLogger(this);
            this.DebugLogger.Clear();
            WSHttpBinding binding = new WSHttpBinding(SecurityMode.None);
            binding.MaxBufferPoolSize = 2147483647;
            binding.MaxReceivedMessageSize = 2147483647;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            this.clientManagement = new ManagementWrapper();
            this.clientManagement.Open($"{Uri.UriSchemeHttp}://{this.HostName}:{this.Port}/dsr/Management", this.UseEncryption);
            this.clientAccessControl = new AccessControlWrapper();
            this.clientAccessControl.Open($"{Uri.UriSchemeHttp}://{this.HostName}:{this.Port}/dsr/AccessControl", this.UseEncryption);     
        }
        
        /// <summary>
        /// Pushes readers that exist in the database but not on the controller, matching them by
        /// serial number. Each such reader is added and confirmed on the controller. If the
        /// controller assigns a different address, the database row and the device map are re-keyed
        /// to that address. Called first in a full ProcessDownload so the later per-object
        /// downloads find every reader present.
        /// </summary>
        public void ExportReaders(CommandMessage cmd)
        {

            AccessPoint[] accessPoints = this.clientManagement.listAllAccessPoints();

            AssaAbloyDb db = this.sqlAccess;

            // Tuple fields: Item1 is the stored address as text, Item2 the serial number, Item3
            // the access point type and Item4 the database reader ID.
            var listReaders = from v in this.sqlAccess.AssaAbloyReaders_GetList(null, null, controllerID: this.ID)
                      select Tuple.Create(v.Address.ToString(), v.SerialNumber, v.AccessPointType, v.ID);

            var addReaders = listReaders.Except(accessPoints, a => a.Item2, b => b.serialNumber);
            bool changeReaders = false;
            foreach (var reader in addReaders)
            {
                string? address = this.clientManagement.addAndConfirmAccessPoint(reader.Item3.ToString(), reader.Item2);
                // The returned address is compared as text with the stored Guid's ToString()
                // output. The same ID written in another letter case or format therefore still
                // counts as changed and is re-saved.
                if (address != reader.Item1)
                {
                    this.sqlAccess.AssaAbloyReaders_Update(reader.Item4, new Guid(address));
                    changeReaders = true;
                    DeviceMap.Update(this.ID, reader.Item4, ObjectType.AssaAbloyReader, address);
                    DeviceMap.Remove(this.ID, reader.Item1, ObjectType.AssaAbloyReader);
                }
            }

            // When any reader address changed, the cached mappings for holiday groups, day
            // periods, door modes, card formats and doors are dropped for this controller. The
            // following downloads then treat them as new. The reader maps are reloaded so they key
            // readers by the new addresses.
            if (changeReaders)
            {
                DeviceMap.Remove(this.ID, ObjectType.DayPeriod);
                DeviceMap.Remove(this.ID, Settings.AssaAbloyHardwareType.HolidayGroup);
                DeviceMap.Remove(this.ID, Settings.AssaAbloyHardwareType.DayPeriod);
                DeviceMap.Remove(this.ID, Settings.AssaAbloyHardwareType.DoorAccessPointMode);
                DeviceMap.Remove(this.ID, ObjectType.CardFormats);
                DeviceMap.Remove(this.ID, ObjectType.AssaAbloyDoor);
                
                this.mapDevice.Reload(ObjectType.AssaAbloyReader);
                this.mapReader.Reload();
            }
        }

        /// <summary>
        /// Makes the database match the controller's access points, the reverse of ExportReaders,
        /// again matching by serial number. Readers missing on the controller are deleted together
        /// with their door. Access points missing in the database get a new reader row and a new
        /// door row. Per-reader errors are collected in logDetail so the remaining readers are
        /// still processed. An empty logDetail gives a succeed event, otherwise a failed event
        /// carrying the collected messages. Afterwards readers are downloaded, and for additions
        /// also holidays, time periods and doors.
        /// </summary>
        public void SynchronizeReaders(CommandMessage cmd)
        {
            try
            {
                this.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SynchronizeReadersSendRequest);

                string logDetail = string.Empty;
                List<string> deleteReaderList = new List<string>();
                List<string> deleteDoorList = new List<string>();
                List<string> addReaderList = new List<string>();
                                
                var accessPoints = this.clientManagement.listAllAccessPoints();
                AssaAbloyDb db = this.sqlAccess;
                var listReaders = from v in db.AssaAbloyReaders_GetList(null, null, controllerID: this.ID)
                                  select Tuple.Create(v.Address.ToString(), v.SerialNumber, v.ID);
                var listDoors = from v in db.AssaAbloyDoors_GetList(null, null, controllerID: this.ID)
                                  select Tuple.Create(v.ID, v.ReaderID);
                
                // addReaders are controller access points whose serial number has no database row.
                // deleteReaders are database rows whose serial number the controller no longer
                // reports.
                var addReaders = accessPoints.Except(listReaders, a => a.serialNumber, b => b.Item2);
                var deleteReaders = listReaders.Except(accessPoints, a => a.Item2, b => b.serialNumber);

                foreach (var reader in deleteReaders)
                {
                    try
                    {
                        int ReaderID = reader.Item3;
                        // Only the first door whose ReaderID matches is removed, and it is removed
                        // before the reader row it refers to.
                        var door = listDoors.FirstOrDefault(a => a.Item2 == ReaderID);
                        if (door != null)
                        {
                            this.sqlAccess.AssaAbloyDoors_Delete(door.Item1);
                            DeviceMap.Remove(this.ID, door.Item1, ObjectType.AssaAbloyDoor);
                        }
                            
                        this.sqlAccess.AssaAbloyReaders_Delete(ReaderID);
                        DeviceMap.Remove(ReaderID, reader.Item1, ObjectType.AssaAbloyReader);
                        // Recorded as "address:serial" for the summary written by GetDetail.
                        deleteReaderList.Add(reader.Item1 + ":" + reader.Item2);
                    }
                    catch (Exception ex)
                    {
                        logDetail = Util.AppenLine(logDetail, ex.Message);
                        this.DebugLogger.WriteError("Dsr.SynchronizeReaders.Delete(): Controller {0}, ID {1}, Address {2}", ex, this.ID, reader.Item1, reader.Item2);
                    }
                }

                // Maps each access point type ID to a reader format type. It is built only when
                // something is to be added, and costs one getSupportedCredentialFormats call per
                // type. If the controller reports the same type ID twice, Add throws into the
                // outer catch and the whole synchronization is reported as failed.
                var reeaderTypes = new Dictionary<string, ReaderType>();

                if (addReaders.Any())
                {
                    var types = this.clientManagement.getAccessPointTypes();
                    foreach (var acType in types)
                        reeaderTypes.Add(acType.id, this.GetReaderFormatType(acType.id));
                }

                foreach (var reader in addReaders)
                {
                    try
                    {
                        // Description, firmware version and tamper state come from the access
                        // point's attribute list rather than from fixed fields.
                        var attributes = Util.DoorAttribute.Convert(reader.accessPointAttributes);

                        // Names are derived from the controller name and serial number; for
                        // example, controller "Main" and serial "123" give reader "Main_123" and
                        // door "Main_Door_123". If the access point's type ID is missing from
                        // reeaderTypes, the lookup throws and only this reader fails.
                        var r = new AssaAbloyReader()
                        {
                            Name = $"{this.Name}_{reader.serialNumber}",
                            Description = attributes.Description,
                            ControllerID = this.ID, 
                            AccessPointType = Reader.GetPowerType(reader.accessPointType.id),
                            ReaderType = reeaderTypes[reader.accessPointType.id],
                            SerialNumber = reader.serialNumber,
                            FirmwareVersion = attributes.FirmwareVersion,
                            Confirmed = reader.confirmed,
                            OnLine = true,
                            FirmwareTampered = attributes.FirmwareTampered,
                            Address = new Guid(reader.id),
                        };

                        int readerId = this.sqlAccess.AssaAbloyReaders_Add(r).ID;
                        // Every new reader gets exactly one door, with each of the listed secured
                        // and passage flags set to true.
                        AssaAbloyDoor door = new(){
                            Name = $"{this.Name}_Door_{reader.serialNumber}",
                            Description = attributes.Description,
                            ControllerID = this.ID,
                            ReaderID = readerId,
                            SecuredRxHeld = true,
                            SecuredAjar = true,
                            SecuredForced = true,
                            SecuredNormal = true,
                            SecuredAccessGranted = true,
                            SecuredAccessDenied = true,
                            PassageRxHeld = true,
                            PassageAjar = true,
                            PassageNormal = true
                        };

                        int dorID = this.sqlAccess.AssaAbloyDoors_Add(door).ID;

                        this.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SynchronizeReader, string.Empty, reader.serialNumber);

                        // The reader's initial online state and sync state are reported straight
                        // away from the access point data.
                        this.Event.Reader.Send(readerId, Util.ToMillenium(reader.online), string.Empty);
                        this.Event.Reader.Send(readerId, Util.ToMillenium(reader.syncStatus), string.Empty);

                        addReaderList.Add(reader.serialNumber + ":" + reader.id);
                    }
                    catch (Exception ex)
                    {
                        logDetail = Util.AppenLine(logDetail, ex.Message);
                        this.DebugLogger.WriteError("Dsr.SynchronizeReaders.Add(): Controller {0}, SerialNumber {1}, Address {2}", ex, this.ID, reader.serialNumber, reader.id);
                    }
                }

                // The maps are reloaded once after all deletions and additions, so the downloads
                // below and later callbacks can resolve the new readers.
                if (deleteReaders.Any() || addReaders.Any())
                {
                    this.mapDevice.Reload(ObjectType.AssaAbloyReader);
                    this.mapReader.Reload();
                }

                string result = Util.GetDetail(deleteReaderList, addReaderList, deleteDoorList, null);
                this.DebugLogger.WriteEvent("SynchronizeReaders: " + result);
                Util.DB.WriteOperatorCommandResultInDb(cmd, logDetail);

                if (string.IsNullOrEmpty(logDetail))
                    this.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SynchronizeReaderSucceed);
                else
                    this.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SynchronizeReaderFailed, logDetail);

                if (deleteReaders.Any() || addReaders.Any())
                    Reader.ProcessDownload(cmd, this, false);

                // Only new readers need holidays, time periods and doors sent; these go in the
                // same order that ProcessDownload uses.
                if (addReaders.Any())
                {
                    this.ProcessDownloadHolidayAndTimePeriods(cmd, false);
                    Door.ProcessDownload(cmd, this, false);
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the per-reader loops, such as listing access points
                // or reading the database. The failure is reported as an event and stored as the
                // command result.
                this.DebugLogger.WriteError("Dsr.SynchronizeReaders(): Command:{0}", ex, cmd);
                this.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SynchronizeReaderFailed, ex.Message);
                Util.DB.WriteOperatorCommandResultInDb(cmd, ex.Message);
            }
        }

        /// <summary>
        /// Combines the credential formats a type supports into bit flags: DESFire is 1, ISO or HID
        /// proximity is 2, and any other format is 4. For example, DESFire plus HIDProx gives 3,
        /// which maps to MARKIIIDESFireCard_HIDProx; proximity plus another format gives 6, which
        /// maps to MARKIIWiegand. An empty list stays 0 and maps to MARKIINone.
        /// </summary>
        ReaderType GetReaderFormatType(string type)
        {
            int type2 = 0;
            var types = this.clientManagement.getSupportedCredentialFormats(type);
            foreach (var t in types)
            {
                if (t == CredentialFormat.DESFire)
                    type2 |= 1;
                else if(t == CredentialFormat.ISOProx || t == CredentialFormat.HIDProx)
                    type2 |= 2;
                else
                    type2 |= 4;
            }

            return type2 switch
            {
                1 => ReaderType.MARKIIDESFireCard,
                2 => ReaderType.MARKIIHIDProx,
                3 => ReaderType.MARKIIIDESFireCard_HIDProx,
                4 => ReaderType.MARKIIIOmnikey1011,
                5 => ReaderType.MARKIIDESFireCard_Wiegand,
                6 or 7 => ReaderType.MARKIIWiegand,
                _ => ReaderType.MARKIINone
            };
        }

        /// <summary>
        /// Sends request, succeed or failed events around a single clearAll call made with a new,
        /// empty DsrUUID.
        /// </summary>
        public void Reset(CommandMessage cmd)
        {
            try
            {
                this.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.ClearSendRequest);
                this.clientAccessControl.clearAll(new DsrUUID());
                this.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.ClearSucceed);
            }
            catch (Exception ex)
            {
                this.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.ClearFailed, ex.Message);
                this.DebugLogger.WriteError("Dsr.Reset():", ex);
            }
        }

        /// <summary>
        /// With full set, readers are exported first, then every object kind is downloaded in
        /// dependency order. The first exception stops the remaining steps and is only logged; no
        /// failure event is sent from here.
        /// </summary>
        public void ProcessDownload(CommandMessage cmd, bool full)
        {
            try
            {
                if (full)
                    this.ExportReaders(cmd);

                Holiday.ProcessDownload(cmd, this, full);
                TimePeriod.ProcessDownload(cmd, this, full);
                Reader.ProcessDownload(cmd, this, full);
                Door.ProcessDownload(cmd, this, full);
                Card.ProcessDownload(cmd, this, full);
                AccessLevel.ProcessDownload(cmd, this, full);
            }
            catch (Exception ex)
            {
                this.DebugLogger.WriteError("Dsr.ProcessDownload():", ex);
            }
        }
        
        public void ProcessDownloadHolidayAndTimePeriods(CommandMessage cmd, bool full)
        {
            try
            {
                Holiday.ProcessDownload(cmd, this, full);
                TimePeriod.ProcessDownload(cmd, this, full);
            }
            catch (Exception ex)
            {
                this.DebugLogger.WriteError("Dsr.ProcessDownloadHolidayAndTimePeriods():", ex);
            }
        }
        
        public bool IsBusy
        {
            get
            {
                return _busy;
            }
        }
        /// <summary>
        /// _busy is reset in finally, so IsBusy returns to false even when a handler throws. The
        /// exception itself still reaches the caller.
        /// </summary>
        public void ProcessCommand(CommandMessage cmd)
        {
            try
            {
                _busy = true;
                _ProcessCommand(cmd);
            }
            finally
            {
                _busy = false;
            }
        }
        /// <summary>
        /// The finalizer still runs later, but because _isDisposed is already set that second pass
        /// does nothing beyond setting the flag again.
        /// </summary>
        public void Dispose()
        {
            _Dispose(true);
        }

        ~Dsr()
        {
            // Exceptions are swallowed because an exception escaping a finalizer would end the
            // process.
            try
            {
                _Dispose(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Order matters here. The poll timer is stopped before Disconnect, so a tick cannot call
        /// Connect again while the clients are closing. Each Close has its own try so a failure in
        /// one does not skip the other. Offline is announced only for enabled controllers.
        /// </summary>
        private void _Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (Enabled)
                    this.Event.Dsr.Send(CommunicationStatus.Offline);

                _StopTimerConnectionPoll();
                Disconnect();
                try
                {
                    this.clientAccessControl.Close();
                }
                catch
                {
                    
                }

                try
                {
                    this.clientManagement.Close();
                }
                catch
                {
                    
                }
            }
            _isDisposed = true;
        }

        /// <summary>
        /// Routes by object type. DoorMode and CardFormats changes run the non-full ProcessDownload
        /// across all object kinds. Unmatched object types are logged only when the command targets
        /// a controller; anything else is ignored silently.
        /// </summary>
        private void _ProcessCommand(CommandMessage cmd)
        {
            switch (cmd.ObjectType)
            {
                case ObjectType.AssaAbloyController:
                    this._ProcessDsrCommand(cmd);
                    break;
                case ObjectType.AssaAbloyReader:
                    this._ProcessReaderCommand(cmd);
                    break;
                case ObjectType.AssaAbloyDoor:
                    this._ProcessDoorCommand(cmd);
                    break;
                case ObjectType.HolidayGroup:
                    this._ProcessHolidayCommand(cmd);
                    break;
                case ObjectType.DayPeriod:
                    this._ProcessTimePeriodCommand(cmd);
                    break;
                case ObjectType.DoorMode:
                case ObjectType.CardFormats:
                    this.ProcessDownload(cmd, false);
                    break;
                case ObjectType.ReaderPowerSchedule:
                    this._ProcessReaderPowerScheduleCommand(cmd);
                    break;
                case ObjectType.AssaAbloyMagCardField:
                    this._ProcessMagCardFieldCommand(cmd);
                    break;
                case ObjectType.CardFormat:
                    this._ProcessCardFormatCommand(cmd);
                    break;
                default:
                    if (cmd.HardwareType == HardwareType.AssaAbloyController)
                        this.DebugLogger.WriteError("DsrCommand._ProcessCommand(): Unsupported command {0}", cmd);
                    break;
            };
        }

        /// <summary>
        /// Synchronize runs a full download, including the reader export. Initialization clears
        /// everything on the controller. Other command IDs are ignored.
        /// </summary>
        private void _ProcessDsrCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Synchronize:
                    this.ProcessDownload(cmd, true);
                    break;
                case HardwareCommands.Initialization:
                    this.Reset(cmd);
                    break;
            }
        }

        /// <summary>
        /// Add, update and remove first refresh holidays and time periods so doors can refer to
        /// them. Synchronize does the same in full mode, then sends cards and access levels
        /// incrementally and reloads the door state.
        /// </summary>
        private void _ProcessDoorCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Added:
                case HardwareCommands.Updated:
                case HardwareCommands.Removed:
                    this.ProcessDownloadHolidayAndTimePeriods(cmd, false);
                    Door.ProcessDownload(cmd, this, false);
                    break;
                
                case HardwareCommands.Synchronize:
                    this.ProcessDownloadHolidayAndTimePeriods(cmd, true);
                    Door.ProcessDownload(cmd, this, true);
                    Card.ProcessDownload(cmd, this, false);
                    AccessLevel.ProcessDownload(cmd, this, false);
                    Door.Reload(cmd, this);
                    break;
                case HardwareCommands.Door_Momentary:
                    Door.Pulse(cmd, this);
                    break;
                case HardwareCommands.Door_Lock:
                    Door.Lock(cmd, this);
                    break;
                case HardwareCommands.Door_Unlock:
                    Door.Unlock(cmd, this);
                    break;
                case HardwareCommands.Door_Normal:
                    Door.Reset(cmd, this);
                    break;
                case HardwareCommands.Door_Lockdown:
                    Door.LockDown(cmd, this);
                    break;
                case HardwareCommands.Door_UnLockdown:
                    Door.UnLockDown(cmd, this);
                    break;
                case HardwareCommands.AssaAbloyAccessPoint_Reload:
                    Door.Reload(cmd, this);
                    break;
                default:
                    this.DebugLogger.WriteError("Unknown door command: {0}", cmd);
                    break;
            }
        }

        /// <summary>
        /// Updated also refreshes holidays and time periods before the readers. Enable, disable,
        /// confirm, clear and set-time act directly on the reader.
        /// </summary>
        private void _ProcessReaderCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Updated:
                    this.ProcessDownloadHolidayAndTimePeriods(cmd, false);
                    Reader.ProcessDownload(cmd, this, false);
                    break;
                case HardwareCommands.Synchronize:
                    Reader.ProcessDownload(cmd, this, false);
                    break;
                case HardwareCommands.AssaAbloyReader_Enable:
                    Reader.Enable(cmd, this, true);
                    break;
                case HardwareCommands.AssaAbloyReader_Disable:
                    Reader.Disable(cmd, this, true);
                    break;
                case HardwareCommands.AssaAbloyConfirmReader:
                    Reader.Confirm(cmd, this, true);
                    break;
                case HardwareCommands.AssaAbloyReader_Clear:
                    Reader.Clear(cmd, this, true);
                    break;
                case HardwareCommands.AssaAbloyReader_SetDateTime:
                    Reader.SetDateTime(cmd, this, true);
                    break;
                case HardwareCommands.Removed:
                    Reader.ProcessDownload(cmd, this, false);
                    break;
                default:
                    this.DebugLogger.WriteError("DsrCommand._ProcessHolidayCommand(): Unsupported command {0}", cmd);
                    break;
            }
        }

        private void _ProcessHolidayCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Added:
                case HardwareCommands.Updated:
                case HardwareCommands.Removed:
                    Holiday.ProcessDownload(cmd, this, false);
                    break;
                case HardwareCommands.Synchronize:
                    Holiday.ProcessDownload(cmd, this, true);
                    break;
                default:
                    this.DebugLogger.WriteError("DsrCommand._ProcessHolidayCommand(): Unsupported command {0}", cmd);
                    break;
            }
        }

        /// <summary>
        /// Updated also re-sends access levels, while Removed does not. Synchronize is full only
        /// for time periods; holidays are sent incrementally.
        /// </summary>
        private void _ProcessTimePeriodCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Updated:
                    Holiday.ProcessDownload(cmd, this, false);
                    TimePeriod.ProcessDownload(cmd, this, false);
                    AccessLevel.ProcessDownload(cmd, this, false);
                    break;
                case HardwareCommands.Removed:
                    Holiday.ProcessDownload(cmd, this, false);
                    TimePeriod.ProcessDownload(cmd, this, false);
                    break;
                case HardwareCommands.Synchronize:
                    Holiday.ProcessDownload(cmd, this, false);
                    TimePeriod.ProcessDownload(cmd, this, true);
                    break;
                case HardwareCommands.Added:
                    // do not need
                    break;
                default:
                    this.DebugLogger.WriteError("DsrCommand._ProcessHolidayCommand(): Unsupported command {0}", cmd);
                    break;
            }
        }

        /// <summary>
        /// Only Updated has an effect, pushing the schedule with ID cmd.ObjectID. Added falls
        /// through to Removed and does nothing.
        /// </summary>
        private void _ProcessReaderPowerScheduleCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Updated:
                    ReaderPowerScheduler.Update(cmd, this, cmd.ObjectID);
                    break;
                case HardwareCommands.Added:
                    // do not need
                case HardwareCommands.Removed:
                    break;
                default:
                    this.DebugLogger.WriteError("DsrCommand._ProcessHolidayCommand(): Unsupported command {0}", cmd);
                    break;
            }
        }

        /// <summary>
        /// Only Updated sends the field with ID cmd.ObjectID; Added and Removed are accepted and
        /// ignored.
        /// </summary>
        private void _ProcessMagCardFieldCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Updated:
                    MagCardField.Update(cmd, this, cmd.ObjectID);
                    break;
                case HardwareCommands.Added:
                    // do not need
                case HardwareCommands.Removed:
                    break;
                default:
                    this.DebugLogger.WriteError("DsrCommand._ProcessMagCardFieldCommand(): Unsupported command {0}", cmd);
                    break;
            }
        }

        /// <summary>
        /// A changed card format is sent by re-running the incremental card download; Added and
        /// Removed are ignored.
        /// </summary>
        private void _ProcessCardFormatCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Updated:
                    Card.ProcessDownload(cmd, this, false);
                    break;
                case HardwareCommands.Added:
                    // do not need
                case HardwareCommands.Removed:
                    break;
                default:
                    this.DebugLogger.WriteError("DsrCommand._ProcessCardFormatCommand(): Unsupported command {0}", cmd);
                    break;
            }
        }

        /// <summary>
        /// Runs when the status becomes Online. It refreshes the reader map, then copies each known
        /// access point's lock, contact, online and sync state into its map item and reports online
        /// and sync state. Access points with no map entry are skipped. Because the status is
        /// already Online when this runs, an exception here reaches Connect's catch, which switches
        /// the status to Offline.
        /// </summary>
        void OnConnected()
        {
            this.mapReader.Reload();
            var accessPoints = this.clientManagement.listAllAccessPoints();
            foreach (var accessPoint in accessPoints)
            {
                Reader.Map.Item? readerItem = this.mapReader.Find(accessPoint.id);
                if (readerItem != null)
                {
                    Util.DoorAttribute attributes = Util.DoorAttribute.Convert(accessPoint.accessPointAttributes);
                    readerItem.LockStatus = attributes.LockStatus;
                    readerItem.ContactStatus = attributes.ContactStatus;
                    readerItem.Online = accessPoint.online;
                    readerItem.SynchronizationStatus = accessPoint.syncStatus;
                    this.Event.Reader.Send(readerItem.ID, Util.ToMillenium(readerItem.Online), string.Empty);
                    this.Event.Reader.Send(readerItem.ID, Util.ToMillenium(readerItem.SynchronizationStatus), string.Empty);
                }
            }
        }

        /// <summary>
        /// Returns false only when the endpoint cannot be reached. Other errors, or a disposed
        /// instance, return true. The finally block starts the poll timer on the first call only.
        /// Its first tick fires immediately and calls Connect again while the status is not Online,
        /// so a failed connection keeps retrying at the poll period.
        /// </summary>
        public bool Connect()
        {
            try
            {
                if (_isDisposed) return true;

                // Seen only on the first attempt: from Offline, _SetOnlineStatus ignores
                // Connecting, so retries stay Offline until they succeed.
                _SetOnlineStatus(CommunicationStatus.Connecting);

                // Removes any earlier callback registration before registering again, so repeated
                // connects do not stack registrations.
                this.Disconnect();

                if (!Settings.Default.DisableCallback)
                {
                    CallBackHost.Instance.Open(this);
                    this.clientManagement.registerCallback(Settings.CallbackHostName);
                    _isCallBackRegistred = true;
                }

                 _SetOnlineStatus(CommunicationStatus.Online);
            }
            catch (EndpointNotFoundException ex)
            {
                // A disposed instance reports success and leaves its status unchanged, so a
                // Connect racing with Dispose does not emit an Offline event.
                if (_isDisposed) return true;
                this.DebugLogger.WriteWarning("Dsr.Connect():", ex);
                _SetOnlineStatus(CommunicationStatus.Offline, ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                if (_isDisposed) return true;
                this.DebugLogger.WriteError("Dsr.Connect():", ex);
                _SetOnlineStatus(CommunicationStatus.Offline, ex.Message);
                return true;
            }
            finally
            {
                if (_timerConnectionPoll == null)
                    _StartTimerConnectionPoll();
            }
            return true;
        }

        /// <summary>
        /// Does nothing when callbacks are disabled. The flag is cleared before unregisterCallback,
        /// so a failed unregister is not retried. The callback host entry is closed in every other
        /// case.
        /// </summary>
        public void Disconnect()
        {
            if (Settings.Default.DisableCallback)
                return;
            
            try
            {
                if (this.Enabled && _isCallBackRegistred)
                {
                    _isCallBackRegistred = false;
                    this.clientManagement.unRegisterCallback(Settings.CallbackHostName);
                }
            }
            catch
            {
                
            }
            
            CallBackHost.Instance.Close(this);
        }

        /// <summary>
        /// Filters status changes. Repeats are ignored. Offline to Connecting is ignored, so
        /// retries do not flap. Undefined to Offline is ignored. Trace: Undefined to Connecting
        /// sends Connecting; Connecting to Online sends Online and runs OnConnected; Online to
        /// Connecting changes state silently; Offline to Online sends Online.
        /// </summary>
        private void _SetOnlineStatus(CommunicationStatus status, string detail="")
        {
            if (_commStatus == status)
            {
                return;
            }

            if (_commStatus == CommunicationStatus.Offline && status == CommunicationStatus.Connecting)
            {
                return;
            }

            if (_commStatus == CommunicationStatus.Undefined && status == CommunicationStatus.Offline)
            {
                return;
            }

            // Connecting is announced only on the very first attempt, from Undefined; every other
            // accepted change is announced.
            if (_commStatus == CommunicationStatus.Undefined || status != CommunicationStatus.Connecting)
                this.Event.Dsr.Send(status, detail);

            _commStatus = status;

            if (_commStatus == CommunicationStatus.Online)
                this.OnConnected();
        }

        public bool Online
        {
            get => _commStatus == CommunicationStatus.Online;
        }

        /// <summary>
        /// Stops any existing timer first so only one timer exists at a time. The due time of 0
        /// makes the first tick run at once, and later ticks follow every Poll seconds.
        /// </summary>
        void _StartTimerConnectionPoll()
        {
            this._StopTimerConnectionPoll();
            if (_isDisposed) return;
            _timerConnectionPoll = new Timer(_OnConnectionPoll, null, 0, this.Poll * 1000);
        }

        void _StopTimerConnectionPoll()
        {
            if (_timerConnectionPoll != null)
            {
                _timerConnectionPoll.Dispose();
                _timerConnectionPoll = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. While Online, it either pulls new logs for every reader
        /// key, when callbacks are disabled, or calls getVersionInfo as a liveness check whose
        /// failure drops the status. While not Online, it tries to reconnect.
        /// </summary>
        void _OnConnectionPoll(object o)
        {
            try
            {
                if (_isDisposed)
                {
                    _StopTimerConnectionPoll();
                }
                else if (_commStatus == CommunicationStatus.Online)
                {
                    if (Settings.Default.DisableCallback)
                    {
                        // A single LogOrigin is reused for every reader, with only originId
                        // changed before each ProcessNewLog call.
                        LogOrigin logOrigin = new LogOrigin();
                        foreach (string key in mapReader.GetKeys())
                        {
                            logOrigin.originId = key;
                            this.ProcessNewLog(logOrigin);
                        }
                    }
                    else
                        this.clientManagement.getVersionInfo();
                }
                else
                {
                    this.Connect();
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // Marks the controller Offline and recreates the timer. The new timer ticks
                // immediately, finds the status not Online and calls Connect.
                _SetOnlineStatus(CommunicationStatus.Offline);
                _StartTimerConnectionPoll();
            }
            catch (Exception ex)
            {
                if (!_isDisposed)
                    this.DebugLogger.WriteError("_OnConnectionPoll():", ex);
            }
        }

        /// <summary>
        /// Handles a callback notification for one access point and ignores access points not in
        /// the reader map. Each cached field is compared with the new value; an event is sent only
        /// when it changed, and then the cache is updated. Door events are sent only for readers
        /// with a door (DoorID not -1). Voltage is cached silently. Any change in battery level or
        /// battery status is written to the database.
        /// </summary>
        public void ProcessNotify(notifyUpdated request)
        {
            try
            {
                var accessPoint = request.accessPoint;
                var item = mapReader.Find(accessPoint.id);
                if (item == null)
                    return;

                this.DebugLogger.WriteEvent("ProcessNotify from callback: {0}", accessPoint);

                if (item.Online != accessPoint.online)
                {
                    this.Event.Reader.Send(item.ID, Util.ToMillenium(accessPoint.online), string.Empty);
                    item.Online = accessPoint.online;
                }

                if (item.SynchronizationStatus != accessPoint.syncStatus)
                {
                    this.Event.Reader.Send(item.ID, Util.ToMillenium(accessPoint.syncStatus), string.Empty);
                    item.SynchronizationStatus = accessPoint.syncStatus;
                }

                var attributes = Util.DoorAttribute.Convert(accessPoint.accessPointAttributes);

                if (item.LockStatus != attributes.LockStatus)
                {
                    if (item.DoorID != -1)
                        this.Event.Door.Send(item.DoorID, attributes.LockStatus, string.Empty);

                    item.LockStatus = attributes.LockStatus;
                }

                if (item.ContactStatus != attributes.ContactStatus)
                {
                    if (item.DoorID != -1)
                        this.Event.Door.Send(item.DoorID, attributes.ContactStatus, string.Empty);

                    item.ContactStatus = attributes.ContactStatus;
                }

                if (item.DcVoltage != attributes.DcVoltage)
                    item.DcVoltage = attributes.DcVoltage;
                
                if (item.BattaryLevel != attributes.BatteryLevel)
                {
                    item.BattaryLevel = attributes.BatteryLevel;
                    // Written under the LowBattery state on any change of level, with the level as
                    // detail; the code does not compare it with a threshold.
                    this.sqlAccess.ObjectStatus_Update(item.ID, EventStateIDs.LowBattery, ObjectType.AssaAbloyReader, 1, detail: attributes.BatteryLevel.ToString());
                }
                if (item.BatteryStatus != attributes.BatteryStatus)
                {
                    item.BatteryStatus = attributes.BatteryStatus;
                    this.sqlAccess.ObjectStatus_Update(item.ID, EventStateIDs.BatteryStatus, ObjectType.AssaAbloyReader, 1, detail: attributes.BatteryStatus);
                }
            }
            catch (Exception ex)
            {
                this.DebugLogger.WriteError("ProcessEvent.NotifyUpdated():", ex);
            }
        }

        /// <summary>
        /// Copies a callback log entry into the access-control log type so that callback and polled
        /// logs share one handler. A null logData stays null, and origin and requestId are copied
        /// only when present.
        /// </summary>
        public void ProcessEvent(newEvent request)
        {
            var log = request.logEntry;

            var logEntry = new LogEntry()
            {
                code = log.code,
                family = log.family,
                logData = log.logData?.Select((GalleLin.AssaAbloyWrapper.DsrCallback.LogData data) => new AccessControl.LogData()
                {
                    name = data.name,
                    value = new AccessControl.LogDataType
                    {
                        intValue = data.value.intValue,
                        intValueSpecified = data.value.intValueSpecified,
                        stringValue = data.value.stringValue
                    }
                }).ToArray(),
                origin = (log.origin != null) ? new AccessControl.LogOrigin
                {
                    originId = log.origin.originId,
                    logOriginType = log.origin.logOriginType
                } : null,
                requestId = (log.requestId != null) ? new DsrUUID
                {
                    requestId = log.requestId.requestId
                } : null,
                timeStamp = log.timeStamp
            };
            ProcessEvent(logEntry);
        }
        
        /// <summary>
        /// An AlarmData code means the controller has new logs for that origin, so they are fetched
        /// instead of processed. Otherwise, alarm-origin entries become door events and
        /// application-origin entries are ignored. A null origin throws and ends in the catch,
        /// which logs it.
        /// </summary>
        protected void ProcessEvent(LogEntry logEntry)
        {
            try
            {
                if (logEntry.code == LogCode.AlarmData)
                {
                    this.ProcessNewLog(logEntry.origin);
                    return;
                }

                switch (logEntry.origin.logOriginType)
                {
                    case LogOriginType.LOGORIGINTYPE_APPLICATION:
                        break;
                    case LogOriginType.LOGORIGINTYPE_ALARM:
                        this.ProcessAlarmDoorEvent(logEntry);
                        break;
                    default:
                        this.DebugLogger.WriteError("ProcessEvent(): Unknown ALARM origin type {0}", logEntry);
                        break;
                }
                

            }
            catch (Exception ex)
            {
                this.DebugLogger.WriteError("ProcessEvent.NewEvent(): {0}", ex, this.ToString());
            }
        }

        /// <summary>
        /// Only readers linked to a door are polled. AlarmData entries in the fetched logs are
        /// skipped; passing them to ProcessEvent would call this method again for the same origin.
        /// </summary>
        protected void ProcessNewLog(LogOrigin origin)
        {
            int doorID = this.mapReader.FindDoor(origin.originId);
            if (doorID == -1) return;

            var logEntries = clientAccessControl.getNewLogs(origin.originId);
            foreach (var logEntry in logEntries)
            {
                if (logEntry.code != LogCode.AlarmData)
                {
                    this.DebugLogger.WriteEvent("ProcessEvent from newLog:" + logEntry);
                    ProcessEvent(logEntry);
                }
            }
        }

        /// <summary>
        /// Builds door events from an alarm log entry. It resolves the door from the origin and
        /// ignores codes unknown to eventMap. It then reads the cardholder and credential from the
        /// named log data items, and sends one event for each mapping that eventMap returns for the
        /// code and family.
        /// </summary>
        protected void ProcessAlarmDoorEvent(LogEntry logEntry)
        {
            int doorID = this.mapReader.FindDoor(logEntry.origin.originId);
            if (doorID == -1) return;

            if (this.eventMap.IsUnknownCode(logEntry.code))
            {
                this.DebugLogger.WriteWarning("ProcessAlarmDoorEvent(): Unknown event {0}", logEntry);
                return;
            }

            this.DebugLogger.WriteEvent("ProcessAlarmDoorEvent() from callback: " + logEntry);

            // Defaults used when the log carries no such data: cardholder 0, credential -1, and
            // card text "-1".
            int cardholder = 0;
            long credentialID = -1;
            string primaryCard = "-1";
            string auxCard = "-1";

            foreach (var data in logEntry.logData)
            {
                switch (data.name)
                {
                    case "userId":
                        string userID = data.value.stringValue;
                        cardholder = Card.Map.FindCardholder(this.ID, userID);
                        break;
                    case "primaryCredential":
                        primaryCard = data.value.stringValue;
                        break;
                    case "auxCredential":
                        auxCard = data.value.stringValue;
                        break;
                    // The credential number is parsed when its type item is reached, using the
                    // credential text read so far. A type item that comes before its credential
                    // parses "-1". Trailing 'f' characters are trimmed, so "12345fff" gives 12345.
                    // A failed TryParse sets credentialID to 0. A qualifying aux type overwrites a
                    // primary result.
                    case "primaryCredentialType":
                        {
                            var credentialType = data.value.stringValue;
                            if (credentialType != "FIELDTYPE_PIN" && credentialType != "FIELDTYPE_NONE")
                                Int64.TryParse(primaryCard.TrimEnd('f'), out credentialID);
                            break;
                        }
                    case "auxCredentialType":
                        {
                            var credentialType = data.value.stringValue;
                            if (credentialType != "FIELDTYPE_PIN" && credentialType != "FIELDTYPE_NONE")
                                Int64.TryParse(auxCard.TrimEnd('f'), out credentialID);
                            break;
                        }
                }
            }

            // GetMap returns an enumerator; each mapped entry produces one event with its own type
            // and state value.
            var list = this.eventMap.GetMap(logEntry.code, logEntry.family);
            while (list.MoveNext())
                Event.Send(this, list.Current.TypeID, doorID, cardholder, credentialID, list.Current.StateValueID, logEntry.timeStamp);

        }


        /// <summary>
        /// Holds all controllers keyed by ID. The lock supports recursion so methods can call each
        /// other while holding it. For example, Remove calls FindByID, and Add calls IsExist,
        /// taking a read lock inside the write lock.
        /// </summary>
        public class Manager : IEnumerable<Dsr>
        {
            /// <summary>
            /// Set by Clear before it waits for the write lock. An Init that is still loading, and
            /// holding the lock, therefore sees it and stops adding controllers.
            /// </summary>
            private volatile bool isDisposed = false;
            private Dictionary<int, Dsr> _holder = new();
            private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            private ILogger logger = Settings.Default.Logger;
            
            /// <summary>
            /// Returns to the caller at the await, and the load continues asynchronously under the
            /// write lock. Commands and callbacks that need the lock wait until every controller
            /// has been constructed and connected. All exceptions are caught, because an async void
            /// method has no task to report them.
            /// </summary>
            public async void Init()
            {
                await Task.Yield();

                try
                {
                    _lock.EnterWriteLock();
                    this.Clear();
                    // Reset after Clear, since Clear sets it to stop earlier loads.
                    isDisposed = false;

                    var controllers = AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyControllers_GetList();
                    foreach (var rowDsr in controllers)
                    {
                        if (this.isDisposed)
                            break;
                        
                        try
                        {
                            var dsr = new Dsr(rowDsr);
                            this.Add(dsr);
                            // Leaves Init entirely if a Clear started meanwhile; the finally still
                            // releases the lock.
                            if (isDisposed) return;
                            if (dsr.Enabled)
                                dsr.Connect();
                            Dsr.Map.Update(dsr.ID);
                        }
                        catch (Exception ex)
                        {
                            // A failing controller is reported and logged, and loading continues
                            // with the next row.
                            EventMessage.DsrEvent.Send(new CommandMessage(), rowDsr.ID, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.InitializeFailed, ex.Message);
                            logger.LogError(ex, "Controller init is fail {0}:{1}", rowDsr.Name, rowDsr.ID);
                        }
                    }
                }
                catch
                {

                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Sends the callback to every controller, whether or not it is online. Each controller
            /// ignores origins that are not in its own reader map. The All lambda always returns
            /// true so that no controller is skipped.
            /// </summary>
            public void ProcessEvent(newEvent request)
            {
                try
                {
                    _lock.EnterReadLock();
                    var result = _holder.Values.All(val =>
                    {
                        val.ProcessEvent(request);
                        return true;
                    });
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }

            /// <summary>
            /// Same broadcast as ProcessEvent, but only controllers whose status is Online handle
            /// the notification.
            /// </summary>
            public void ProcessNotify(notifyUpdated request)
            {
                try
                {
                    _lock.EnterReadLock();
                    var result = _holder.Values.All(val =>
                    {
                        if (val.Online)
                            val.ProcessNotify(request);
                        return true;
                    });
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }

            public Dsr? FindByID(int id)
            {
                try
                {
                    _lock.EnterReadLock();
                    if (!_holder.ContainsKey(id)) return null;
                    return _holder[id];
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }

            /// <summary>
            /// A duplicate ID keeps the existing instance; the one passed in is not stored.
            /// </summary>
            public void Add(Dsr dsr)
            {
                try
                {
                    _lock.EnterWriteLock();
                    if (this.IsExist(dsr.ID)) return;
                    _holder.Add(dsr.ID, dsr);
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }

            /// <summary>
            /// The controller is disposed, which disconnects it and stops its timer, before it
            /// leaves the dictionary.
            /// </summary>
            public void Remove(int id)
            {
                try
                {
                    _lock.EnterWriteLock();
                    var dsr = this.FindByID(id);
                    if (dsr == null) return;
                    dsr.Dispose();
                    _holder.Remove(id);
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }

            public bool IsExist(int id)
            {
                try
                {
                    _lock.EnterReadLock();
                    return FindByID(id) != null;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            
            /// <summary>
            /// Disposes every controller and empties the dictionary; exceptions from Dispose are
            /// swallowed.
            /// </summary>
            public void Clear()
            {
                try
                {
                    this.isDisposed = true;
                    _lock.EnterWriteLock();
                    var result = _holder.All(val =>
                    {
                        val.Value.Dispose();
                        return true;
                    });
                    _holder.Clear();
                }
                catch
                {

                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Enumerates the dictionary directly without taking _lock, so callers must not
            /// enumerate while Add, Remove, Clear or Init change it; Dictionary enumerators throw
            /// on modification.
            /// </summary>
            public IEnumerator<Dsr> GetEnumerator()
            {
                return _holder.Values.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _holder.Values.GetEnumerator();
            }
        }

        /// <summary>
        /// Wraps the database rows that record each controller's download state.
        /// </summary>
        public class Map
        {
            public class Item
            {
                public int ID;
                public DownloadStatus Status;
            }

            /// <summary>
            /// The database call is made when this method runs. The projection into Item runs
            /// lazily as the caller enumerates, casting the stored status to DownloadStatus.
            /// </summary>
            public static IEnumerable<Item> GetList(bool full)
            {
                return from val in AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyControllerMap_GetList(full)
                                  select new Item()
                                  {
                                      ID = val.ID,
                                      Status = (DownloadStatus)val.Status,
                                  };
            }
            
            public static void Delete(int id)
            {
                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyControllerMap_Delete(id);
            }

            /// <summary>
            /// Called by Manager.Init after each controller has been created and, if enabled,
            /// connected.
            /// </summary>
            public static void Update(int id)
            {
                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyControllerMap_Update(id);
            }

        }

        /// <summary>
        /// Undefined is 0, so a new controller starts Undefined until the first Connect;
        /// _SetOnlineStatus gives it special handling.
        /// </summary>
        public enum CommunicationStatus
        {
            Undefined = 0,
            Offline = 1,
            Online = 2,
            Connecting = 3,
        }
    }
}
