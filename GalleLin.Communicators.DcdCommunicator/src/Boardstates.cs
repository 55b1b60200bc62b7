/*
 * Tracks the state of one controller's boards in a fixed array of 200 slots indexed by board
 * address: online and enabled flags, version string, synchronisation flag and the time of the last
 * successful card download. SetDeviceOnline, SetDeviceVersion and SetSuccessDownloadTime write
 * slots, while IsDeviceOnline, DeviceOnlineEnumerator and GetSuccessCardDownloadTime read them,
 * translating between object IDs and addresses through the shared DeviceMapObject.
 * DeviceOnlineEnumerator produces OnlineState triples, which can be passed to
 * SetSuccessDownloadTime to pick the slots to stamp. A slot that is never enabled keeps
 * DateTime.MaxValue and so never lowers the minimum download time.
 */
using System;
using System.Collections;
using GalleLin.Common;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// Address is the slot index that SetSuccessDownloadTime writes to, so it must lie within the
    /// board array.
    /// </summary>
    class OnlineState
    {
        private readonly Tuple<int, ObjectType, int> state;
        
        public OnlineState(int objectID, ObjectType objectType, int address)
        {
            // Immutable triple of object ID, device type and board address.
            state = Tuple.Create(objectID, objectType, address);
        }

        public int ObjectID => state.Item1;

        public ObjectType DeviceType => state.Item2;

        public int Address => state.Item3;
    }

    /// <summary>
    /// Per-address state of up to 200 boards on one controller.
    /// </summary>
    class BoardStates
    {
        public BoardStates(ControllerObject controllerObject, DeviceMapObject deviceMap)
        {
            this.controllerObject = controllerObject;
            this.deviceMap = deviceMap;
            // Every slot is filled here, so later lookups by address never meet a null slot.
            for (int i = 0; i < boardStates.Length; i++)
            {
                boardStates[i] = new BoardState()
                {
                    SuccessCardDownloadTime = DateTime.MaxValue,
                    IsSynhronized = true,
                };
            }
        }

        public void Clear()
        {
            // FindAll is used only for its side effect of clearing IsOnline on every board.
            Array.FindAll(boardStates, (b) => { return (b.IsOnline = false); });
        }

        public bool IsDeviceOnline(int ObjectID, ObjectType TypeID)
        {
            // Controllers use fixed address 127; unmapped devices give a negative address and
            // count as online.
            int Address = ((TypeID == ObjectType.DCDSite) ? 127 : deviceMap.iAccess2Millennium(ObjectID, TypeID));

            return (Address < 0 || boardStates[Address].IsOnline);
        }

        public IEnumerable<OnlineState> DeviceOnlineEnumerator()
        {
            // Addresses 0 to 99 hold MR50 boards; ECU addresses come from the ECU map.
            for (int address = 0; address <= 99; address++)
            {
                if (boardStates[address].IsOnline)
                {
                    int objectID = deviceMap.Millennium2iAccess(ObjectType.MR50, controllerObject.ID,
                                                                (Byte)address, (byte)address, ObjectType.MR50, false);
                    // A result of -1 means the online address has no configured MR50, and the
                    // board is skipped.
                    if (objectID != -1)
                        yield return new OnlineState(objectID, ObjectType.MR50, address);
                }
            }

            for (int ecuAddress = 0; ecuAddress < controllerObject.EcuMap.NumEcu; ecuAddress++)
            {
                // The loop counts ECU indexes; EcuAddress2Number turns each index into the board
                // slot checked here, while the ID lookups below use the index itself.
                Byte address = controllerObject.EcuMap.EcuAddress2Number(ecuAddress);
                if (boardStates[address].IsOnline)
                {
                    int objectID = deviceMap.Millennium2iAccess(ObjectType.DCDEcu, controllerObject.ID,
                                                                (Byte)ecuAddress, (byte)ecuAddress, ObjectType.DCDEcu, false);
                    if (objectID != -1)
                    {
                        yield return new OnlineState(objectID, ObjectType.DCDEcu, address);
                        // Relays are reported only when their ECU is online and mapped; their own
                        // online flag is not checked.
                        for (int RelayNumber = 0; RelayNumber < controllerObject.EcuMap.NumEcuRelays; RelayNumber++)
                        {
                            int relayID = deviceMap.Millennium2iAccess(ObjectType.EcuRelay, controllerObject.ID,
                                                                       (Byte)ecuAddress, RelayNumber, ObjectType.DCDEcu, false);

                            if (relayID != -1)
                            {
                                // Relays report their own mapped address rather than that of their
                                // ECU.
                                int relayAddress = deviceMap.iAccess2Millennium(relayID, ObjectType.EcuRelay);
                                if (relayAddress != -1)
                                    yield return new OnlineState(relayID, ObjectType.EcuRelay, relayAddress);
                            }
                        }
                    }
                }
            }
        }

        public void SetDeviceOnline(int address, bool isOnline, bool isEnabled)
        {
            // Negative addresses, as given for unmapped devices, change no slot.
            if (address < 0) return;
            BoardState state = boardStates[address];
            state.IsOnline = isOnline;
            state.IsEnabled = isEnabled;
            if (!isOnline)
            {
                // Dropping offline clears the version and marks the board unsynchronised, so it
                // must resync before download times advance.
                state.Version = null;
                state.IsSynhronized = false;
            }

            // Only moves the time earlier, so a newly enabled board holds back
            // GetSuccessCardDownloadTime until it gets a download.
            if (isEnabled && state.SuccessCardDownloadTime > DateTime.Now)
                state.SuccessCardDownloadTime = DateTime.Now;
        }

        public void SetDeviceVersion(int address, string vers)
        {
            boardStates[address].Version = vers;
        }

        /// <summary>
        /// A missing or out-of-range version yields a fixed default string, which
        /// CompareDeviceVersion then compares like any other version.
        /// </summary>
        public string GetDeviceVersion(int address)
        {
            if (address < 0 || address >= boardStates.Length || boardStates[address].Version == null)
                return "ZZ.255";

            return boardStates[address].Version;
        }

        public bool IsVersionSet(int address)
        {
            if (address < 0 || address >= boardStates.Length || boardStates[address].Version == null)
                return false;

            return true;
        }

        public int CompareDeviceVersion(int address, string Vers)
        {
            // A short version such as "12" becomes "12.000" before comparing.
            if (Vers.Length <= 2)
                Vers += ".000";
            // Text comparison ignoring case; a negative result means the board's version sorts
            // before Vers.
            return String.Compare(GetDeviceVersion(address), Vers, true);
        }

        public DateTime GetSuccessCardDownloadTime(bool allBoard)
        {
            // Only slots 0 to 99 and 110 to 116 count toward the minimum; every other slot is
            // ignored.
            IEnumerable<BoardState> boardStateEnum =
                boardStates.Where((BoardState s, int address) => address <= 99 || (address >= 110 && address <= 116));
            // With allBoard, enabled boards count even when offline, so an offline enabled board
            // holds the time back; otherwise only online boards count.
            if (allBoard)
                boardStateEnum = from BoardState s1 in boardStateEnum where (s1.IsEnabled) select s1;
            else
                boardStateEnum = from BoardState s0 in boardStateEnum where (s0.IsOnline) select s0;

            // With no qualifying board the current time is returned, so every earlier change
            // counts as already delivered.
            if (!boardStateEnum.Any())
                return DateTime.Now;

            // Example: enabled boards stamped 08:00 and 09:30 give 08:00.
            return boardStateEnum.Select((BoardState s) => s.SuccessCardDownloadTime).Min();
        }

        public DateTime GetSuccessCardDownloadTime(int address)
        {
            return boardStates[address].SuccessCardDownloadTime;
        }

        public void SetSuccessDownloadTime(DateTime downloadTime, bool synhronized, IEnumerable<OnlineState> onlineMap)
        {
            foreach (var m in onlineMap)
            {
                BoardState state = boardStates[m.Address];
                // A false flag never clears synchronisation; only an offline transition does.
                if (synhronized)
                    state.IsSynhronized = synhronized;

                // An online board whose synchronisation was lost keeps its older time until a
                // download with the flag set reaches it.
                if (state.IsOnline && state.IsSynhronized)
                    state.SuccessCardDownloadTime = downloadTime;
            }
        }

        /// <summary>
        /// One slot per address; IsSynhronized decides whether download times may advance for that
        /// board.
        /// </summary>
        protected class BoardState
        {
            public bool IsOnline;
            public bool IsEnabled;
            public string Version;
            public bool IsSynhronized;
            public DateTime SuccessCardDownloadTime;
        }

        protected DeviceMapObject deviceMap;
        protected ControllerObject controllerObject;
        /// <summary>
        /// Addresses index this array directly, so every address passed in must be below 200.
        /// </summary>
        protected BoardState[] boardStates = new BoardState[200];
    };
}
