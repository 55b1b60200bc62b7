/*
 * Builds, for one controller, a map from access level ID to that level's reader and object
 * entries, rebuilt from the database on each load. ProcessCommand sets the download status for
 * four download commands and sends them to FullDownload or IncrementalDownload. FullDownload only
 * reloads. The incremental path downloads time periods, reloads, and downloads cardholders only
 * when Load reports a row updated after the cardholder's last update time. Before reading rows,
 * Load runs UpdateAccessMap, which refreshes the database mapping under a static lock shared by
 * all instances. Every entry point stores the command in cmndMsg before loading, because
 * UpdateAccessMap reads it.
 */
using System;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.DCD;
using static GalleLin.Communicators.DcdCommunicator.Driver.READERSETUP;
using GalleLin.Communicators.DcdCommunicator.Interfaces;
using GalleLin.Communicators.DcdCommunicator.MillenniumExchange;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.Common.EventStateValue.DCDSite;
using System.Threading.Tasks;
using static GalleLin.Common.EventStateValue;
using System.Threading;

namespace GalleLin.Communicators.DcdCommunicator
{
    class AccessLevelMap : DCDObject, IAccessLevelMap
    {
        public class AccessLevel
        {
            public int SiteID;

            public bool IsActive;
            public int AccessLevelID;
            public int TimePeriodID;
            public ReaderType ReaderType;
            public bool KeyPadEnabled;
            public int CardFormatID;
            public int FormatNumber;
            public int ObjectID;
            public ObjectType ObjectTypeID;

            /// <summary>
            /// Controller-side address of the object from deviceMap; Load skips the row when this
            /// is -1.
            /// </summary>
            public int ObjectAddress;
            /// <summary>
            /// Hardware time period from timePeriodMap; 255 means the entry is inactive.
            /// </summary>
            public Byte TimePeriod;

            /// <summary>
            /// Uses ReaderType as the row and the 1-based FormatNumber as the column, e.g.
            /// ReaderType 3 with FormatNumber 2 gives Wiegand2 and ReaderType 2 gives Marlok for
            /// any format; ReaderType 4 or more, or FormatNumber outside 1..4, gives None.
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

        public AccessLevelMap(ControllerObject controllerObject)
            : base(controllerObject)
        {
        }

        public Task Init()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stamps the event time and sets the download status before dispatching; expiration and
        /// access-level downloads share the incremental path and differ only in that status, and
        /// other command IDs do nothing.
        /// </summary>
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
        /// Order matters: time periods are downloaded before access levels are reloaded, and
        /// cardholders follow only when Load returns true.
        /// </summary>
        public async Task IncrementalDownload(CommandMessageEx cmndMsg)
        {
            this.cmndMsg = cmndMsg;
            await controllerObject.TimePeriodsMap.IncrementalDownload(cmndMsg);
            if (await Load())
            {
                await controllerObject.Cardholder.IncrementalDownload(cmndMsg);
            }
        }

        /// <summary>
        /// Loads only when asked to, or when the map has never been created.
        /// </summary>
        public async Task Refresh(CommandMessageEx cmndMsg, bool reload = false)
        {
            this.cmndMsg = cmndMsg;
            if (reload || map == null)
            {
                await Load();
            }
        }

        protected Dictionary<int, List<AccessLevel>> map;
        /// <summary>
        /// Returns true if any kept row has a DateUpdate later than the cardholder last update time
        /// read at the start; rows skipped for an unmapped object never count.
        /// </summary>
        protected async Task<bool> Load()
        {
            bool ret = false;
            if (map == null)
                map = new Dictionary<int, List<AccessLevel>>();
            // The map is rebuilt from scratch, so levels and entries that are gone from the
            // database disappear here.
            map.Clear();

            // Read before UpdateAccessMap, so rows rewritten by that update compare against the
            // earlier time.
            DateTime lastUpdateTime = await controllerObject.Cardholder.GetLastUpdateTime(controllerObject.DeviceOnlineEnumerator());
            await UpdateAccessMap();
            IList<DCDAccessLevelObjectsMap> acls = await sqlAccess.DCDAccessLevelObjectsMap_GetListAsync(controllerObject.ID);
            foreach (DCDAccessLevelObjectsMap m in acls)
            {
                AccessLevel acl = new AccessLevel();
                acl.SiteID = m.SiteID;
                acl.AccessLevelID = m.AccessLevelID;
                acl.TimePeriodID = m.TimePeriodID;
                acl.ReaderType = m.ReaderType;
                acl.KeyPadEnabled = m.KeyPadEnabled;
                acl.CardFormatID = m.CardFormatID;
                acl.FormatNumber = m.FormatNumber;
                acl.ObjectID = m.ObjectID;
                acl.ObjectTypeID = m.ObjectTypeID;
                acl.ObjectAddress = deviceMap.iAccess2Millennium(acl.ObjectID, acl.ObjectTypeID);
                if (acl.ObjectAddress == -1)
                    continue;

                acl.TimePeriod = timePeriodMap.TimePeroidID2HardwareID(acl.TimePeriodID);
                // A hardware time period of 255 marks the entry inactive.
                acl.IsActive = (acl.TimePeriod != 255);
                // Rows are grouped by access level; a level with no mapped rows gets no key.
                if (!map.ContainsKey(acl.AccessLevelID))
                    map.Add(acl.AccessLevelID, new List<AccessLevel>());

                map[acl.AccessLevelID].Add(acl);

                if (m.DateUpdate > lastUpdateTime)
                    ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Needs a prior Load or Refresh, since the map is created there; an unknown ID gives a new
        /// empty list rather than null.
        /// </summary>
        public List<AccessLevel> GetLevel(int AccessLevelID)
        {
            List<AccessLevel> il;
            if (map.TryGetValue(AccessLevelID, out il))
                return il;
            else
                return new List<AccessLevel>();
        }

        public Task Update()
        {
            return sqlAccess.DCDAccessLevelsMap_UpdateAsync(controllerObject.ID);
        }

        /// <summary>
        /// Static and initially signaled, so one caller at a time across every instance runs
        /// UpdateAccessMap; the first caller gets in without waiting.
        /// </summary>
        protected static AutoResetEvent wait = new AutoResetEvent(true);
        /// <summary>
        /// Static, so when several controllers handle the same command, only the first caller for a
        /// given command Time updates the database.
        /// </summary>
        protected static DateTime LastUpdateTime;

        protected async Task UpdateAccessMap()
        {
            try
            {
                await Util.WaitOneAsync(wait);

                // For example, if two controllers process a command stamped 10:00:00, the second
                // finds LastUpdateTime already 10:00:00 and returns without updating.
                if (cmndMsg.Time == LastUpdateTime)
                    return;
                LastUpdateTime = cmndMsg.Time;

                // The database update is skipped only for a command aimed at a specific
                // Controller1100. acsID limits it to one access level when the command targets
                // one; null updates all levels.
                if ((cmndMsg.ObjectType != ObjectType.Controller1100) || (cmndMsg.ObjectID == 0))
                {
                    int? acsID = null;
                    if ((cmndMsg.ObjectID != 0) && (cmndMsg.ObjectType == ObjectType.AccessLevel))
                        acsID = cmndMsg.ObjectID;
                    await sqlAccess.DCDAccessLevelObjectsMap_UpdateAsync(acsID);
                }
            }
            finally
            {
                // Runs on every exit, including the early return, so the next caller is released.
                wait.Set();
            }
        }
    }
}
