/*
 * Company token with a cardholder ID and card ID, none validated.
 */
namespace FENRIVEX.APIModels
{
    public class SendCardsListRequest
    {
        public string CompanyToken { get; set; }

        public int CardholderID { get; set; }

        public int CardID { get; set; }
    }
}
