/*
 * Represents one access card on a controller and turns it into controller commands and database
 * updates. A Card is built in one of three ways: loaded from the database by card ID, from just a
 * controller and card number, or with every value supplied, as GetToDownload does from grouped
 * database rows. Download and ActiveInactive build the cardholder-add command with the
 * date-and-time or the date-only builder, chosen by the controller's EnableExpirationTime, while
 * Remove, ForgiveAPB and MarkOut fill their commands directly. Each command goes through
 * Driver.Command, a null tag throws InvalidOperationException, and the returned tag is stamped
 * with the card number. CheckComplete and CheckRemove then record or delete the card in the
 * database's record of which cards each controller holds.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed partial class Card
    {
        /// <summary>
        /// Constructors 2 and 3 take their values directly. Only the card-ID constructor reads the
        /// database.
        /// </summary>
        readonly ILogger<Card> _logger = CommunicatorSettings.Default.GetLogger<Card>();

        /// <summary>
        /// Set only by the card-ID constructor; the other two constructors leave it 0.
        /// </summary>
        public int ID { get; private set; }
        /// <summary>
        /// Filled only by _Load from the card row; cards built by the other constructors keep 0.
        /// </summary>
        public int CardHolderID { get; private set; }
        public long CardNumber { get; private set; }
        public int Pin { get; private set; }
        /// <summary>
        /// Null for cards made by the two-value constructor, which sets no access levels.
        /// </summary>
        public List<int> AccessLevels { get; private set; }
        /// <summary>
        /// Set only by the full-value constructor; _Load does not read it, so a card loaded by ID
        /// keeps the enum's default.
        /// </summary>
        public Flag Active { get; private set; }
        public Flag AdaShunt { get; private set; }
        public DateTime ExpirationDate { get; private set; }
        public DateTime ActivationDate { get; private set; }
        /// <summary>
        /// Set by the second and third constructors and used with CardNumber as the key in
        /// CheckComplete and CheckRemove; CheckRemove resets it to 0.
        /// </summary>
        int ControllerID;

        readonly DateTime BaseTime = new DateTime(1970, 1, 1);
        readonly DateTime BaseDate = new DateTime(1900, 1, 1);
        readonly MercuryMillenniumNet _sqlConn;

        /// <summary>
        /// Loads everything through _Load, which throws InvalidOperationException when the card or
        /// its cardholder is missing, so a Card built this way always has a card row behind it.
        /// ControllerID is not set here and stays 0.
        /// </summary>
        public Card(MercuryMillenniumNet sqlConn, int cardID)
        {
            _sqlConn = sqlConn;
            ID = cardID;

            // ID must be assigned before this call because every query in _Load is keyed by it.
            _Load();
        }

        /// <summary>
        /// Holds only the controller and card number, which is enough for Remove and CheckRemove.
        /// </summary>
        public Card(MercuryMillenniumNet sqlConn, int controllerID, long cardNumber)
        {
            _sqlConn = sqlConn;
            ControllerID = controllerID;
            CardNumber = cardNumber;
        }

        public Card(MercuryMillenniumNet sqlConn, int controllerID, long cardNumber, int pin, List<int> accessLevels,
            Flag active, Flag adaShunt, DateTime activationDate, DateTime expirationDate)
        {
            _sqlConn = sqlConn;
            ControllerID = controllerID;
            Pin = pin;
            CardNumber = cardNumber;
            AccessLevels = accessLevels;
            Active = active;
            AdaShunt = adaShunt;
            ExpirationDate = expirationDate;
            ActivationDate = activationDate;
        }

        /// <summary>
        /// Controllers with expiration time enabled use the date-and-time command form. The others
        /// use the date-only form, and the logged card number is read from the same form that was
        /// sent.
        /// </summary>
        public Tag Download(Controller controller, Tag parentTag)
        {
            // The initial value is always replaced by one of the two builders below.
            SCP_CMND cmd = new();

            if (controller.EnableExpirationTime)
            {
                cmd = _GetTimeCmnd(controller);
            }
            else
            {
                cmd = _GetDateCmnd(controller);
            }

            // The command is passed by ref; a null tag is the only failure signal checked here.
            Tag tag = Driver.Command(ref cmd, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "CardHolder.Download(): Download Card to Controller {0} and Number {1} is failed",
                    controller.Name, CardNumber));
            }

            _logger.LogInformation("Download card {0} controller {1} tag {2} time {3}", controller.EnableExpirationTime == true 
                ? cmd.cu.adbcI64dt.card_number
                : cmd.cu.adbcI64.card_number, controller.Name, tag.ID, DateTime.Now.ToString());

            // The tag takes the card number from this object, not from the command that was sent.
            tag.CardNumber = CardNumber;
            // Only Download sets ObjectID, to the controller's ID; the other commands leave it as
            // Driver.Command returned it.
            tag.ObjectID = controller.ID;

            // Stamps the parent tag so it shows when the last card command was issued.
            parentTag.Created = DateTime.Now;

            return tag;
        }

        /// <summary>
        /// Needs only CardNumber, so a card from the two-value constructor is enough. Unlike
        /// ForgiveAPB it sets no company or device type on the tag, but it stamps the parent tag
        /// like Download.
        /// </summary>
        public Tag Remove(Controller controller, Tag parentTag)
        {
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.CardholderDeleteI64;
            command.cu.crd_deli64.scp_number = controller.Scp;
            // The full 64-bit card number is sent, with no narrowing.
            command.cu.crd_deli64.cardholder_id = CardNumber;

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "Remove Card for SCP {0} and Number {1} is failed",
                    controller.Scp, CardNumber));
            }

            tag.CardNumber = CardNumber;

            parentTag.Created = DateTime.Now;

            return tag;
        }

        public Tag ForgiveAPB(Controller controller, Tag parentTag)
        {
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.FreePass;
            command.cu.apb_free.scp_number = controller.Scp;
            // The 64-bit card number is narrowed to int. Numbers above int.MaxValue wrap.
            command.cu.apb_free.cardholder_id = (int)CardNumber;
            // Area 0 is always sent here; MarkOut starts from the same value and may replace it.
            command.cu.apb_free.apb_area = 0;

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "Cardholder.ForgiveAPB(): Forgive APB is failed. controller:{0}, cardNumber:{1}",
                    controller.ID, CardNumber));
            }

            tag.CardNumber = CardNumber;
            // Company and device type mark the tag as a cardholder result for this controller's
            // company.
            tag.CompanyID = controller.Company;
            tag.DeviceType = MercuryDeviceType.Cardholder;

            return tag;
        }

        /// <summary>
        /// Builds the same command as Download for this controller, then replaces only the flags,
        /// so the rest of what the builder fills in is sent with the new state. Unlike Download it
        /// does not stamp the parent tag.
        /// </summary>
        public Tag ActiveInactive(Controller controller, bool activeInactive, Tag parentTag)
        {
            SCP_CMND command = new SCP_CMND();

            if (controller.EnableExpirationTime)
            {
                command = _GetTimeCmnd(controller);

                if (activeInactive)
                {
                    // OneFree is set together with Active. Deactivating clears every flag.
                    command.cu.adbcI64dt.flags = CardHolderState.Active | CardHolderState.OneFree;
                }
                else
                {
                    command.cu.adbcI64dt.flags = CardHolderState.None;
                }
            }
            else
            {
                command = _GetDateCmnd(controller);

                if (activeInactive)
                {
                    command.cu.adbcI64.flags = CardHolderState.Active | CardHolderState.OneFree;
                }
                else
                {
                    command.cu.adbcI64.flags = CardHolderState.None;
                }
            }

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "Cardholder.Active(): Cardholder Active is failed. controller:{0}, cardNumber:{1}",
                    controller.ID, CardNumber));
            }

            tag.CardNumber = CardNumber;
            tag.CompanyID = controller.Company;
            tag.DeviceType = MercuryDeviceType.Cardholder;

            return tag;
        }

        /// <summary>
        /// Same free-pass command as ForgiveAPB, but it moves the card into the default region's
        /// area when one is set. Otherwise it uses area 0.
        /// </summary>
        public Tag MarkOut(Controller controller, Tag parentTag)
        {
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.FreePass;
            command.cu.apb_free.scp_number = controller.Scp;
            // Narrowed to int the same way as in ForgiveAPB.
            command.cu.apb_free.cardholder_id = (int)CardNumber;
            command.cu.apb_free.apb_area = 0;

            // The default region is read from the database on every call.
            Region defaultRegion = Region.GetDefault(_sqlConn);

            if (defaultRegion != null)
            {
                DeviceMap deviceMap = DeviceMap.GetItem(controller, defaultRegion.ID, MercuryDeviceType.Region, false);
                // The region's device number on this controller becomes the area, cast to short.
                command.cu.apb_free.apb_area = (short)deviceMap.DeviceNumber;
            }


            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "Cardholder.MarkOut(): Cardholder Mark Out is failed. controller:{0}, cardNumber:{1}",
                    controller.ID, CardNumber));
            }

            tag.CardNumber = CardNumber;
            tag.CompanyID = controller.Company;
            tag.DeviceType = MercuryDeviceType.Cardholder;

            return tag;
        }

        /// <summary>
        /// Records in the database that the controller now holds this card.
        /// </summary>
        public void CheckComplete()
        {
            // ControllerID and CardNumber identify the record; no command is sent to the
            // controller.
            _sqlConn.MercuryCardsOnControllers_UpdateCard(ControllerID, CardNumber);
        }

        public void CheckRemove()
        {
            // The delete runs first; if it throws, ControllerID and CardNumber keep their values.
            _sqlConn.MercuryCardsOnControllers_DeleteCard(ControllerID, CardNumber);

            // Zeroed so that a repeated call cannot point at a real controller or card.
            ControllerID = 0;
            CardNumber = 0;
        }

        /// <summary>
        /// Each returned card holds only the controller and a card number, enough for Remove and
        /// CheckRemove. With nothing to delete the array is empty.
        /// </summary>
        public static Card[] GetToDelete(MercuryMillenniumNet sqlConn, int controllerID, int cardholderID)
        {
            List<Card> listCards = new List<Card>();

            foreach (long cardNumber in sqlConn.MercuryCardsOnControllers_GetToDelete(controllerID))
            {
                listCards.Add(new Card(sqlConn, controllerID, cardNumber));
            }

            return listCards.ToArray();
        }

        /// <summary>
        /// A fullControllerDownload of true passes 1 to the query; false and null both pass null.
        /// </summary>
        public static Card[] GetToDownload(MercuryMillenniumNet sqlConn, int controllerID, int cardholderID, 
            bool? fullControllerDownload = null)
        {
            List<Card> listCards = new List<Card>();

            // The database returns one row per access level. Grouping by card number merges them
            // into one Card whose access levels list every row. PIN, flags and dates come from the
            // first row.
            foreach (var rows in sqlConn.MercuryCardsOnControllers_GetToDownload(controllerID, cardholderID, fullControllerDownload == true ? (short?)1 : null)
                .GroupBy(key => key.EncodedCardNumber))
            {
                // GroupBy never yields an empty group, so First always finds a row.
                MercuryCardsOnController row = rows.First();

                // A missing activation date becomes MinValue and a missing expiration becomes
                // MaxValue, so the card has no limit on that side.
                listCards.Add(new Card(sqlConn, controllerID, row.EncodedCardNumber,
                    Converter.ToInt32(row.PINCode, 0), rows.Select(r => r.AccessLevel).ToList(), Converter.ToEnum<Flag>(row.Active),
                    Converter.ToEnum<Flag>(row.AdaShunt), Converter.ToDateTime(row.ActivationDate, DateTime.MinValue),
                    Converter.ToDateTime(row.ExpirationDate, DateTime.MaxValue)));
            }

            // Cards come out in the order each card number first appears in the query result,
            // since GroupBy keeps that order.
            return listCards.ToArray();
        }

        /// <summary>
        /// Returns 0 when no card with that number exists.
        /// </summary>
        public static int GetCardHolderID(Controller controller, long cardNumber)
        {
            int cardholderID = 0;
            // The card number goes in the fourth query argument; if several cards match, the first
            // one returned decides.
            GalleLin.DataProvider.Models.MillenniumNet.Card card = controller.SqlConn.Cards_GetList(null, null, null, cardNumber, null).FirstOrDefault();

            if (card != null)
            {
                cardholderID = card.CardholderID;
            }

            return cardholderID;
        }

        /// <summary>
        /// A null card number deletes every card recorded for the controller.
        /// </summary>
        public static void Reset(MercuryMillenniumNet sqlConn, int conrtollerID)
        {
            // Clears only the database record; no command is sent to the controller.
            sqlConn.MercuryCardsOnControllers_DeleteCard(conrtollerID, null);
        }

        /// <summary>
        /// Runs three queries: the card by ID, its access levels, and its cardholder, which
        /// supplies only AdaShunt.
        /// </summary>
        private void _Load()
        {
            GalleLin.DataProvider.Models.MillenniumNet.Card card  = _sqlConn.Cards_GetList(null, null, null, null,
                ID).FirstOrDefault();

            if (card == null)
            {
                throw new InvalidOperationException(String.Format("CardHolder._Load(): Not found CardID {0}", ID));
            }

            IList<CardAccessLevel> accessLevel = _sqlConn.CardAccessLevels_GetList(ID, null);

            CardHolderID = card.CardholderID;
            // A null PIN becomes 0.
            Pin = (card.PINCode ?? 0);
            CardNumber = card.EncodedCardNumber;
            // One entry per access-level row; with no rows the list is empty, not null.
            AccessLevels = accessLevel.Select(r => r.AccessLevelID).ToList();
            // Same convention as GetToDownload: no expiration means MaxValue and no activation
            // means MinValue.
            ExpirationDate = Converter.ToDateTime(card.ExpirationDate, DateTime.MaxValue);
            ActivationDate = Converter.ToDateTime(card.ActivationDate, DateTime.MinValue);

            GalleLin.DataProvider.Models.MillenniumNet.Cardholder cardholder = _sqlConn.Cardholders_GetList(CardHolderID,
                null, null, null, null, null, int.MaxValue, null).FirstOrDefault();

            if (cardholder == null)
            {
                throw new InvalidOperationException(String.Format("CardHolder._Load(): Not found CardHolderID {0}", CardHolderID));
            }

            // AdaShunt comes from the cardholder row, so every card loaded for one cardholder gets
            // the same value.
            AdaShunt = Converter.ToEnum<Flag>(cardholder.AdaShunt);
        }
    }
}
