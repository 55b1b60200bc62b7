/*
 * Identifiers returned for a registered card and its cardholder.
 */
namespace FENRIVEX.APIModels
{
    public class CardRegistered
    {
        public int ID { get; set; }
        public int CardID { get; set; }
        public int CardholderID { get; set; }
    }
}
