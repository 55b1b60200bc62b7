/*
 * Maps controller transaction codes (TranCode) onto the state value IDs used for elevator and door
 * events, with one Convert method per target kind. Each Convert is a pure switch: it starts from a
 * default value, overwrites it for a fixed set of codes, and returns it. The Rex variants cover
 * only system and SIO communication codes, while the Acr variants add the two card "request
 * granted" codes. Codes that are not listed fall through to the default value, so callers get that
 * value for them rather than an error.
 */
using System;

using GalleLin.Common;
using GalleLin.Common.Mercury;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Конвертирует события контролера в события дополнительного ПО
    /// </summary>
    public class EventConvertor
    {
        /// <summary>
        /// Holds the converters whose results are the MercuryElevator state value enumerations; the
        /// nested Rex and Acr classes differ only in the target enumeration and the set of codes
        /// they map.
        /// </summary>
        public class Elevator
        {
            public class Rex
            {
                /// <summary>
                /// Конвертировать событие REX в Elevator ValueIDs
                /// </summary>
                /// <param name="val"></param>
                /// <returns></returns>
                public static GalleLin.Common.EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs Convert(TranCode val)
                {
                    // Starts from the default-constructed value, which is what any TranCode
                    // outside the cases below returns, including both card-granted codes that Acr
                    // maps.
                    var res = new GalleLin.Common.EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs();
                    switch (val)
                    {
                        // Example: Sys_HostCommunicationsOffline gives
                        // _19_HostCommunicationsOffline here, while Elevator.Acr gives
                        // _2_HostCommunicationsOffline and Door.Rex gives
                        // _7_HostCommunicationsOffline for the same code.
                        case TranCode.Sys_SCPPowerUpDiagnostics:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs._17_SCPPowerUp_Diagnostics;
                            break;
                        case TranCode.Sys_HostCommunicationsOffline:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs._19_HostCommunicationsOffline;
                            break;
                        case TranCode.Sys_HostCommunicationsOnline:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs._20_HostCommunicationsOnline;
                            break;
                        case TranCode.Sys_TransactionCountExceedsThePresetLimit:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs._21_TransactionCountExceedsThePresetLimit;
                            break;
                        case TranCode.SioComm_Online_Normalconnection:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs._22_SioCommNormal;
                            break;
                        case TranCode.SioComm_HexLoadReport_SernumIsAddressLoaded:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs._5_SernumIsAddressLoaded;
                            break;
                        // Unlisted codes leave res at its default value and are not reported.
                        default:
                            break;
                    }
                    return res;
                }
            }

            /// <summary>
            /// Maps the same six system and SIO codes as Elevator.Rex, plus two card-granted codes,
            /// onto the elevator SecurityMode enumeration.
            /// </summary>
            public class Acr
            {
                /// <summary>
                /// Конвертировать событие ACR в Elevator ValueIDs
                /// </summary>
                /// <param name="val"></param>
                /// <returns></returns>
                public static GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs Convert(TranCode val)
                {
                    // The default-constructed value is returned for every code not in the switch.
                    var res = new GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs();
                    switch (val)
                    {

                        case TranCode.Sys_SCPPowerUpDiagnostics:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs._1_SCPPowerUp_Diagnostics;
                            break;
                        case TranCode.Sys_HostCommunicationsOffline:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs._2_HostCommunicationsOffline;
                            break;
                        case TranCode.Sys_HostCommunicationsOnline:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs._3_HostCommunicationsOnline;
                            break;
                        case TranCode.Sys_TransactionCountExceedsThePresetLimit:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs._4_TransactionCountExceedsThePresetLimit;
                            break;
                        case TranCode.SioComm_Online_Normalconnection:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs._5_SioComm_Normal;
                            break;
                        case TranCode.SioComm_HexLoadReport_SernumIsAddressLoaded:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs._6_SernumIsAddressLoaded;
                            break;
                        // Only the two facility-code-verified granted codes are handled; other
                        // card results fall through to the default.
                        case TranCode.CardFull_RequestGranted_FacilityCodeVerifiedNotUsed:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs._7_AccessGranted_AccessOnly;
                            break;
                        case TranCode.CardFull_RequestGranted_FacilityCodeVerifiedDoorUsed:
                            res = GalleLin.Common.EventStateValue.MercuryElevator.SecurityMode.ValueIDs._8_RequestGranted_FacilityCodeVerifiedAndDoorUsed;
                            break;
                        default:
                            break;
                    }
                    return res;
                }
            }
        }

        /// <summary>
        /// Same pattern as Elevator, but the targets are the MercuryDoor DoorStatus and
        /// SecurityMode enumerations.
        /// </summary>
        public class Door
        {
            public class Rex
            {
                /// <summary>
                /// Конвертировать событие REX в door ValueIDs
                /// </summary>
                /// <param name="val"></param>
                /// <returns></returns>
                public static GalleLin.Common.EventStateValue.MercuryDoor.DoorStatus.ValueIDs Convert(TranCode val)
                {
                    // A default-constructed DoorStatus value is returned for anything outside the
                    // six listed codes, including the card-granted codes.
                    var res = new GalleLin.Common.EventStateValue.MercuryDoor.DoorStatus.ValueIDs();
                    switch (val)
                    {
                        // Example: Sys_SCPPowerUpDiagnostics becomes _5_SCPPowerUp_Diagnostics
                        // here, but _1_SCPPowerUp_Diagnostics in Door.Acr.
                        case TranCode.Sys_SCPPowerUpDiagnostics:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.DoorStatus.ValueIDs._5_SCPPowerUp_Diagnostics;
                            break;
                        case TranCode.Sys_HostCommunicationsOffline:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.DoorStatus.ValueIDs._7_HostCommunicationsOffline;
                            break;
                        case TranCode.Sys_HostCommunicationsOnline:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.DoorStatus.ValueIDs._8_HostCommunicationsOnline;
                            break;
                        case TranCode.Sys_TransactionCountExceedsThePresetLimit:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.DoorStatus.ValueIDs._9_TransactionCountExceedsThePresetLimit;
                            break;
                        case TranCode.SioComm_Online_Normalconnection:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.DoorStatus.ValueIDs._10_SioCommNormal;
                            break;
                        case TranCode.SioComm_HexLoadReport_SernumIsAddressLoaded:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.DoorStatus.ValueIDs._11_SernumIsAddressLoaded;
                            break;
                        default:
                            break;
                    }
                    return res;
                }
            }

            public class Acr
            {
                /// <summary>
                /// Конвертировать событие ACR в door ValueIDs
                /// </summary>
                /// <param name="val"></param>
                /// <returns></returns>
                public static GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs Convert(TranCode val)
                {
                    // Door SecurityMode mapping; it has the same case list as Elevator.Acr, with
                    // targets in the MercuryDoor enumeration.
                    var res = new GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs();
                    switch (val)
                    {
                        case TranCode.Sys_SCPPowerUpDiagnostics:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs._1_SCPPowerUp_Diagnostics;
                            break;
                        case TranCode.Sys_HostCommunicationsOffline:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs._2_HostCommunicationsOffline;
                            break;
                        case TranCode.Sys_HostCommunicationsOnline:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs._3_HostCommunicationsOnline;
                            break;
                        case TranCode.Sys_TransactionCountExceedsThePresetLimit:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs._4_TransactionCountExceedsThePresetLimit;
                            break;
                        case TranCode.SioComm_Online_Normalconnection:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs._5_SioCommNormal;
                            break;
                        case TranCode.SioComm_HexLoadReport_SernumIsAddressLoaded:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs._6_SernumIsAddressLoaded;
                            break;
                        // Both card-granted cases map to distinct values, so the caller can tell
                        // access-only grants from grants where the door was used.
                        case TranCode.CardFull_RequestGranted_FacilityCodeVerifiedNotUsed:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs._7_AccessGranted_AccessOnly;
                            break;
                        case TranCode.CardFull_RequestGranted_FacilityCodeVerifiedDoorUsed:
                            res = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs._8_RequestGranted_FacilityCodeVerifiedAndDoorUsed;
                            break;
                        // Any other code returns the default SecurityMode value.
                        default:
                            break;
                    }
                    return res;
                }
            }
        }
    }
}
