/*
 * Company token and card ID, both without validation attributes.
 */
namespace FENRIVEX.APIModels
{
    public class SendDoorsListRequest
    {
        public string CompanyToken { get; set; }

        public int CardID { get; set; }
    }
}
