/*
 * Keeps the door readers (access points) on one DSR controller in line with the database and
 * caches their live state. ProcessDownload compares the device map of readers already sent with
 * the database list from GetToDownloadList. It removes, adds or reconfigures readers and reports
 * progress through status events. Modify does the per-reader work as a fixed chain of management
 * and configuration calls. The operator commands and Modify look readers up by ID in
 * dsr.mapReader, a Map that is rebuilt from the database and the controller's access point list at
 * the end of every download that gets past its early exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

using GalleLin.AssaAbloyWrapper.AccessControl;
using GalleLin.AssaAbloyWrapper.Management;
using AccessPointSynchronizationStatus = GalleLin.AssaAbloyWrapper.DsrCallback.AccessPointSynchronizationStatus;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.DataProvider.Models.MillenniumNet;

using static GalleLin.Common.EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs;
using static GalleLin.Common.EventStateValue.AssaAbloyReader.ControlStatus.ValueIDs;

using Door = GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyDoor;
using AssaAbloyDoor = GalleLin.Common.EventStateValue.AssaAbloyDoor;
using static GalleLin.Common.EventStateValue.AssaAbloyDoor.ContactStatus;
using static GalleLin.Common.EventStateValue.AssaAbloyDoor.LockStatus;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    class Reader
    {
        /// <summary>
        /// Removes every access point the controller lists. A failure on one reader is logged and
        /// the loop moves on; a failure to list the access points is logged and ends the method
        /// without removing anything.
        /// </summary>
        public static void DeleteAll(Dsr dsr)
        {
            string error = "";
            try
            {
                var readers = dsr.clientManagement.listAllAccessPoints();
                foreach (var reader in readers)
                {
                    try
                    {
                        dsr.clientManagement.removeAccessPoint(reader.id);
                    }
                    catch (Exception ex)
                    {
                        dsr.DebugLogger.WriteError("Reader.Delete(): Controller {0}, Reader {1}", ex, dsr.ID, reader.id);
                    }
                }
            }
            catch (Exception ex)
            {
                string error1 = $"Reader.DeleteAll(): Controller {dsr.ID}, Error {ex.Message}";
                error = Util.AppenLine(error, error1);
                dsr.DebugLogger.WriteError(error1, ex);
            }
            return;
        }
        /// <summary>
        /// Runs one download pass. When full is false, only readers that were added, deleted or
        /// changed are sent, and nothing at all happens if there are none. When full is true,
        /// unchanged readers are also sent again.
        /// </summary>
        static public void ProcessDownload(CommandMessage cmd, Dsr dsr, bool full)
        {
            string error = "";
            EventMessage evt = dsr.Event;

            try
            {
                // Device map entries record what an earlier download already put on this
                // controller, so they are the baseline the database list is compared against.
                var map = DeviceMap.GetList(dsr.ID, ObjectType.AssaAbloyReader);
                var list = GetToDownloadList(dsr);
                var readers = dsr.clientManagement.listAllAccessPoints();

                // The sets are split by reader ID. toDelete holds map entries with no database
                // reader, toAdd holds database readers with no map entry, and intersect holds
                // database readers that have one.
                var toDelete = map.Except(list, a => a.ID, b => b.ID);
                var toAdd = list.Except(map, a => a.ID, b => b.ID);
                var intersect = list.Intersect(map, a => a.ID, b => b.ID);
                // Splits intersect by the database Updated time against the map's Downloaded time,
                // using ModifyReaderComparer. toRedownload is then every intersected reader whose
                // ID is not in toModify.
                var toModify = intersect.Except(map, a => Tuple.Create(a.ID, a.Updated), b => Tuple.Create(b.ID, b.Downloaded), new ModifyReaderComparer());
                var toRedownload = intersect.Except(toModify, a => a.ID, b => b.ID);

                // This early return sends no status events and skips the cache reload at the end.
                if (toAdd.Count() == 0 && toDelete.Count() == 0 && toModify.Count() == 0 && !full )
                    return;

                evt.Dsr.Send(cmd, ReaderStatus, "", "");

                List<string> deletedlist = new List<string>();
                List<string> addedlist = new List<string>();
                List<string> modifiedlist = new List<string>();
                List<string> redownloadlist = new List<string>();

                // The mag-card field and power schedule lists are read once here and shared by
                // every Modify call in this pass.
                var magCards = MagCardField.GetList();
                var power = ReaderPowerScheduler.GetList();

                foreach(var reader in toDelete)
                {
                    try
                    {
                        // The map entry is dropped only after the device call succeeds, so a failed
                        // removal is attempted again on the next download. A reader missing from
                        // the controller still leaves the map, and the device call is skipped.
                        if (readers.FirstOrDefault(a => a.id == reader.Address) != null)
                        {
                            dsr.clientManagement.removeAccessPoint(reader.Address);
                        }
                        DeviceMap.Remove(dsr.ID, reader.ID, ObjectType.AssaAbloyReader);
                        // Summary entries for deleted readers have the form "ID:Address", for
                        // example "7:12".
                        deletedlist.Add($"{reader.ID}:{reader.Address}");
                    }
                    catch (Exception ex)
                    {
                        error = Util.AppenLine(error, $"Reader.Delete(): Controller {dsr.ID}, Reader {reader.ID}, Error {ex.Message}");
                        dsr.DebugLogger.WriteError("Reader.Delete(): Controller {0}, Reader {1}", ex, dsr.ID, reader.ID);
                    }
                }

                foreach (var reader in toAdd)
                {
                    try 
                    {
                        // A new reader must be confirmed before it can be configured. With
                        // AutoConfirm set, it is confirmed on the controller and the flag is saved
                        // to the database. Without it, an error is reported but the reader is
                        // still written to the device map, so a later pass no longer finds it in
                        // toAdd.
                        if (!reader.Confirmed)
                        {
                            if (Settings.Default.AutoConfirm == true)
                            {
                                // If confirmation throws, the catch below reports it for this
                                // reader only, and the loop goes on with the next one.
                                dsr.clientManagement.confirmAccessPoint(reader.Address.ToString(), true);
                                reader.Confirmed = true;
                                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyReaders_Update(reader.ID, null, Confirmed: true);
                            }
                            else
                            {
                                evt.Dsr.Send(cmd, ReaderStatusError, "Reader has not been confirmed", reader.Name);
                                DeviceMap.Update(dsr.ID, reader.ID, ObjectType.AssaAbloyReader, reader.Address);
                                continue;
                            }

                        }
                        // The reader is configured before the device map is updated. If Modify
                        // throws, the map is left unchanged and the reader counts as new again on
                        // the next download.
                        Modify(dsr, reader, magCards, power);
                        DeviceMap.Update(dsr.ID, reader.ID, ObjectType.AssaAbloyReader, reader.Address);
                        evt.Dsr.Send(cmd, ReaderStatusOk, "", reader.Name);
                        addedlist.Add(reader.ToString());
                    }
                    catch (Exception ex)
                    {
                        string error1 = $"Reader.Add(): Controller {dsr.ID}, Reader {reader.ID}, Name {reader.Name}, Error {ex.Message}";
                        error = Util.AppenLine(error, error1);
                        dsr.DebugLogger.WriteError(error1, ex);
                        evt.Dsr.Send(cmd, ReaderStatusError, error1, reader.Name);
                    }
                }
                foreach (var reader in toModify)
                {
                    try
                    {
                        // An unconfirmed reader is reported and skipped without touching the
                        // device map, so it stays pending in the next pass.
                        if (!reader.Confirmed)
                        {
                            evt.Dsr.Send(cmd, ReaderStatusError, "Reader has not been confirmed", reader.Name);
                            continue;
                        }
                        Modify(dsr, reader, magCards, power);
                        DeviceMap.Update(dsr.ID, reader.ID, ObjectType.AssaAbloyReader, reader.Address);
                        evt.Dsr.Send(cmd, ReaderStatusOk, "", reader.Name);
                        modifiedlist.Add(reader.ToString());
                    }
                    catch (Exception ex)
                    {
                        string error1 = $"Reader.Modify(): Controller {dsr.ID}, Reader {reader.ID}, Name {reader.Name}, Error {ex.Message}";
                        error = Util.AppenLine(error, error1);
                        dsr.DebugLogger.WriteError(error1, ex);
                        evt.Dsr.Send(cmd, ReaderStatusError, error1, reader.Name);
                    }
                }

                // Only a full download sends again the readers whose stored data has not changed
                // since their last download.
                if (full)
                {
                    foreach (var reader in toRedownload)
                    {
                        try
                        {
                            if (!reader.Confirmed)
                            {
                                evt.Dsr.Send(cmd, ReaderStatusError, "Reader has not been confirmed", reader.Name);
                                continue;
                            }
                            Modify(dsr, reader, magCards, power);
                            DeviceMap.Update(dsr.ID, reader.ID, ObjectType.AssaAbloyReader, reader.Address);
                            evt.Dsr.Send(cmd, ReaderStatusOk, "", reader.Name);
                            redownloadlist.Add(reader.ToString());
                        }
                        catch (Exception ex)
                        {
                            string error1 = $"Reader.Redownload(): Controller {dsr.ID}, Reader {reader.ID}, Name {reader.Name}, Error {ex.Message}";
                            error = Util.AppenLine(error, error1);
                            dsr.DebugLogger.WriteError(error1, ex);
                            evt.Dsr.Send(cmd, ReaderStatusError, error1, reader.Name);
                        }
                    }
                }
                string detail = Util.GetDetail(deletedlist, addedlist, modifiedlist, redownloadlist);
                dsr.DebugLogger.WriteInfo("Reader.ProcessDownload(): " + detail);
                // Errors from the per-reader catches are joined line by line into error. Any
                // single failure turns the final status into Aborted with all messages attached.
                if (error == "")
                {
                    evt.Dsr.Send(cmd, ReaderStatusDone, "", "");
                }
                else
                {
                    evt.Dsr.Send(cmd, ReaderStatusAborted, error, "");
                }
                // Both caches are rebuilt so that later lookups see the new addresses and enabled
                // states. Step-by-step failures still reach this point; the outer catch below does
                // not.
                dsr.mapDevice.Reload(ObjectType.AssaAbloyReader);
                dsr.mapReader.Reload();
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Reader.ProcessDownload(): Command:{0}", ex, cmd);
                evt.Dsr.Send(cmd, ReaderStatusAborted, ex.Message, "");
            }
        }
        /// <summary>
        /// Pushes one reader's settings in a fixed order: enable state, parameter 160, power
        /// schedule, mag-card field, clock, awake time, encryption key, then the four feedback and
        /// indicator flags. Any throw stops the chain at that step, and ProcessDownload's
        /// per-reader catch reports it.
        /// </summary>
        private static void Modify(Dsr dsr, Item r, IEnumerable<MagCardField.Item> mapMagCardField, IEnumerable<ReaderPowerScheduler.Item> mapPower)
        {
            // The reader must be in the cached map. Map.Reload only keeps database readers whose
            // address the controller lists, so one the controller does not know fails here.
            Map.Item map = dsr.mapReader.Find(r.ID);
            if (map == null)
            {
                throw new Exception($"Reader.Modify(): Cannot find reader {r.ID} on Controller {dsr.ID} in ReaderMap");
            }
            // The enable state is changed only when the cached state differs from the database.
            // Enable and Disable catch and report their own exceptions, so a failure there does
            // not stop the rest of Modify.
            if (map.Enabled != r.Enabled)
            {
                if (r.Enabled)
                    Enable(new CommandMessage() { ObjectID = r.ID }, dsr, false);
                else
                    Disable(new CommandMessage() { ObjectID = r.ID }, dsr, false);
                map.Enabled = r.Enabled;
            }
            var acw = dsr.clientAccessControl;
            // Each SETCONFIGPARAM command wraps ConfigItem entries in a CommandPayload, serializes
            // it to XML and sends it to the reader's address through the access control client.
            DeviceSpecificCommandType cmd = new DeviceSpecificCommandType();
            cmd.commandName = "SETCONFIGPARAM";
            CommandPayload commandPayload = new CommandPayload();
            commandPayload.Items.Add( new ConfigItem { Command = 160, Param = new ParamValue { Type = "BOOL", Value = "1" } });
            cmd.commandPayload = Util.SerializeToXmlElement(commandPayload);
            acw.deviceSpecificCommand(r.Address, cmd);

            // A schedule is looked up and applied only when the power type is Scheduled. Other
            // power types skip this step.
            if (r.Power == ReaderPower.Scheduled)
            {
                ReaderPowerScheduler.Item v = ReaderPowerScheduler.GetItem(r.ScheduleID, mapPower);
                ReaderPowerScheduler.Modify(dsr, r, v);
            }

            if (MagCardField.IsMagCard(r))
            {
                MagCardField.Modify(dsr, r, mapMagCardField);
            }

            // Online comes from the controller's list at the last Reload, so the clock is set only
            // for readers reported online then.
            if (map.Online)
            {
                dsr.clientAccessControl.setDateTime(r.Address.ToString(), DateTime.Now);
            }

            cmd = new DeviceSpecificCommandType();
            cmd.commandName = "SETCONFIGPARAM";
            commandPayload = new CommandPayload();
            // AwakeTime is sent as the decimal text of the value, typed U8.
            commandPayload.Items.Add(new ConfigItem { Command = 105, Param = new ParamValue { Type = "U8", Value = r.AwakeTime.ToString() } });
            cmd.commandPayload = Util.SerializeToXmlElement(commandPayload);
            acw.deviceSpecificCommand(r.Address, cmd);

            // A blank key turns encryption off and sends a fixed hex string as the shared secret.
            // A non-blank key must be exactly 32 hex characters, which is 16 bytes for AES-128.
            var cryptoKey = new EndpointParam();
            if (string.IsNullOrWhiteSpace(r.AESEncryptKey) == true)
            {
                cryptoKey.cryptoAlgorithm = CryptoAlgorithm.None;
                cryptoKey.sharedSecretKeyHexString = "FFFFFFFFFFFFFFFF";
            }
            else
            {
                // For example, a 31-character key or one with a "0x" prefix fails this check. The
                // throw skips the endpoint update and the feedback command after it.
                if (Regex.IsMatch(r.AESEncryptKey, "^[0-9a-fA-F]{32}$") == false)
                {
                    throw new Exception("AES Encrypt Key should be a 32 characters hexdecimal string.");
                }
                cryptoKey.cryptoAlgorithm = CryptoAlgorithm.Aes128;
                cryptoKey.sharedSecretKeyHexString = r.AESEncryptKey;
            }
            cryptoKey.keyLifespan = 0;
            dsr.clientManagement.setAccessPointEndpointParams(r.Address.ToString(), cryptoKey);

            cmd = new DeviceSpecificCommandType();
            cmd.commandName = "SETCONFIGPARAM";
            commandPayload = new CommandPayload();
            // The four feedback and indicator flags go in one payload, each sent as "1" or "0".
            commandPayload.Items.Add(new ConfigItem { Command = 72, Param = new ParamValue { Type = "BOOL", Value = r.VisibleFeedback ? "1" : "0" } });
            commandPayload.Items.Add(new ConfigItem { Command = 73, Param = new ParamValue { Type = "BOOL", Value = r.AudibleFeedback ? "1" : "0" } });
            commandPayload.Items.Add(new ConfigItem { Command = 74, Param = new ParamValue { Type = "BOOL", Value = r.VisibleIndicator ? "1" : "0" } });
            commandPayload.Items.Add(new ConfigItem { Command = 75, Param = new ParamValue { Type = "BOOL", Value = r.AudibleIndicator ? "1" : "0" } });
            cmd.commandPayload = Util.SerializeToXmlElement(commandPayload);
            acw.deviceSpecificCommand(r.Address, cmd);
        }
        
        /// <summary>
        /// Builds the download list from the database readers of this controller. Null mag-card
        /// field and schedule IDs become 0, Enabled comes from the OnLine column, and Updated is
        /// the change time that ProcessDownload compares against.
        /// </summary>
        public static IEnumerable<Item> GetToDownloadList(Dsr dsr)
        {
            var sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
            var readersDb = sqlAccess.AssaAbloyReaders_GetList(null, null, dsr.ID);

            // Select is deferred, so every enumeration of the result builds new Item objects. A
            // change made to one Item, such as setting Confirmed in ProcessDownload, is not seen
            // by another enumeration.
            return readersDb.Select(v => new Item
            {
                ID = v.ID,
                Name = v.Name,
                Enabled = v.OnLine,
                Confirmed = v.Confirmed,
                MagCardField = v.MagCardFieldID??0,
                Address = v.Address.ToString(),
                ScheduleID = v.ScheduleID??0,
                Power = v.AccessPointType.ToEnum<ReaderPower>(),
                Type = v.ReaderType,
                AESEncryptKey = v.AESEncryptionKey,
                AwakeTime = v.AwakeTime,
                AudibleFeedback = v.AudibleFeedback,
                AudibleIndicator = v.AudibleIndicator,
                VisibleFeedback = v.VisibleFeedback,
                VisibleIndicator = v.VisibleIndicator,
                Updated = v.DateUpdated
            });
        }


        /// <summary>
        /// Enables a reader found by ID in the cached map. When show is true, it sends Command and
        /// Executed events around the work; failure events are sent whatever the value of show.
        /// </summary>
        public static void Enable(CommandMessage cmd, Dsr dsr, bool show)
        {
            try
            {
                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Command_Enable, "");
                }
                var map = dsr.mapReader.Find(cmd.ObjectID);
                if (map == null)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_Enable, "Reader not found");
                    return;
                }
                // The device call comes first. If it throws, neither the cache nor the database is
                // changed.
                dsr.clientManagement.enableAccessPoint(map.Address.ToString());
                map.Enabled = true;

                var sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
                int readerId = map.ID;
                sqlAccess.AssaAbloyReaders_Update(readerId, null, null, Enabled: true);

                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Executed_Enable, "");
                }
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Reader.Enable(): command {0}", ex, cmd);
                dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_Enable, ex.Message);
            }
        }
        /// <summary>
        /// Mirrors Enable. The database row is updated by cmd.ObjectID, which equals the ID the
        /// reader was found by.
        /// </summary>
        public static void Disable(CommandMessage cmd, Dsr dsr, bool show)
        {
            try
            { 
                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Command_Disable, "");
                }
                var map = dsr.mapReader.Find(cmd.ObjectID);
                if (map == null)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_Disable, "Reader not found");
                    return;
                }
                dsr.clientManagement.disableAccessPoint(map.Address.ToString());
                map.Enabled = false;

                var sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
                int readerId = cmd.ObjectID;
                sqlAccess.AssaAbloyReaders_Update(readerId, null, null, Enabled: false);

                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Executed_Disable, "");
                }
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Reader.Disable(): command {0}", ex, cmd);
                dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_Disable, ex.Message);
            }
        }
        /// <summary>
        /// Clears the access point on the controller. Unlike Enable and Disable, it changes neither
        /// the cache nor the database.
        /// </summary>
        public static void Clear(CommandMessage cmd, Dsr dsr, bool show)
        {
            try
            {
                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Command_Clear, "");
                }
                var map = dsr.mapReader.Find(cmd.ObjectID);
                if (map == null)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_Clear, "Reader not found");
                    return;
                }
                dsr.clientManagement.clearAccessPoint(map.Address.ToString());

                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Executed_Clear, "");
                }
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Reader.Clear(): command {0}", ex, cmd);
                dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_Clear, ex.Message);
            }
        }
        /// <summary>
        /// Confirms a reader on the controller, in the cache and in the database. It records the
        /// operator command result and then starts an incremental download so the newly confirmed
        /// reader can be configured.
        /// </summary>
        public static void Confirm(CommandMessage cmd, Dsr dsr, bool show)
        {
            try
            {
                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Command_Confirm, "");
                }
                var map = dsr.mapReader.Find(cmd.ObjectID);
                if(map == null)
                {
                    // Unlike the other commands, a missing reader throws here. That sends it
                    // through the catch below, so the operator result is also written to the
                    // database.
                    throw new Exception("Reader not found");
                }
                dsr.clientManagement.confirmAccessPoint(map.Address.ToString(), true);
                map.Confirmed = true;

                var sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
                int readerId = cmd.ObjectID;
                sqlAccess.AssaAbloyReaders_Update(readerId, null, Confirmed: true);

                Util.DB.WriteOperatorCommandResultInDb(cmd, "");

                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Executed_Confirm, "");
                }
                // ProcessDownload catches its own exceptions, so problems during the download show
                // up as reader status events, not as Failed_Confirm.
                ProcessDownload(cmd, dsr, false);
            }
            catch (Exception ex)
            {
                Util.DB.WriteOperatorCommandResultInDb(cmd, ex.Message);
                dsr.DebugLogger.WriteError("Reader.Confirm(): command {0}", ex, cmd);
                dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_Confirm, ex.Message);
            }
        }

        /// <summary>
        /// Sends the server's local time, DateTime.Now, to the reader's address.
        /// </summary>
        public static void SetDateTime(CommandMessage cmd, Dsr dsr, bool show)
        {
            try
            {
                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Command_SetDateTime, "");
                }
                var map = dsr.mapReader.Find(cmd.ObjectID);
                if (map == null)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_SetDateTime, "Reader not found");
                    return;
                }
                dsr.clientAccessControl.setDateTime(map.Address.ToString(), DateTime.Now);

                if (show)
                {
                    dsr.Event.Reader.Send(cmd.ObjectID, cmd, Executed_SetDateTime, "");
                }
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Reader.SetDateTime(): command {0}", ex, cmd);
                dsr.Event.Reader.Send(cmd.ObjectID, cmd, Failed_SetDateTime, ex.Message);
            }
        }

        /// <summary>
        /// Returns the first ReaderPower whose description attribute equals val exactly. A string
        /// that matches no description, including null, gives None.
        /// </summary>
        public static ReaderPower GetPowerType(string val)
        {
            var type = ReaderPower.None;
            foreach (ReaderPower a in Enum.GetValues(typeof(ReaderPower)))
            {
                if (a.GetDescriptionAttribute() == val)
                {
                    type = a;
                    break;
                }
            }
            return type;
        }
        /// <summary>
        /// One database reader, flattened for the download. ToString gives "ID:Name:Address", for
        /// example "7:Front:12", which is used in the download summaries.
        /// </summary>
        public class Item
        {
            public int ID;
            public string Name;
            public bool Enabled;
            public bool Confirmed;
            public int MagCardField;
            public string Address;
            public int ScheduleID;
            public ReaderPower Power;
            public ReaderType Type;
            public string AESEncryptKey;
            public int AwakeTime;
            public bool AudibleFeedback;
            public bool AudibleIndicator;
            public bool VisibleFeedback;
            public bool VisibleIndicator;
            public DateTime Updated;

            public override string ToString()
            {
                return ID.ToString() + ":" + Name + ":" + Address;
            }
        }
        /// <summary>
        /// Cache of this controller's readers, keyed by address string. Every access goes through
        /// _lock, so lookups from other threads are serialized against Reload.
        /// </summary>
        public class Map
        {
            public class Item
            {
                public int ID;
                public string Name;
                public string Address;
                public string SerialNumber;
                public AccessPointSynchronizationStatus SynchronizationStatus;
                public bool Enabled;
                public bool Online;
                public bool Confirmed;
                /// <summary>
                /// -1 means no door is linked to this reader; FindDoor and HaveDoor depend on this
                /// value.
                /// </summary>
                public int DoorID = -1;
                public string BatteryStatus = "";  
                public AssaAbloyDoor.LockStatus.ValueIDs LockStatus;
                public AssaAbloyDoor.ContactStatus.ValueIDs ContactStatus;
                public double BattaryLevel;
                public double DcVoltage;
            }

            private Dictionary<string, Item> _readers = new Dictionary<string, Item>();
            /// <summary>
            /// Recursion is needed here. Reload holds the write lock while it calls Clear, and
            /// HaveDoor holds the read lock while it calls FindDoor. Both enter the same lock
            /// again, and without recursion they would throw.
            /// </summary>
            private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            private readonly Dsr _dsr;
            private readonly AssaAbloyDb sqlAccess;

            public Map(Dsr dsr)
            {
                _dsr = dsr;
                sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
            }

            /// <summary>
            /// Empties the cache, then refills it from the database readers, keeping only those
            /// whose address the controller lists. The door link is the first door whose ReaderID
            /// matches. A failure is logged, not rethrown, and it leaves the readers added before
            /// it in place.
            /// </summary>
            public void Reload()
            {
                _lock.EnterWriteLock();
                try
                {
                    Clear();

                    var readers = _dsr.clientManagement.listAllAccessPoints();

                    var mapReaders = sqlAccess.AssaAbloyReaders_GetList(null, null, _dsr.ID);
                    var mapDoors = sqlAccess.AssaAbloyDoors_GetList(null, null, _dsr.ID);

                    foreach (var dbItem in mapReaders)
                    {
                        var item = new Item();
                        item.Address = dbItem.Address.ToString();
                        item.ID = dbItem.ID;
                        item.Name = dbItem.Name;
                        item.Confirmed = dbItem.Confirmed;
                        item.Enabled = dbItem.OnLine;
                        item.SerialNumber = dbItem.SerialNumber;
                        var door = mapDoors.FirstOrDefault(val => val.ReaderID == item.ID);
                        if (door != null)
                        {
                            item.DoorID = door.ID;
                        }
                        var ac = readers.FirstOrDefault(val => val.id == item.Address);
                        if (ac == null)
                        {
                            // A reader left out here is later reported as not found by Modify and
                            // the commands that look it up.
                            _dsr.DebugLogger.WriteError("Reader.Map.Reload(): Cannot find DSR reader Name {0} Address {1}", item.SerialNumber, item.Address);
                            continue;
                        }
                        item.SynchronizationStatus = ac.syncStatus;
                        item.Online = ac.online;

                        // Dictionary.Add throws if two database readers share an address. The
                        // catch logs it, and readers after that point stay out of the cache.
                        _readers.Add(item.Address, item);
                    }
                }
                catch (Exception ex)
                {
                    _dsr.DebugLogger.WriteError("Reader.Map.Reload():", ex);
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
            public void Add(Item item)
            {
                _lock.EnterWriteLock();
                try
                {
                    // Uses the indexer, so an item with an address already present replaces the
                    // old one.
                    _readers[item.Address] = item;
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
            public void Remove(string address)
            {
                _lock.EnterWriteLock();
                try
                {
                    _readers.Remove(address);
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
            public Item Find(string address)
            {
                _lock.EnterReadLock();
                try
                {
                    return _readers.ContainsKey(address) ? _readers[address] : null;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            /// <summary>
            /// A linear scan over all items, since the dictionary is keyed by address, not ID.
            /// Returns the first match or null.
            /// </summary>
            public Item Find(int id)
            {
                _lock.EnterReadLock();
                try
                {
                    return _readers.Values.FirstOrDefault(val => val.ID == id);
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            public List<string> GetKeys()
            {
                _lock.EnterReadLock();
                try
                {
                    // Returns a copy, so the caller can enumerate the keys after the lock is
                    // released.
                    return _readers.Keys.Select(k => k).ToList();
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }

            public int FindDoor(string address)
            {
                _lock.EnterReadLock();
                try
                {
                    return _readers.ContainsKey(address) ? _readers[address].DoorID : -1;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            /// <summary>
            /// Returns -1 both when no reader has this ID and when the reader has no door.
            /// </summary>
            public int FindDoor(int id)
            {
                _lock.EnterReadLock();
                try
                {
                    var item = _readers.Values.FirstOrDefault(val => val.ID == id);
                    return item != null ? item.DoorID : -1;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            public bool HaveDoor(int id)
            {
                _lock.EnterReadLock();
                try
                {
                    return FindDoor(id) != -1;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            public bool HaveDoor(string address)
            {
                _lock.EnterReadLock();
                try
                {
                    return FindDoor(address) != -1;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            public void Clear()
            {
                _lock.EnterWriteLock();
                try
                {
                    _readers.Clear();
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Treats two (ID, time) pairs as equal when the IDs match and the first pair's time is not
        /// earlier than the second's. For example, (5, 10:00) equals (5, 09:00), but (5, 09:00)
        /// does not equal (5, 10:00), so the argument order matters.
        /// </summary>
        private class ModifyReaderComparer: IEqualityComparer<Tuple<int, DateTime>>
        {
            public bool Equals(Tuple<int, DateTime> x, Tuple<int, DateTime> y)
            {
                return x.Item1 == y.Item1 && x.Item2 >= y.Item2;
            }

            /// <summary>
            /// The hash uses only the ID, because Equals can match pairs with different times.
            /// Pairs that compare equal must share a hash to be matched at all.
            /// </summary>
            public int GetHashCode(Tuple<int, DateTime> obj)
            {
                return obj.Item1.GetHashCode();
            }
        }
    }
}
