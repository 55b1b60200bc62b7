/*
 * Holds the fields decoded from one status answer; _RequestDeviceStatus fills only those its
 * layout carries, and the arrays start with seven alarms and eight relays.
 */
using GalleLin.Common;

namespace GalleLin.Communicators.DcdCommunicator.Driver {
    #region Device Status

    public class RETURNEDDEVICESTATUS {
        public enum DistributorMode {
            /// <summary>
            /// None is 255, so a new instance, whose mode field starts at 0, reports Distributor
            /// until a mode byte is read.
            /// </summary>
            None = 255, Distributor = 0, Secure = 1, Dcd2 = 2
        }

        #region Member Data

        public short wSiteNumber;
        public byte bDeviceNumber;
        public byte bPanelNumber;
        public byte bDoorNumber;
        public bool bAjar;
        public bool bTamper;
        public bool[] abAlarm = new bool[7];
        public bool[] abRelay = new bool[8];
        public bool bElevatorBypass;
        public int wUserCount;
        public string szVersion;
        public byte bBuild;

        public DistributorMode bDistributorMode;

        public READERSETUP.Signifier bReader;

        public int bKeyLenght;

        public bool bEnableAuxilaryKeypad;

        public bool bInsertReader;

        public bool bSignalAB;

        public string FirmwareType;

        #endregion Member Data
    };

    #endregion Device Status
}
