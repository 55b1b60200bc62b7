/*
 * Keeps the cards stored on one Assa Abloy controller in step with the database. ProcessDownload
 * reads the users on the controller and pairs them with the per-controller card map through
 * GetDownloadedList; the map links a database card ID to a controller user ID. It then loads the
 * cards the database wants on that controller through GetToDownloadList. Users are removed, added
 * and modified through clientAccessControl, and the map is updated after each success so the next
 * run sees the controller's state. Item carries card data in a form both sides can be compared in,
 * _FillUser turns an Item into a controller User, and Map wraps the SQL calls for the card map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using GalleLin.AssaAbloyWrapper;
using GalleLin.AssaAbloyWrapper.AccessControl;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.AssaAbloyCommunicator;

internal class Card
{
    /// <summary>
    /// Sentinel bounds that mean "no validity limit". _FillUser omits the validity period when both
    /// dates equal these, and GetDownloadedList passes them to ToUltraDateTime when it converts
    /// controller dates.
    /// </summary>
    public static readonly DateTime DEFAULT_ACTIVATION = new DateTime(2000, 1, 1);
    public static readonly DateTime DEFAULT_EXPIRATION = new DateTime(2099, 1, 1);

    /// <summary>
    /// Sends SendDataStarted, then either SendDataSucceeded or SendDataFailed with the counts. When
    /// full is false and nothing differs, it returns without sending any status. A failure on one
    /// card is logged, appended to errorDetail and counted, and the loop moves on; only failures
    /// outside the per-card loops reach the outer catch.
    /// </summary>
    public static void ProcessDownload(CommandMessage cmd, Dsr dsr, bool full)
    {
        var errorDetail = "";
        var e = dsr.Event;
        try
        {
            // Controller users are fetched first because GetDownloadedList needs them to drop map
            // entries whose controller user no longer exists.
            var hardwareCardAddress = dsr.clientAccessControl!.getUserIds();
            var hardwareCard = dsr.clientAccessControl.findUsers(hardwareCardAddress);

            var mapCard = GetDownloadedList(dsr, hardwareCard);

            // Database cards whose ID has a map entry get that entry's address. The rest keep the
            // empty-GUID address, which marks a card as not yet on the controller.
            var dbCard = GetToDownloadList(dsr, mapCard);

            // Removal has two sources: controller users with no map entry, and mapped cards the
            // database no longer lists for this controller. Both yield controller user IDs.
            var remove = hardwareCard.Except(mapCard, a => a.id, b => b.Address).Select(v => v.id)
                .Concat(mapCard.Except(dbCard, a => a.Address, b => b.Address).Select(v => v.Address));

            // Cards still carrying the empty GUID need adding; the rest are already on the
            // controller.
            var need = dbCard.Where(v => v.Address == Guid.Empty.ToString());
            dbCard = dbCard.Where(v => v.Address != Guid.Empty.ToString());

            // common holds database cards that are both mapped and downloaded. change keeps those
            // whose fields differ from the controller copy under ModifyCardComparer, which does
            // not compare Format or Address. removeChange keeps the unchanged ones, which are
            // rewritten only on a full download.
            var common = dbCard.Intersect(mapCard, a => a.ID, b => b.ID);
            var change = common.Except(mapCard, new ModifyCardComparer());
            var removeChange = common.Except(change, a => a.ID, b => b.ID);

            if (!remove.Any() && !need.Any() && !change.Any() && !full)
            {
                return;
            }

            e.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SendDataStarted);

            var addedCards = new List<string>();
            var removedCards = new List<string>();
            var changedCards = new List<string>();
            var redownloadedCards = new List<string>();
            var errors = 0;

            // Authorizations are read from the controller only when some user is to be removed,
            // since they are used only to detach those users.
            var userWithAccessLevels = Array.Empty<Authorization>();
            if (remove.Count() > 0)
            {
                var accessLevels = dsr.clientAccessControl!.getAuthorizationIds();
                userWithAccessLevels = dsr.clientAccessControl.findAuthorizations(accessLevels);
            }

            foreach (var addressCard in remove)
            {
                try
                {
                    // The user is detached from every authorization before it is deleted. The map
                    // entry is dropped only after the controller removal succeeds, so a failed
                    // removal leaves the entry in place.
                    RemoveCardFromAllAccessLevels(dsr, addressCard, userWithAccessLevels);

                    Remove(dsr, addressCard);
                    Map.Remove(dsr.ID, addressCard);

                    removedCards.Add(addressCard.ToString());
                }
                catch (Exception ex)
                {
                    var total = $"Card.Remove(): Controller {dsr.Name}:{dsr.ID}, cardAddress {addressCard}";
                    dsr.DebugLogger.WriteError(total, ex);

                    errorDetail = Util.AppenLine(errorDetail, total);
                    errors++;
                }
            }

            foreach (var c in need)
            {
                try
                {
                    // Add writes the controller-assigned address into c.Address, which Map.Update
                    // then stores against the card ID.
                    Add(dsr, c);
                    Map.Update(dsr.ID, c.ID, c.Address);
                    addedCards.Add(c.ToString());
                }
                catch (Exception ex)
                {
                    var total = $"Card.Add(): Controller {dsr.Name}:{dsr.ID}, CardID {c.ID}, CardNumber {c.Card}";
                    dsr.DebugLogger.WriteError(total, ex);

                    errorDetail = Util.AppenLine(errorDetail, total);
                    errors++;
                }
            }

            foreach (var c in change)
            {
                try
                {
                    Modify(dsr, c);
                    Map.Update(dsr.ID, c.ID, c.Address);
                    changedCards.Add(c.ToString());
                }
                catch (Exception ex)
                {
                    var total = $"Card.Modify(): Controller {dsr.Name}:{dsr.ID}, CardID {c.ID}, CardNumber {c.Card}";
                    dsr.DebugLogger.WriteError(total, ex);

                    errorDetail = Util.AppenLine(errorDetail, total);
                    errors++;
                }
            }

            // A full download also rewrites every unchanged mapped card, so the controller copy is
            // refreshed even when the comparison finds no difference.
            if (full)
            {
                foreach (var c in removeChange)
                {
                    try
                    {
                        Modify(dsr, c);
                        Map.Update(dsr.ID, c.ID, c.Address);
                        redownloadedCards.Add(c.ToString());
                    }
                    catch (Exception ex)
                    {
                        var total =
                            $"Card.Redownload(): Controller {dsr.Name}:{dsr.ID}, CardID {c.ID}, CardNumber {c.Card}\n";
                        dsr.DebugLogger.WriteError(total, ex);

                        errorDetail = Util.AppenLine(errorDetail, total);
                        errors++;
                    }
                }
            }

            var detail = Util.GetDetail(removedCards, addedCards, changedCards, redownloadedCards);
            var total2 =
                $"Added:{addedCards.Count()}, Removed:{removedCards.Count()}, Updated:{changedCards.Count()}, Redownloaded:{redownloadedCards.Count()}, Errors:{errors}";

            dsr.DebugLogger.WriteInfo("Card.ProcessDownload(): " + detail);
            dsr.DebugLogger.WriteInfo("Card.ProcessDownload(): " + total2);

            // Success is judged by errorDetail being empty, not by the errors counter; every
            // per-card catch grows both together.
            if (errorDetail == "")
            {
                dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SendDataSucceeded,
                    total2);
            }
            else
            {
                dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SendDataFailed,
                    total2 + " " + errorDetail);
            }
        }
        catch (Exception ex)
        {
            // Reached when reading from the controller or the database fails. The status then
            // carries only the messages gathered so far plus this one.
            errorDetail = Util.AppenLine(errorDetail, ex.Message);
            e.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.SendDataFailed, errorDetail);
            dsr.DebugLogger.WriteError("Card.ProcessDownload(): Command:{0}", ex, cmd);
        }
    }

    /// <summary>
    /// Converts the database rows for this controller into Items. The card format is mapped by enum
    /// conversion and the stored flag through ToAssaUserFlag, and then each card's address is
    /// looked up in mapCard by ID.
    /// </summary>
    private static IEnumerable<Item> GetToDownloadList(Dsr dsr, IEnumerable<Item> mapCard)
    {
        var result = AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyCard_GetToDownloadList(dsr.ID).Select(v =>
            new Item
            {
                ID = v.ID,
                Address = Guid.Empty.ToString(),
                Card = v.Card,
                Pin = v.Pin,
                Facility = v.FacilityCode,
                Issue = v.Issue,
                Format = v.CardFormat.ToEnum<CredentialFormat>(),
                UserFlag = ((CardUserFlag)v.Flag).ToAssaUserFlag(),
                Activation = v.Activation,
                Expiration = v.Expiration
            }).ToList();

        // fill addresses before updating db!
        foreach (var c in result)
        {
            // One linear search per card, so n database cards against m mapped ones take up to n
            // times m comparisons.
            var f = mapCard.FirstOrDefault(v => v.ID == c.ID);
            if (f != null)
            {
                c.Address = f.Address;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds Items from the map entries whose controller user still exists, filling their fields
    /// from that user so ModifyCardComparer can compare them with the database copy. Map entries
    /// with no matching user are deleted from the map here, so on this same run those cards land in
    /// the add list.
    /// </summary>
    private static IEnumerable<Item> GetDownloadedList(Dsr dsr, IEnumerable<User> mapHardwareCard)
    {
        var list = new List<Item>();
        foreach (var mc in Map.GetList(dsr.ID))
        {
            var h = mapHardwareCard.FirstOrDefault(v => v.id == mc.Address);
            if (h == null)
            {
                Map.Remove(dsr.ID, mc.Address);
                dsr.DebugLogger.WriteWarning(
                    "Card.GetDownloadedList(): Not downloaded day period. Controller {0}:{1}, ID {2}, Address {3}",
                    dsr.Name, dsr.ID, mc.ID, mc.Address);
            }
            else
            {
                var item = new Item
                {
                    ID = mc.ID,
                    Address = mc.Address
                };

                // When flags, validity or credentials are missing, the Item keeps its defaults: an
                // empty flag set and the default activation and expiration.
                if (h.userFlags != null)
                {
                    Array.ForEach(h.userFlags, v => { item.UserFlag.Add(v); });
                }

                if (h.validity != null)
                {
                    if (h.validity.start != null)
                    {
                        item.Activation = h.validity.start.ToUltraDateTime(DEFAULT_ACTIVATION);
                    }

                    if (h.validity.end != null)
                    {
                        item.Expiration = h.validity.end.ToUltraDateTime(DEFAULT_EXPIRATION);
                    }
                }

                if (h.credentials != null)
                {
                    foreach (var credential in h.credentials)
                    {
                        // A PIN credential sets Pin, and sets Format to PIN only while Format
                        // still equals NULLENTRY. A card credential always overwrites Format, so a
                        // user with both ends up with the card's format whatever the credential
                        // order.
                        if (credential.format == CredentialFormat.PIN)
                        {
                            item.Pin = credential.value.intValueSpecified
                                ? (int)credential.value.intValue
                                : int.Parse(credential.value.stringValue);

                            if (item.Format == CredentialFormat.NULLENTRY)
                            {
                                item.Format = CredentialFormat.PIN;
                            }
                        }
                        else
                        {
                            if (credential.value.intValueSpecified)
                            {
                                item.Card = credential.value.intValue;
                            }
                            else if (credential.format == CredentialFormat.WIEGAND_STD_64)
                            {
                                // A 64-bit Wiegand number is held on the controller as a
                                // byte-swapped hex string, and swapNumber restores the byte order
                                // before it is parsed as hex. Example: stored "BC0A" becomes
                                // "0ABC", which parses to 0xABC (2748).
                                item.Card = BigInteger.Parse(swapNumber(credential.value.stringValue),
                                    NumberStyles.AllowHexSpecifier);
                            }
                            else
                            {
                                item.Card = BigInteger.Parse(credential.value.stringValue);
                            }

                            item.Facility = credential.facilityCode;
                            item.Format = credential.format;
                        }
                    }
                }

                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// The controller returns the new user's address. It replaces the GUID that _FillUser generated
    /// and is written back to the Item for the map update.
    /// </summary>
    private static void Add(Dsr dsr, Item c)
    {
        var user = _FillUser(c);
        var addressCard = dsr.clientAccessControl!.addUser(user, new DsrUUID());
        c.Address = user.id = addressCard;
    }

    /// <summary>
    /// The user ID comes from c.Address, so the Item must already carry its mapped address.
    /// </summary>
    private static void Modify(Dsr dsr, Item c)
    {
        var user = _FillUser(c);
        dsr.clientAccessControl!.modifyUser(user, new DsrUUID());
    }

    private static void Remove(Dsr dsr, string address)
    {
        dsr.clientAccessControl!.removeUser(address.ToString(), new DsrUUID());
    }

    /// <summary>
    /// A card whose address is still the empty GUID gets a fresh GUID as its user ID; Add later
    /// replaces it with the address the controller returns.
    /// </summary>
    private static User _FillUser(Item card)
    {
        var user = new User();
        var credentials = new List<Credential>();

        user.id = card.Address == Guid.Empty.ToString() ? Guid.NewGuid().ToString() : card.Address;
        user.userFlags = card.UserFlag.ToArray();

        // Validity is sent only when at least one date differs from its default; otherwise the
        // user gets no validity period. Dates earlier than the floor set in code are raised to it,
        // and the Item itself is changed, not only the outgoing user.
        if (card.Activation != DEFAULT_ACTIVATION ||
            card.Expiration != DEFAULT_EXPIRATION)
        {
            user.validity = new DateTimePeriod();

            var minDateTime = new DateTime(1970, 1, 1);
            if (card.Activation < minDateTime)
            {
                card.Activation = minDateTime;
            }

            if (card.Expiration < minDateTime)
            {
                card.Expiration = minDateTime;
            }

            user.validity.start = card.Activation.ToHardwareLocalDateTime();
            user.validity.end = card.Expiration.ToHardwareLocalDateTime();
        }

        // Format PIN means the Item has no card credential, and Pin 0 means it has no PIN
        // credential.
        if (card.Format != CredentialFormat.PIN)
        {
            var cardCredential = new Credential
            {
                format = card.Format,
                facilityCode = card.Facility,
                value = new CredentialValue()
            };

            // Example: card 0xABC formats as "ABC", which swapNumber pads and swaps to "BC0A".
            if (card.Format == CredentialFormat.WIEGAND_STD_64)
            {
                cardCredential.value.stringValue = swapNumber(card.Card.ToString("X"));
            }
            else
            {
                cardCredential.value.stringValue = card.Card.ToString();
            }

            cardCredential.value.intValueSpecified = false;
            credentials.Add(cardCredential);
        }

        if (card.Pin != 0)
        {
            var pinCredential = new Credential
            {
                format = CredentialFormat.PIN,
                facilityCode = card.Facility,
                value = new CredentialValue()
            };

            pinCredential.value.stringValue = card.Pin.ToString();
            pinCredential.value.intValueSpecified = false;
            credentials.Add(pinCredential);
        }

        // Ordinals are 1-based in list order: a card plus a PIN gives 1 and 2, and a PIN alone
        // gives 1.
        var ordinal = 1;
        credentials.ForEach(val => { val.ordinal = ordinal++; });
        user.credentials = credentials.ToArray();
        return user;
    }

    /// <summary>
    /// Removes the user ID from each authorization on the controller that lists it. It then drops
    /// the ID from the local userId array too, so the shared authorization list stays current for
    /// later removals in the same run.
    /// </summary>
    private static void RemoveCardFromAllAccessLevels(
        Dsr dsr, string addressCard, IEnumerable<Authorization> mapHardwareAccessLevel)
    {
        foreach (var ahw in mapHardwareAccessLevel
                     .Where(v => v.userId != null)
                     .Where(v => Array.Exists(v.userId, a => a == addressCard)))
        {
            dsr.clientAccessControl!.removeUsersFromAuthorization(
                new[] { addressCard.ToString() }, ahw.id.ToString(), new DsrUUID());
            ahw.userId = ahw.userId.Where(v => v != addressCard).ToArray();
        }
    }

    /// <summary>
    /// Reverses the byte order of a hex string. Leading zeros are trimmed, including the one
    /// BigInteger's "X" format adds to keep a value positive, and an odd length gets one zero
    /// prepended. The characters are then reversed and swapped pairwise to restore digit order
    /// within each byte. Example: "ABC" pads to "0ABC", reverses to "CBA0" and swaps to "BC0A".
    /// </summary>
    private static string swapNumber(string number)
    {
        number = number.TrimStart('0');
        if ((number.Length & 0x1) != 0)
        {
            number = "0" + number;
        }

        var array = number.Reverse().ToArray();
        for (var i = 0; i < number.Length; i += 2)
        {
            var value = array[i];
            array[i] = array[i + 1];
            array[i + 1] = value;
        }

        return new string(array);
    }

    /// <summary>
    /// Equality decides whether a mapped card needs Modify, and Format and Address are left out of
    /// it. Hashing on ID alone is consistent with Equals, because equal items always share an ID.
    /// </summary>
    private class ModifyCardComparer : IEqualityComparer<Item>
    {
        public bool Equals(Item x, Item y)
        {
            return x.ID == y.ID &&
                   x.Card == y.Card &&
                   x.Pin == y.Pin &&
                   x.Facility == y.Facility &&
                   x.Issue == y.Issue &&
                   x.UserFlag.SetEquals(y.UserFlag) &&
                   x.Activation == y.Activation &&
                   x.Expiration == y.Expiration;
        }

        public int GetHashCode(Item obj)
        {
            return obj.ID.GetHashCode();
        }
    }

    /// <summary>
    /// Card data in a shape that both database rows and controller users convert into. Address
    /// holds the controller user ID as a GUID string, and the empty GUID means the card is not yet
    /// on the controller.
    /// </summary>
    public class Item
    {
        public int ID;
        public string Address;
        public BigInteger Card;
        public int Pin;
        public int Facility;
        public int Issue;
        public CredentialFormat Format;
        public HashSet<UserFlag> UserFlag = new HashSet<UserFlag>();

        public DateTime Activation = DEFAULT_ACTIVATION;
        public DateTime Expiration = DEFAULT_EXPIRATION;

        public override string ToString()
        {
            return $"card={ID}:{Facility}-{Card}:{Address}";
        }
    }

    /// <summary>
    /// Static wrappers over the SQL card map, which links each database card ID to its controller
    /// user ID for each controller.
    /// </summary>
    public class Map
    {
        public static IEnumerable<Item> GetList(int dsrID)
        {
            return AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyCardMap_GetList(dsrID).Select(v => new Item
                { ID = v.ID, Address = v.Address.ToString() });
        }

        /// <summary>
        /// The address must parse as a GUID, or new Guid throws FormatException.
        /// </summary>
        public static void Update(int dsrID, int id, string address)
        {
            AssaAbloyCommunicator.Instance.SqlAccess
                .AssaAbloyCardMap_Update(dsrID, id, new Guid(address));
        }

        public static void Remove(int dsrID, string address)
        {
            AssaAbloyCommunicator.Instance.SqlAccess
                .AssaAbloyCardMap_Delete(dsrID, new Guid(address));
        }

        public static void Clear(int dsrID)
        {
            AssaAbloyCommunicator.Instance.SqlAccess
                .AssaAbloyCardMap_Delete(dsrID, null);
        }

        /// <summary>
        /// Returns the empty-GUID string when the card has no map entry, the same marker used for
        /// cards not yet on the controller.
        /// </summary>
        public static string FindCardAddress(int cardID, IEnumerable<Item> mapCard)
        {
            var map = mapCard.FirstOrDefault(val => val.ID == cardID);
            if (map == null)
            {
                return Guid.Empty.ToString();
            }

            return map.Address;
        }

        /// <summary>
        /// Locks on the shared SqlAccess instance, unlike the other map calls here.
        /// </summary>
        public static int FindCardholder(int dsrID, string address)
        {
            lock (AssaAbloyCommunicator.Instance.SqlAccess)
            {
                return AssaAbloyCommunicator.Instance.SqlAccess
                    .AssaAbloyCardMap_GetCardholderID(dsrID, new Guid(address));
            }
        }

        /// <summary>
        /// A lightweight ID-to-address pair. Inside Map, Item refers to this class, not to
        /// Card.Item.
        /// </summary>
        public class Item
        {
            public int ID;
            public string Address;
        }
    }
}
