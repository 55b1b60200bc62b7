/*
 * Holds one card built from a DCDCard row: its format, facility code, encoded number, PIN and
 * update time. It also keeps lists of active and pending-removal access levels, which the card
 * cache edits in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator {
    class CardItem {
        public int ID;
        public int CardFormatID;
        public ushort FacilityCode;
        public long EncodeCardNumber;
        public ushort PinCode;
        public List<int> Acls;
        public List<int> RemovedAcls;
        public DateTime UpdateDate;
        public CardItem(DCDCard row) {
            ID = row.CardID;
            CardFormatID = row.CardFormat;
            // The facility code is narrowed to ushort with an unchecked cast.
            FacilityCode = (ushort)row.FacilityCode;
            EncodeCardNumber = row.EncodedCardNumber;
            // A null PIN becomes 0.
            PinCode = row.Pin ?? 0;
            // Each row carries one access level; the cache appends further levels for the same
            // card to this list.
            Acls = new List<int>() { row.AccessLevelID };
            RemovedAcls = new List<int>();
            UpdateDate = row.DateUpdate;
        }
        public override string ToString() {
            return $"CardItem ID={ID}, Format={CardFormatID} {FacilityCode}-{EncodeCardNumber} Acl={string.Join(",", Acls)} RemovedAcls={string.Join(",", RemovedAcls)}";
        }
    }
}
