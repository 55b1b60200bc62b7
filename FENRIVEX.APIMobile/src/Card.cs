/*
 * Holds one card's ID, its encoded number and its optional activation and expiration dates.
 */
namespace FENRIVEX.APIMobile
{

    public class Card
    {
        public int ID { get; set; }
        public long EncodedCardNumber { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
    }
}
