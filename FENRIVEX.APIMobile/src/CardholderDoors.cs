/*
 * Groups a card ID and a token with a collection of doors.
 */
using System.Collections.Generic;

namespace FENRIVEX.APIMobile
{

    public class CardholderDoors
    {
        public int CardID { get; set; }

        public string Token { get; set; }

        public IEnumerable<Door> Doors { get; set; }
    }
}
