/*
 * Defines the event values an AssaAbloy reader reports: communication state, control command
 * progress, synchronization state, and battery level and status. Each nested class derives from
 * BaseEventValue. Its constructor sets StateID to one fixed EventStateIDs entry and ValueID to the
 * caller's member of that class's ValueIDs enum. Numbers mean something only within their own
 * enum; for example, 3 is Unknown in this file's CommunicationStatus but Connecting in the
 * controller's.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [HardwareType(HardwareType.AssaAbloy)]
        public class AssaAbloyReader
        {
            [Serializable()]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// This enum has no Connecting value, unlike the controller's CommunicationStatus.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    /// <summary>
                    /// The label here is "On Line", while the controller's enum uses "On line", so
                    /// matching on label text treats the two as different.
                    /// </summary>
                    [Description("On Line")]
                    Online = 1,
                    [Description("Off line")]
                    Offline = 2,
                    /// <summary>
                    /// Unknown is 3 here and 4 in the controller's CommunicationStatus, and like
                    /// that one it has no Description. It is a separate value from Undefined (0),
                    /// whose label is "Unknown".
                    /// </summary>
                    Unknown = 3,
                }

                public CommunicationStatus(EventStateValue.AssaAbloyReader.CommunicationStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyReaderCommunicationStatus;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Each command uses three consecutive values: issued, executed, failed. For
                /// example, enable is 1, 2 and 3, and set datetime is 13, 14 and 15.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("Command enable")]
                    Command_Enable = 1,
                    [Description("Command enable executed")]
                    Executed_Enable = 2,
                    [Description("Command enable failed")]
                    Failed_Enable = 3,
                    [Description("Command disable")]
                    Command_Disable = 4,
                    [Description("Command disable executed")]
                    Executed_Disable = 5,
                    [Description("Command disable failed")]
                    Failed_Disable = 6,
                    [Description("Command confirm")]
                    Command_Confirm = 7,
                    [Description("Command confirm executed")]
                    Executed_Confirm = 8,
                    [Description("Command confirm failed")]
                    Failed_Confirm = 9,
                    /// <summary>
                    /// Every member from 1 to 15 has a Description and the triple layout holds
                    /// throughout. A command's failed value is therefore its command value plus 2;
                    /// for example, Command_Clear 10 gives Failed_Clear 12.
                    /// </summary>
                    [Description("Command clear")]
                    Command_Clear = 10,
                    [Description("Command clear executed")]
                    Executed_Clear = 11,
                    [Description("Command clear failed")]
                    Failed_Clear = 12,
                    [Description("Command set datetime")]
                    Command_SetDateTime = 13,
                    [Description("Command set datetime executed")]
                    Executed_SetDateTime = 14,
                    [Description("Command set datetime failed")]
                    Failed_SetDateTime = 15,
                }

                public ControlStatus(EventStateValue.AssaAbloyReader.ControlStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyReaderControlStatus;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class SynchronizationStatus : BaseEventValue
            {
                /// <summary>
                /// Enabled, Disabled and Cleared share this enum with the sync states. The reported
                /// value does not separate the reader's enablement from how well it is
                /// synchronized.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("Synchronized")]
                    Synchronized = 1,
                    [Description("Pending")]
                    Pending = 2,
                    [Description("Out of synchronization")]
                    OutOfSync = 3,
                    [Description("Out of synchronization internal")]
                    OutOfSyncInternal = 4,
                    [Description("Out of synchronization communication")]
                    OutOfSyncComm = 5,
                    [Description("Enabled")]
                    Enabled = 6,
                    [Description("Disabled")]
                    Disabled = 7,
                    [Description("Cleared")]
                    Cleared = 8,
                    /// <summary>
                    /// Downloading (9) to UserDefined (15) have no Description and run
                    /// alphabetically. Ok (11) and OkTampered (12) are separate numbers from
                    /// Synchronized (1).
                    /// </summary>
                    Downloading = 9,
                    Initial = 10,
                    Ok = 11,
                    OkTampered = 12,
                    Uploading = 13,
                    UploadingFailed = 14,
                    UserDefined = 15,
                }

                public SynchronizationStatus(EventStateValue.AssaAbloyReader.SynchronizationStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyReaderSynchronizationStatus;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class BattaryLevel : BaseEventValue
            {
                /// <summary>
                /// Value 1 only marks that a custom value is present. The enum itself does not hold
                /// the battery level.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("Custom Value")]
                    Value = 1
                }

                public BattaryLevel(EventStateValue.AssaAbloyReader.BattaryLevel.ValueIDs valueID)
                {
                    // This uses AssaAbloyReaderBatteryLevel, a different state from the one
                    // BattaryStatus sets. A level event and a status event from the same reader
                    // are therefore filed apart, even though both enums hold the same two members.
                    this.StateID = EventStateIDs.AssaAbloyReaderBatteryLevel;
                    this.ValueID = valueID;
                }
            }

            /// <summary>
            /// Unlike BattaryLevel, this class has no Serializable attribute.
            /// </summary>
            public class BattaryStatus : BaseEventValue
            {
                /// <summary>
                /// Same two members as BattaryLevel.ValueIDs but a separate type, so a BattaryLevel
                /// value cannot be passed to this constructor without a cast.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("Custom Value")]
                    Value = 1
                }

                /// <summary>
                /// The class name is spelled Battary, but the state ID it uses is
                /// AssaAbloyReaderBatteryStatus.
                /// </summary>
                public BattaryStatus(EventStateValue.AssaAbloyReader.BattaryStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyReaderBatteryStatus;
                    this.ValueID = valueID;
                }
            }

        }
    }

}
