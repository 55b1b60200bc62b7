/*
 * Creates a client for one company from its ID, database name, company name and token.
 */
namespace GalleLin.Services.Scheduler.Interfaces
{
    public interface IUMCClientFactory
    {
        IUMCClient CreateInstance(int CompanyID, string DatabaseName, string CompanyName, string Token);
    }
}
