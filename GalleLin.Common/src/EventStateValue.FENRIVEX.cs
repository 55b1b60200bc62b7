/*
 * Defines the FENRIVEX status value: the constructor stores the FENRIVEXStatus category as StateID
 * with one ValueIDs member. Members up to WrongTicket take implicit values ending at 12, so the
 * explicit numbers from 13 onward continue the run without a gap or overlap.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        public class FENRIVEXStatus : BaseEventValue
        {
            public enum ValueIDs
            {
                /// <summary>
                /// Не обходимо использовать в любом Standart Enum
                /// </summary>
                Undefined = 0,
                DoorNotFound,
                [System.ComponentModel.Description("Cardholder not found")]
                CardholderNotFound,
                [System.ComponentModel.Description("Open Door or Floor command received")]
                OpenDoorCommandReceived,
                [System.ComponentModel.Description("Wrong open door command received")]
                WronOpenDoorCommandReceived,
                /// <summary>
                /// This Description holds the composite-format placeholders {0} and {1}, so its
                /// text is a template needing two arguments, an object ID and a type ID; the same
                /// holds for the next entry and for DoorNotOpenedWithoutTagHash.
                /// </summary>
                [System.ComponentModel.Description("Door or Floor not found. ObjectID:{0}, TypeID:{1}")]
                DoorNotFound2,
                [System.ComponentModel.Description("Door or Floor open option not found. ObjectID:{0}, TypeID:{1}")]
                WrongDoorsSettings,
                [System.ComponentModel.Description("Door or Floor not found by tag hash")]
                DoorNotFoundByTagHash,
                [System.ComponentModel.Description("Door or Floor not opened without Nfc Tag. ObjectID:{0}, TypeID:{1}")]
                DoorNotOpenedWithoutTagHash,
                [System.ComponentModel.Description("Off line")]
                OffLine,
                [System.ComponentModel.Description("On line")]
                OnLine,
                [System.ComponentModel.Description("Connection failed")]
                ConnectionFailed,
                [System.ComponentModel.Description("Wrong Mobile Credential Server Security Ticket")]
                WrongTicket,
                /// <summary>
                /// Adding an unnumbered member above this line would shift WrongTicket to 13, the
                /// same value as DoorIDorCardIDareIncorrect, and C# accepts duplicate enum values
                /// without error.
                /// </summary>
                DoorIDorCardIDareIncorrect = 13,
                LackingData = 14,
                NotExistCard = 15,
                TagIDNotFound = 16,
                YouCanNotOpenDoor = 17,
                YouCanOpenDoor = 18,
            }

            public FENRIVEXStatus(ValueIDs valueID)
            {
                StateID = EventStateIDs.FENRIVEXStatus;
                ValueID = valueID;
            }
        }
    }
}
