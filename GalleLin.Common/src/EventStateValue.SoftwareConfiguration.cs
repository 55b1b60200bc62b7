/*
 * Defines the software configuration event value. SoftwareConfiguration pairs the
 * SoftwareConfiguration state ID with one code from its ValueIDs enum, passed to the constructor.
 * Codes 1–18 take their numbers from declaration order and carry Description text, some of it with
 * {0} and {1} format slots. Codes 19–39 are explicit and carry no text or tag.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        /// <summary>
        /// Статусы программного обеспечения
        /// </summary>
        [Serializable]
        public class SoftwareConfiguration : BaseEventValue
        {
            /// <summary>
            /// Several texts hold {0} or {1} placeholders. ScheduleLongExecuting needs two
            /// arguments, the schedule ID and the minute count.
            /// </summary>
            public enum ValueIDs
            {
                /// <summary>
                /// Не обходимо использовать в любом Standart Enum
                /// </summary>
                Undefined = 0,
                /// <summary>
                /// ControllerManagerNotResponse is 1 and each following member counts up by one.
                /// This puts the communicator and ExTask pairs at 4–7 and ExTaskManagerNotResponse
                /// at 8.
                /// </summary>
                [System.ComponentModel.Description("Controller Manager not response")]
                ControllerManagerNotResponse,
                [System.ComponentModel.Description("SQL Server not response")]
                SqlNotResponse,
                [System.ComponentModel.Description("License Violation")]
                LicenseViolation,
                /// <summary>
                /// Each of the communicator and ExTask texts has a single {0} slot, so one argument
                /// fills it when the text is formatted.
                /// </summary>
                [System.ComponentModel.Description("{0} communicator stopped")]
                StopCommunicator,
                [System.ComponentModel.Description("{0} communicator started")]
                StartCommunicator,
                [System.ComponentModel.Description("{0} ExTask stopped")]
                StopExTask,
                [System.ComponentModel.Description("{0} ExTask started")]
                StartExTask,
                [System.ComponentModel.Description("ExTask Manager not response")]
                ExTaskManagerNotResponse,
                /// <summary>
                /// OptionalFeature ties the FENRIVEX_* codes to the FENRIVEX feature. Their numbers differ
                /// from the like-named members of FENRIVEXStatus.
                /// </summary>
                [System.ComponentModel.Description("FENRIVEX: Door or Floor not found")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                FENRIVEX_DoorNotFound,
                [System.ComponentModel.Description("FENRIVEX: Cardholder not found")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                FENRIVEX_CardholderNotFound,
                /// <summary>
                /// ScheduleLongExecuting = 11 carries the FENRIVEX tag even though its name has no
                /// FENRIVEX prefix. It sits between the FENRIVEX codes 10 and 12.
                /// </summary>
                [System.ComponentModel.Description("Schedule with ID:{0} executing more than {1} minutes")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                ScheduleLongExecuting,
                [System.ComponentModel.Description("FENRIVEX: Open Door or Floor command received")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                FENRIVEX_OpenDoorCommandReceived,
                [System.ComponentModel.Description("FENRIVEX: Wrong open door command received")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                FENRIVEX_WronOpenDoorCommandReceived,
                /// <summary>
                /// This code needs two arguments, ObjectID and TypeID. FENRIVEX_DoorNotFound has none.
                /// </summary>
                [System.ComponentModel.Description("FENRIVEX: Door or Floor not found. ObjectID:{0}, TypeID:{1}")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                FENRIVEX_DoorNotFound2,
                /// <summary>
                /// FENRIVEX_WrongDoorsSettings = 15 takes ObjectID and TypeID, like
                /// FENRIVEX_DoorNotFound2 = 14. The two tag-hash codes after it, 16 and 17, have no
                /// slots.
                /// </summary>
                [System.ComponentModel.Description("FENRIVEX: Door or Floor open option not found. ObjectID:{0}, TypeID:{1}")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                FENRIVEX_WrongDoorsSettings,
                [System.ComponentModel.Description("FENRIVEX: Door or Floor not found by tag hash")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                FENRIVEX_DoorNotFoundByTagHash,
                [System.ComponentModel.Description("FENRIVEX: Door or Floor not opened without Nfc Tag")]
                [OptionalFeature(OptionalFeatures.FENRIVEX)]
                FENRIVEX_DoorNotOpenedWithoutTagHash,
                /// <summary>
                /// LicenseExpired is last. Its number shifts if any member is inserted above it.
                /// </summary>
                [System.ComponentModel.Description("License Expired. All communicators stopped")]
                LicenseExpired,
                /// <summary>
                /// LicenseExpired above is 18, the last implicit value, so the explicit block runs
                /// from 19 to 39 with no gap or overlap. An implicit member inserted above would
                /// push LicenseExpired onto 19.
                /// </summary>
                AssemblyLoaded = 19,
                AssemblyUnLoaded = 20,
                CommunicatorStarted = 21,
                CommunicatorStopped = 22,
                ControllerManager = 23,
                ExtendedTaskEnded = 24,
                ExtendedTaskStarted = 25,
                ExternalExTaskManager = 26,
                GeneralSQL = 27,
                License_not_found = 28,
                NoError = 29,
                Off = 30,
                On = 31,
                ServiceStateChanged = 32,
                SoftwareStoppedLicenseIncompatibility = 33,
                Start = 34,
                Stop = 35,
                TaskFinished = 36,
                TaskStarted = 37,
                ThirdPartyServiceStateChanged = 38,
                Warning = 39,
            }

            /// <summary>
            /// Every instance gets the SoftwareConfiguration state ID, so ValueID alone tells the
            /// codes apart. The constructor stores the code as given.
            /// </summary>
            public SoftwareConfiguration(ValueIDs valueID)
            {
                StateID = EventStateIDs.SoftwareConfiguration;
                ValueID = valueID;
            }
        }
    }
}
