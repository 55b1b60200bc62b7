/*
 * Reads and saves the company information held by the server through
 * "WebServices/CompanyInformation", with Get sending a GET and Save a PUT of the whole object.
 * Both use the server URL in the shared GlobalData and log only the method name. Any error other
 * than a caught cancellation is logged and rethrown.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class ProductRegistration : IProductRegistration
{
    private readonly ILoggerAdapter<ProductRegistration> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;

    public ProductRegistration(ILoggerAdapter<ProductRegistration> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<CompanyInformation> Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return client.Get<CompanyInformation>(globalData.Operator.ServerUrl, "WebServices/CompanyInformation", null, token);
        }
        catch (OperationCanceledException)
        {
            // A caught cancellation returns a new, empty CompanyInformation instead of null.
            return Task.FromResult(new CompanyInformation());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public Task Save(CompanyInformation data, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            // Only the method name is logged, so the company data sent here is not written to the
            // log.
            return client.Put(globalData.Operator.ServerUrl, "WebServices/CompanyInformation", data, null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }
}
