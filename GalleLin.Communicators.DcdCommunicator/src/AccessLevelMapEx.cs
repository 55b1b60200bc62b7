/*
 * Keeps, for one controller, a map from access level ID to its reader and object entries, and
 * updates it in place instead of rebuilding it. An entry that goes missing from the database is
 * first marked removed (TimePeriod 255, stamped with the command time). It is dropped only after a
 * successful card download newer than that stamp. Load marks the old entries of the requested
 * level, or all levels for ID 0, as removed. Each database row then replaces an equal old entry,
 * and Load counts the old entries left unmatched. Unmatched entries, or rows newer than the last
 * successful card download, make Load return true, which triggers a cardholder incremental
 * download. An async reader-writer lock guards AclMap: Load and RemoveUnused write, and GetLevel
 * reads and returns a copy.
 */
#nullable enable

using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.DCD;
using static GalleLin.Common.EventStateValue.DCDSite;
using static GalleLin.Communicators.DcdCommunicator.Driver.READERSETUP;
using GalleLin.Communicators.DcdCommunicator.Interfaces;
using GalleLin.Communicators.DcdCommunicator.MillenniumExchange;
using GalleLin.DataProvider.Models.McsDlr;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator
{
    class AccessLevelMapEx : DCDObject, IAccessLevelMap
    {
        public class AccessLevel : IEquatable<AccessLevel>
        {
            public ReaderType ReaderType;
            public bool KeyPadEnabled;
            public int CardFormatID;
            public int FormatNumber;
            public int ObjectID;
            public ObjectType ObjectTypeID;
            public int ObjectAddress;

            /// <summary>
            /// 255 marks an entry as removed or inactive; MarkAsRemoved sets it.
            /// </summary>
            public byte TimePeriod;
            /// <summary>
            /// On the first load this holds the database value; later loads set the current time
            /// for new entries and the command time for removed ones.
            /// </summary>
            public DateTime DateUpdate;

            /// <summary>
            /// Defines identity for List.Remove in Load: the object, its type, the reader type, the
            /// card format and the format number. TimePeriod and DateUpdate are left out, so a
            /// changed time period on the same object replaces the old entry instead of adding a
            /// second one.
            /// </summary>
            public bool Equals(AccessLevel? other)
            {
                if (other is null)
                {
                    return false;
                }
                return (ObjectID == other.ObjectID &&
                        ObjectTypeID == other.ObjectTypeID &&
                        ReaderType == other.ReaderType &&
                        CardFormatID == other.CardFormatID &&
                        FormatNumber == other.FormatNumber);
            }

            /// <summary>
            /// Uses ReaderType as the row and the 1-based FormatNumber as the column, e.g.
            /// ReaderType 1 with FormatNumber 4 gives ABA4; anything outside the table gives None.
            /// </summary>
            public Signifier GetSignifier()
            {
                Signifier[,] rType =
                {
                    {Signifier.None,     Signifier.None,     Signifier.None,     Signifier.None},
                    {Signifier.ABA1,     Signifier.ABA2,     Signifier.ABA3,     Signifier.ABA4},
                    {Signifier.Marlok,   Signifier.Marlok,   Signifier.Marlok,   Signifier.Marlok},
                    {Signifier.Wiegand1, Signifier.Wiegand2, Signifier.Wiegand3, Signifier.Wiegand4}
                };

                if (((int)ReaderType) < 4 && FormatNumber > 0 && FormatNumber <= 4)
                    return rType[((int)ReaderType), (FormatNumber - 1)];
                else
                    return Signifier.None;
            }
        }

        /// <summary>
        /// Load and RemoveUnused take the write lock and GetLevel takes the read lock.
        /// </summary>
        protected AsyncReaderWriterLock Wait = new AsyncReaderWriterLock();

        public AccessLevelMapEx(ControllerObject controllerObject) : base(controllerObject) { }

        /// <summary>
        /// Preloads every level. On the first load AclMap is empty, so MarkAsRemoved never runs and
        /// cmndMsg is not read; this is why Init can run before any command. An exception is
        /// swallowed and leaves IsFirstLoad true.
        /// </summary>
        public async Task Init()
        {
            try
            {
                await Load(0);
            }
            catch (Exception)
            {
            }
        }

        public override async Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            cmndMsg.eventMessage.Time = DateTime.Now;
            switch (cmndMsg.CommandID)
            {
                case HardwareCommands.CMD_INCREMENTALDOWNLOAD:
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.VALUE_DOWNLOADINGSMALL;
                    await IncrementalDownload(cmndMsg);
                    break;
                case HardwareCommands.CMD_FULLDOWNLOAD:
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.VALUE_DOWNLOADINGLARGE;
                    await FullDownload(cmndMsg);
                    break;
                case HardwareCommands.CMD_EXPIRATIONDOWNLOAD:
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.VALUE_TIMEOUTSMALL;
                    await IncrementalDownload(cmndMsg);
                    break;
                case HardwareCommands.CMD_ACCESSLEVELDOWNLOAD:
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.VALUE_ACLDOWNLOAD;
                    await IncrementalDownload(cmndMsg);
                    break;
                default:
                    break;
            }
        }

        public async Task FullDownload(CommandMessageEx cmndMsg)
        {
            this.cmndMsg = cmndMsg;
            await Load();
        }

        /// <summary>
        /// A command aimed at an access level reloads only that level; any other command reloads
        /// all levels (ID 0).
        /// </summary>
        public async Task IncrementalDownload(CommandMessageEx cmndMsg)
        {
            this.cmndMsg = cmndMsg;
            await controllerObject.TimePeriodsMap.IncrementalDownload(cmndMsg);

            int accessLevelID = 0;
            if (cmndMsg.ObjectType == ObjectType.AccessLevel)
                accessLevelID = cmndMsg.ObjectID;

            if (await Load(accessLevelID))
            {
                await controllerObject.Cardholder.IncrementalDownload(cmndMsg);
            }
        }

        /// <summary>
        /// Drops a whole access level only when all of its entries are marked removed (255) with
        /// DateUpdate at or before dateTime. The removals are made on a copy that only decides
        /// whether the level goes, so a level with any live or newer entry stays unchanged.
        /// </summary>
        public async Task RemoveUnused(DateTime dateTime)
        {
            try
            {
                await Wait.EnterWriteLockAsync();
                foreach (var aclPair in AclMap.ToList())
                {
                    int accessLevelID = aclPair.Key;
                    var aclLevelStateList = aclPair.Value.ToList();
                    foreach (var aclLevelState in aclPair.Value.ToList())
                    {
                        if (aclLevelState.TimePeriod == 255 && aclLevelState.DateUpdate <= dateTime)
                            aclLevelStateList.Remove(aclLevelState);
                    }
                    if (aclLevelStateList.Count == 0)
                        AclMap.Remove(accessLevelID);
                }
            }
            finally
            {
                Wait.ExitWriteLock();
            }
        }

        /// <summary>
        /// After the first load, a command that carries an AccessLevelID additional parameter makes
        /// this return false without reading the database.
        /// </summary>
        protected async Task<bool> Load(int accessLevelID = 0)
        {
            bool ret = false;
            // Reference time for two decisions: removed entries older than it may be dropped, and
            // rows newer than it count as a change.
            DateTime successCardDownloadTime = controllerObject.GetSuccessCardDownloadTime(true);

            if (!IsFirstLoad && cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.AccessLevelID))
                return false;

            try
            {
                await Wait.EnterWriteLockAsync();

                var acls = await sqlAccess.AccessLevelObjects_DCDGetListAsync(controllerObject.ID, accessLevelID);

                // Counts old entries that no database row has matched yet. For example, a level
                // holding 3 entries gets +3; if 2 rows match, 1 is left and Load returns true.
                // Entries already marked removed but still kept are counted too.
                int aceNotYetWorked = 0;

                if (accessLevelID == 0)
                {
                    foreach (var aclLevelPair in AclMap.ToList())
                    {
                        // Read after MarkAsRemoved, so the count excludes entries dropped there; a
                        // level removed from the map had an empty list and adds 0.
                        MarkAsRemoved(aclLevelPair.Key, aclLevelPair.Value, successCardDownloadTime);
                        aceNotYetWorked += aclLevelPair.Value.Count;
                    }
                }
                else if (AclMap.TryGetValue(accessLevelID, out var aclLevel))
                {
                    MarkAsRemoved(accessLevelID, aclLevel, successCardDownloadTime);
                    aceNotYetWorked += aclLevel.Count;
                }

                foreach (DCDAccessLevelObject m in acls)
                {
                    AccessLevel acl = new AccessLevel();
                    Int32 accessLevelId = m.AccessLevelID;
                    Int32 timePeriodID = m.TimePeriodID;
                    acl.ReaderType = m.ReaderType;
                    acl.KeyPadEnabled = m.KeyPadEnabled;
                    acl.CardFormatID = m.CardFormatID;
                    // The format number comes from the row's RowNumber.
                    acl.FormatNumber = m.RowNumber;
                    acl.ObjectID = m.ObjectID;
                    acl.ObjectTypeID = m.ObjectTypeID;
                    acl.DateUpdate = m.DateUpdate;
                    // Rows whose object has no controller address (-1) are skipped, so they
                    // neither match nor count as changed.
                    acl.ObjectAddress = deviceMap.iAccess2Millennium(acl.ObjectID, acl.ObjectTypeID);
                    if (acl.ObjectAddress == -1)
                        continue;

                    acl.TimePeriod = timePeriodMap.TimePeroidID2HardwareID(timePeriodID);

                    // Recreates the level if MarkAsRemoved dropped it because it emptied.
                    if (!AclMap.TryGetValue(accessLevelId, out var aclLevel))
                    {
                        aclLevel = new List<AccessLevel>();
                        AclMap.Add(accessLevelId, aclLevel);
                    }

                    // A matching old entry is replaced and keeps the database DateUpdate. After
                    // the first load, an entry with no match gets the current time, so it is newer
                    // than the last successful card download and forces ret true.
                    if (aclLevel.Remove(acl))
                        aceNotYetWorked--;
                    else if (!IsFirstLoad) acl.DateUpdate = DateTime.Now;

                    if (acl.DateUpdate > successCardDownloadTime)
                        ret = true;

                    aclLevel.Add(acl);
                }

                // Any old entry no row matched means the controller must lose it, so a download is
                // still needed.
                if (aceNotYetWorked > 0)
                    ret = true;

                IsFirstLoad = false;
                return ret;
            }
            finally
            {
                Wait.ExitWriteLock();
            }
        }

        /// <summary>
        /// Copies the entries into a new list under the read lock, so callers never touch AclMap's
        /// lists; an unknown ID gives an empty list.
        /// </summary>
        public async Task<LinkedList<AccessLevel>> GetLevel(int AccessLevelID)
        {
            LinkedList<AccessLevel> ret = new LinkedList<AccessLevel>();
            try
            {
                await Wait.EnterReadLockAsync();
                if (AclMap.TryGetValue(AccessLevelID, out var aclLevel))
                    aclLevel.ForEach((i) => { ret.AddLast(i); });
                return ret;
            }
            finally
            {
                await Wait.ExitReadLockAsync();
            }
        }

        /// <summary>
        /// A live entry becomes removed (255) and is stamped with cmndMsg.Time. An already removed
        /// entry stamped at or before successCardDownloadTime is dropped, and a level that ends up
        /// empty is removed from AclMap. The loop runs over a copy because acls is changed inside
        /// it.
        /// </summary>
        protected void MarkAsRemoved(int accessLevelID, List<AccessLevel> acls, DateTime successCardDownloadTime)
        {
            foreach (var acl in acls.ToList())
            {
                if (acl.TimePeriod != 255)
                {
                    acl.TimePeriod = 255;
                    acl.DateUpdate = cmndMsg.Time;
                }
                else if (acl.DateUpdate <= successCardDownloadTime)
                {
                    acls.Remove(acl);
                }
            }
            if (acls.Count == 0)
                AclMap.Remove(accessLevelID);
        }

        protected Dictionary<int, List<AccessLevel>> AclMap = new Dictionary<int, List<AccessLevel>>();
        /// <summary>
        /// Changes Load's behaviour until one Load finishes: the AccessLevelID parameter check is
        /// skipped and new entries keep their database DateUpdate.
        /// </summary>
        protected bool IsFirstLoad = true;
    }
}
