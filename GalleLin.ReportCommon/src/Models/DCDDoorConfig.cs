/*
 * Describes one door's configuration for reports. Each enum setting is paired with a read-only
 * string property, recomputed on every read through AttributeHelper.GetDescriptionAttribute, so
 * the text cannot drift from the enum. Time periods are held as plain strings. DCDDoorConfigGroup
 * derives from this class and copies these settings from an existing instance.
 */
using System.Xml.Serialization;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.ReportCommon.Models
{
    public class DCDDoorConfig
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool OnLine { get; set; }
        /// <summary>
        /// Stored as a byte, so the address range is 0 to 255.
        /// </summary>
        public byte Address { get; set; }
        public LockDeviceType LockDeviceType { get; set; }
        /// <summary>
        /// Read-only and evaluated on each access, so changing LockDeviceType changes this text
        /// too.
        /// </summary>
        public string LockDeviceTypeString => AttributeHelper.GetDescriptionAttribute(LockDeviceType);

        public ReaderType ReaderType { get; set; }
        public string ReaderTypeString => AttributeHelper.GetDescriptionAttribute(ReaderType);

        public bool KeyPadEnabled { get; set; }
        public int DoorPin { get; set; }
        public string PinOnlyTimePeriod { get; set; }
        public string CardOnlyTimePeriod { get; set; }
        public DoorAlarmMode AlarmMode { get; set; }
        public string AlarmModeString => AttributeHelper.GetDescriptionAttribute(AlarmMode);
        public ABAMode ABAMode { get; set; }
        public string ABAModeString => AttributeHelper.GetDescriptionAttribute(ABAMode);
        public WeigandMode WeigandMode { get; set; }
        public string WeigandModeString => AttributeHelper.GetDescriptionAttribute(WeigandMode);


        public FirstRelayMode FirstRelayMode { get; set; }
        public string FirstRelayModeString => AttributeHelper.GetDescriptionAttribute(FirstRelayMode);
        public string FirstRelayActivationTimePeriod { get; set; }
        /// <summary>
        /// Stored as a byte, so the relay's active time is limited to 0–255 seconds.
        /// </summary>
        public byte FirstRelayActiveSeconds { get; set; }
        public bool FirstRelayRexActive { get; set; }
        public SecondRelayMode SecondRelayMode { get; set; }
        public string SecondRelayModeString => AttributeHelper.GetDescriptionAttribute(SecondRelayMode);
        public string SecondRelayActivationTimePeriod { get; set; }
        /// <summary>
        /// The second relay mirrors the first relay's mode, time period and seconds fields but has
        /// no REX flag.
        /// </summary>
        public byte SecondRelayActiveSeconds { get; set; }

        public bool SendRequestToExit { get; set; }
        public string SendRequestToExitTimePeriod { get; set; }
        public DoorAntiPassbackMode AntiPassbackMode { get; set; }
        public string AntiPassbackModeString => AttributeHelper.GetDescriptionAttribute(AntiPassbackMode);

        public bool ToggleMode { get; set; }
        public string ToggleTimePeriod { get; set; }
    }
}
