/*
 * Caches which cards are blocked at which parking garage doors. Load reloads the blocked list from
 * the database and swaps in a new set and a per-door count. It returns the cardholders whose
 * blocked state changed since the previous load. IsBlocked and GetBlockedCount answer from that
 * cache. ProcessInvalidCard maps a rejected card to a parking-full status when the cardholder's
 * free-place counts are zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.Cardholder;

namespace GalleLin.Communicators.DcdCommunicator
{
    class ParkingCard
    {
        protected DCDMillenniumNet SqlAccess;
        protected HashSet<int> CommandsID = new HashSet<int>();
        protected HashSet<Item> ParkingCardsMap = new HashSet<Item>();
        protected Dictionary <int, int> ParkingCardsCount = new Dictionary <int, int>();

        /// <summary>
        /// Equality comes from the tuple, so only door and card are compared and CardholderID is
        /// ignored; IsBlocked can therefore probe with cardholder 0.
        /// </summary>
        internal class Item: Tuple<int, int>
        {
            public readonly int CardholderID;
            public Item(int doorID, int cardID, int cardholderID): base(doorID, cardID)
            {
                CardholderID = cardholderID;
            }
            public int DoorID { get { return Item1; } }
            public int CardID { get { return Item2; } }
        }

        public ParkingCard()
        {
            SqlAccess = DcdCommunicator.Instance.SqlAccess;
        }

        public bool IsBlocked(int cardID, int objectID, ObjectType objectTypeID)
        {
            if (objectTypeID != ObjectType.ParkingGarage)
            {
                return false;
            }

            // Only parking garage objects are looked up; any other object type is never reported
            // as blocked.
            return ParkingCardsMap.Contains(new Item(objectID, cardID, 0));
        }

        public int GetBlockedCount(int objectID, ObjectType objectTypeID)
        {
            if (objectTypeID != ObjectType.ParkingGarage)
            {
                return 0;
            }

            ParkingCardsCount.TryGetValue(objectID, out int parkingCardsCount);
            return parkingCardsCount;
        }

        public async Task<IEnumerable<int>> Load(int CommandID)
        {
            // A CommandID seen before returns an empty list without reloading, so repeated
            // deliveries of one command are handled once.
            if (!CommandsID.Add(CommandID))
            {
                return new List<int>();
            }
            if (CommandsID.Count >= 5000)
            {
                // Caps the remembered IDs near 5000 by removing whichever element the set
                // enumerates first.
                CommandsID.Remove(CommandsID.First());
            }


            IList<DataProvider.Models.MillenniumNet.ParkingGateBlockedCard> blockedCards = await SqlAccess.ParkingGates_GetBlokedListAsync(ObjectType.ParkingGarage);
            var parkingCardsMap = new HashSet<Item>();
            var parkingCardsCount = new Dictionary<int, int>();
            foreach (DataProvider.Models.MillenniumNet.ParkingGateBlockedCard row in blockedCards)
            {
                var item = new Item(row.DoorID, row.CardID, row.CardholderID);
                parkingCardsMap.Add(item);

                parkingCardsCount.TryGetValue(item.DoorID, out int countValue);
                // Counts blocked cards per door; two rows for one door give a count of 2.
                parkingCardsCount[item.DoorID] = countValue + 1;
            }
            // The symmetric difference of old and new sets gives cards newly blocked or unblocked;
            // it is built from the old set before the fields are replaced, and a cardholder can
            // appear more than once.
            IEnumerable<int> cardholderList = ParkingCardsMap.Except(parkingCardsMap).Concat(parkingCardsMap.Except(ParkingCardsMap)).Select(i=>i.CardholderID);

            ParkingCardsCount = parkingCardsCount;
            ParkingCardsMap = parkingCardsMap;

            return cardholderList;
        }

        public async Task<bool> ProcessInvalidCard(HardwareEventMessage em)
        {
            var parkingPlaces = await SqlAccess.CardholderParking_GetFreePlacesAsync(em.ObjectID, em.OriginID, em.OriginTypeID);

            if (parkingPlaces != null)
            {
                // No free places for the cardholder is reported first; the lot-wide count is
                // checked only after that. Returning true means the event's status was replaced.
                if (parkingPlaces.FreePlaces == 0)
                {
                    em.StateValueID = new AccessStatus(AccessStatus.ValueIDs.ParkingIsFull);
                }
                else if (parkingPlaces.ParkingFreePlaces == 0)
                {
                    em.StateValueID = new AccessStatus(AccessStatus.ValueIDs.ParkingLotFull);
                }
                else
                {
                    return false;
                }

                return true;
            }
        
            return false;
        }
    }
}
