/*
 * Wraps the server's operator web service: password and SSO login, log-off, password change and
 * policy, two-factor setup and verification, operator list maintenance and starting a system
 * upgrade. Every call goes through the injected IHttpClient to a path under WebServices/Operators
 * on the base URL in globalData.Operator.ServerUrl, so that URL must be set before any method
 * runs. Each method logs its call, and logs and rethrows failures it catches. All but
 * OperatorPasswordPolicy_Get turn a caught cancellation into an empty or default result. The two
 * login methods put a LoginMessage entry into the client's RequestOptions around their request.
 */
using Microsoft.Extensions.Configuration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;

/// <summary>
/// Holds no state beyond its three injected dependencies. The server URL is read from globalData on
/// every call, so a changed URL applies from the next request.
/// </summary>
internal class Operators : Interfaces.ServerClient.SystemAdministration.IOperators
{
    private readonly ILoggerAdapter<Operators> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public Operators(ILoggerAdapter<Operators> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    /// <summary>
    /// Posts the login data and returns the server's LoginInformation. A cancellation yields a new
    /// default LoginInformation rather than an exception, so callers must tell a cancelled login
    /// from a real one by its contents. The login data itself is never written to the log.
    /// </summary>
    public async Task<LoginInformation> Login(OperatorLogin data, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Login))}");

            // The option is set on the shared client just before this request and cleared once the
            // response arrives, so later calls through the same client do not carry it.
            client.RequestOptions["LoginMessage"] = "LoginMessage";
            var res = await client.Post<LoginInformation>(globalData.Operator.ServerUrl, $"WebServices/Operators/Login", data, cancellationToken: token).ConfigureAwait(false);
            client.RequestOptions.Clear();

            return res;
        }
        catch (OperationCanceledException)
        {
            return new LoginInformation();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Login))}");
            throw;
        }
    }

    /// <summary>
    /// Returns the SSO URL string the server sends back, or an empty string on cancellation. The
    /// company is serialized into both the info and the error log entries.
    /// </summary>
    public async Task<string> GetUrlSso(Company data, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetUrlSso))}({data.ToJson()})");

            return await client.Post<string>(globalData.Operator.ServerUrl, $"WebServices/Operators/UrlSSO", data, cancellationToken: token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return string.Empty;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetUrlSso))}({data.ToJson()})");
            throw;
        }
    }

    /// <summary>
    /// Token is the SSO session value, separate from the lowercase cancellation token. It is passed
    /// to Post as the SessionID entry of the dictionary argument with a null body; for example,
    /// Token "abc" goes out as SessionID = abc.
    /// </summary>
    public async Task<LoginInformation> LoginSso(string Token, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(LoginSso))}");

            client.RequestOptions["LoginMessage"] = "LoginMessage";
            var res = await client.Post<LoginInformation>(globalData.Operator.ServerUrl, $"WebServices/Operators/LoginSSO", null, new Dictionary<string, string> { { "SessionID", Token } }, cancellationToken: token).ConfigureAwait(false);
            client.RequestOptions.Clear();

            return res;
        }
        catch (OperationCanceledException)
        {
            return new LoginInformation();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(LoginSso))}");
            throw;
        }
    }

    /// <summary>
    /// Sends the session ID the same way as LoginSso. A cancellation is swallowed, so the caller
    /// cannot tell whether the log-off reached the server.
    /// </summary>
    public async Task LogOff(string SessionID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(LogOff))}");

            await client.Post(globalData.Operator.ServerUrl, $"WebServices/Operators/LogOff", null, new Dictionary<string, string> { { "SessionID", SessionID } }, cancellationToken: token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(LogOff))}");
            throw;
        }
    }

    /// <summary>
    /// A cancellation is swallowed silently, and any other error is logged and rethrown.
    /// </summary>
    public async Task ChangePassword(ClientCommon.WebServiceModels.SystemAdministration.ChangePasswordParams data, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(ChangePassword))}");

            await client.Post(globalData.Operator.ServerUrl, $"WebServices/Operators/ChangePassword", data, cancellationToken: token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ChangePassword))}");
            throw;
        }
    }

    /// <summary>
    /// There is no separate cancellation handler here, so unlike the other calls a cancelled
    /// request is logged as an error and rethrown.
    /// </summary>
    public async Task<OperatorPasswordPolicy> OperatorPasswordPolicy_Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(OperatorPasswordPolicy_Get))}");

            return await client.Get<OperatorPasswordPolicy>(globalData.Operator.ServerUrl, $"WebServices/Operators/PasswordPolicy", cancellationToken: token).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(OperatorPasswordPolicy_Get))}");
            throw;
        }
    }

    /// <summary>
    /// Posts the verification code as the body to the same TFA path that Get_TFA_QrCode reads with
    /// GET. A cancellation returns false, which looks the same as a rejected code.
    /// </summary>
    public async Task<bool> TFA_Verify(string VerificationToken, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(TFA_Verify))}");

            return await client.Post<bool>(globalData.Operator.ServerUrl, $"WebServices/Operators/TFA", VerificationToken, cancellationToken: token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return false;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(TFA_Verify))}");
            throw;
        }
    }

    /// <summary>
    /// Returns the raw bytes the server sends. A cancellation yields an empty array, so callers
    /// should check the length before using the result.
    /// </summary>
    public async Task<byte[]> Get_TFA_QrCode(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Get_TFA_QrCode))}");

            return await client.Get<byte[]>(globalData.Operator.ServerUrl, $"WebServices/Operators/TFA", cancellationToken: token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return [];
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Get_TFA_QrCode))}");
            throw;
        }
    }

    /// <summary>
    /// The client's task is returned without being awaited. The catch blocks therefore see only
    /// exceptions thrown while the request starts. A cancellation or failure during the request
    /// reaches the awaiting caller unlogged and is not turned into an empty list. Add, Update,
    /// Delete, ClearToken and OperatorStartUpgarde behave the same way.
    /// </summary>
    public Task<IEnumerable<Operator>> GetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetList))}");

            return client.Get<IEnumerable<Operator>>(globalData.Operator.ServerUrl, $"WebServices/Operators", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Enumerable.Empty<Operator>());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetList))}");
            throw;
        }
    }

    /// <summary>
    /// Posts the new operator and returns the operator object the server sends back. The whole
    /// operator is serialized into the log.
    /// </summary>
    public Task<Operator> Add(Operator oper, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Add))}({oper.ToJson()})");

            return client.Post<Operator>(globalData.Operator.ServerUrl, $"WebServices/Operators", oper, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(new Operator());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Add))}({oper.ToJson()})");
            throw;
        }
    }

    /// <summary>
    /// The URL carries no ID, unlike Delete's, so whatever identifies the operator travels in the
    /// body.
    /// </summary>
    public Task Update(Operator oper, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Update))}({oper.ToJson()})");

            return client.Put(globalData.Operator.ServerUrl, $"WebServices/Operators", oper, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Update))}({oper.ToJson()})");
            throw;
        }
    }

    /// <summary>
    /// The ID becomes the last path segment; for example, ID 42 gives WebServices/Operators/42.
    /// </summary>
    public Task Delete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Delete))}({ID})");

            return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Operators/{ID}", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Delete))}({ID})");
            throw;
        }
    }

    /// <summary>
    /// PUTs a null body to the operator's TFA path; for example, operator 7 gives
    /// WebServices/Operators/TFA/7.
    /// </summary>
    public Task ClearToken(int OperatorID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(ClearToken))}({OperatorID})");

            return client.Put(globalData.Operator.ServerUrl, $"WebServices/Operators/TFA/{OperatorID}", null);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ClearToken))}({OperatorID})");
            throw;
        }
    }

    /// <summary>
    /// Posts a null body to StartSystemUpgrade and returns no result.
    /// </summary>
    public Task OperatorStartUpgarde(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(OperatorStartUpgarde))}()");

            return client.Post(globalData.Operator.ServerUrl, $"WebServices/Operators/StartSystemUpgrade", null);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(OperatorStartUpgarde))}()");
            throw;
        }
    }
}
