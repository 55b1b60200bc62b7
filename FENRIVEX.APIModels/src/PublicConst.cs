/*
 * Shared message text; CompanyNotFound takes the company token as format argument {0}.
 */
namespace FENRIVEX.APIModels
{
    public class PublicConst
    {
        public const string CompanyNotFound = "Company with token={0} not found";
    }
}
