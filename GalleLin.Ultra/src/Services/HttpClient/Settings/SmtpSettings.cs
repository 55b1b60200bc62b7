/*
 * Reads and saves the server's SMTP settings and asks the server to send a test email, all through
 * "WebServices/SmtpSettings" on the server URL held in the shared GlobalData. Each method logs
 * before calling the injected client and returns its task directly. Errors other than a caught
 * cancellation are logged and rethrown.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class SmtpSettings : ISmtpSettings
{
    private readonly ILoggerAdapter<SmtpSettings> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;

    public SmtpSettings(ILoggerAdapter<SmtpSettings> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<string> SendTestEmail(string EMail, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + EMail + ")");
            // The address is posted as the body and is written to both the info and the error log.
            // The server's reply comes back as a string, and string.Empty is returned on a caught
            // cancellation.
            return client.Post<string>(globalData.Operator.ServerUrl, "WebServices/SmtpSettings/SendTestEmail", EMail, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(string.Empty);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName() + "(" + EMail + ")");
            throw;
        }
    }

    /// <summary>
    /// The model has the same name as this class, so it must be fully qualified here, because
    /// inside the class the bare name SmtpSettings means the class itself.
    /// </summary>
    public Task<GalleLin.ClientCommon.WebServiceModels.Settings.SmtpSettings> Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return client.Get<GalleLin.ClientCommon.WebServiceModels.Settings.SmtpSettings>(globalData.Operator.ServerUrl, "WebServices/SmtpSettings", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(new GalleLin.ClientCommon.WebServiceModels.Settings.SmtpSettings());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public Task Save(GalleLin.ClientCommon.WebServiceModels.Settings.SmtpSettings settings, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            // Save PUTs the whole settings object, and only the method name is logged, so the
            // settings values are not written to the log.
            return client.Put(globalData.Operator.ServerUrl, "WebServices/SmtpSettings", settings, null, token);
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
