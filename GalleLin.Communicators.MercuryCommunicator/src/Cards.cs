/*
 * Loads every card of one cardholder from the database and wraps each in this namespace's Card
 * type, built from the connection and the card's ID.
 */
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class Cards
    {
        readonly MercuryMillenniumNet _sqlConn;
        public IEnumerable<Card> Fields { get { return _list; } }

        List<Card> _list = new List<Card>();

        public Cards(MercuryMillenniumNet sqlConn, int cardholder)
        {
            _sqlConn = sqlConn;

            IList<GalleLin.DataProvider.Models.MillenniumNet.Card> cards = _sqlConn.Cards_GetList(cardholder, null, null, null, null);

            // The full name separates the database model from the Card type the list holds.
            foreach (GalleLin.DataProvider.Models.MillenniumNet.Card card in cards)
            {
                _list.Add(new Card(_sqlConn, card.ID));
            }
        }
    }
}
