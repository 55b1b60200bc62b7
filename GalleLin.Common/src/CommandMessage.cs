using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Common
{
    /// <summary>
    /// A command for a device or task, sent by an operator, a schedule or a service and routed by
    /// the managers to the communicator or ExTask that owns the object. Extra values ride in
    /// AdditionalParameters under a key saying what they are.
    /// </summary>
    [Serializable]
    public class CommandMessage : ICloneable
    {
        public enum AdditionalParametersEnum
        {
            AccessLevelID,
            AclLocationId,
            AdvancedDoorID,
            AlarmID,
            Buffer,
            CardCMTID,
            CardDownload,
            CardholderID,
            CardID,
            CardIDs,
            ColdReset,
            CommandMessageID,
            Comment,
            ControllerID,
            DisplaySettings,
            DownloadCardID,
            DownloadFilePath,
            ElevatorId,
            ExTaskTypeArray,
            FileName,
            FileNamePreFix,
            FilesData,
            FirmwareFileContent,
            FirmwareHex,
            FirmwareImage,
            FirstRelayMode,
            FullName,
            Holiday,
            HostName,
            Hours,
            IDList,
            ListHardwareTypes,
            MacAddress,
            NumberOfDaysBackInTime,
            ObjectID,
            OnlyForControllerID,
            OverrideTime,
            Pin,
            ThreatLevel,
            Unknown_12,
            CardholderID3 = CardholderID,
            CardsWithAccessIDs = IDList,
        }

        public int CompanyID { get; set; }
        public HardwareCommands CommandID { get; set; }
        public int ObjectID { get; set; }
        public ObjectType ObjectType { get; set; }
        public int SenderID { get; set; }
        public GlobalHardwareType GroupType { get; set; }
        public DateTime Time { get; set; } = DateTime.Now;
        public HardwareType HardwareType { get; set; }
        public Dictionary<AdditionalParametersEnum, object> AdditionalParameters { get; set; } = new Dictionary<AdditionalParametersEnum, object>();

        /// <summary>
        /// The copy has its own AdditionalParameters dictionary (the values themselves are shared),
        /// so adding or clearing parameters on it leaves the original as it is.
        /// </summary>
        public CommandMessage Clone()
        {
            var copy = (CommandMessage)MemberwiseClone();
            copy.AdditionalParameters = AdditionalParameters == null ? null : new Dictionary<AdditionalParametersEnum, object>(AdditionalParameters);
            return copy;
        }

        object ICloneable.Clone() => Clone();

        /// <summary>
        /// One byte per character (the low byte of each), the way file contents are carried in a
        /// string parameter.
        /// </summary>
        public static byte[] String2ByteArray(string value)
        {
            if (value == null) return Array.Empty<byte>();
            return value.Select(c => (byte)c).ToArray();
        }
    }
}
