/*
 * Talks to the server's license endpoints to read the current license, submit a site key, fetch
 * the site code and ask the server to check its license online. All requests go to the server URL
 * in the shared GlobalData under "WebServices/License". Each is logged by method name only, and
 * the injected client's task is returned directly. A caught cancellation maps to an empty or
 * default result, and other exceptions are logged and rethrown.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class License : ILicense
{
    private readonly ILoggerAdapter<License> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;

    public License(ILoggerAdapter<License> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<LicenseInfo> Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return client.Get<LicenseInfo>(globalData.Operator.ServerUrl, "WebServices/License", null, token);
        }
        catch (OperationCanceledException)
        {
            // A caught cancellation returns a new, empty LicenseInfo instead of null.
            return Task.FromResult(new LicenseInfo());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public Task<LicenseInfo> Save(string SiteKey, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            // The site key is sent as the POST body and the server answers with the resulting
            // LicenseInfo. Only the method name is logged, not the key.
            return client.Post<LicenseInfo>(globalData.Operator.ServerUrl, "WebServices/License", SiteKey, null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(new LicenseInfo());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public Task<string> GetSiteCode(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            // Reads the site code as a plain string from the "SiteCode" sub-path. A caught
            // cancellation yields string.Empty instead of null.
            return client.Get<string>(globalData.Operator.ServerUrl, "WebServices/License/SiteCode", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(string.Empty);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public Task<LicenseCheck> CheckOnline(bool ApplyNewLicense, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            // ApplyNewLicense travels as a query value formatted by bool.ToString, which gives
            // "True" or "False". The timeout argument is 3 minutes as whole seconds: 3 × 60 = 180.
            return client.Get<LicenseCheck>(globalData.Operator.ServerUrl, "WebServices/License/CheckOnline", new Dictionary<string, string> { {
            "ApplyNewLicense", ApplyNewLicense.ToString() } }, token, (int)TimeSpan.FromMinutes(3.0).TotalSeconds);
        }
        catch (OperationCanceledException)
        {
            // A caught cancellation reports that nothing was updated and no new license is
            // present, with an empty error text.
            return Task.FromResult(new LicenseCheck
            {
                SuccessfullyUpdated = false,
                NewLicensePresent = false,
                Error = ""
            });
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }
}
