using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Xml;
using System.Net.Http.Headers;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.Intercom2N.Interfaces;
using GalleLin.ExTasks.Intercom2N.Models;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ExTasks.Intercom2N.Services;

/// <summary>
/// Intercom2N helper for request and parce data from intercom device.
/// </summary>
public class _2NHelper : I2NHelper
{
    #region Configuration

    private string BaseAddress = string.Empty;
    private NetworkCredential Credential;
    private IServiceProvider serviceProvider;

    /// <summary>
    /// Configure url and credential to access 2N device.
    /// </summary>
    /// <param name="BaseAddress">MANDATORY: The URL of intercom device - http://x.x.x.x.</param>
    /// <param name="Credential">MANDATORY: The intercom device login credential instance.</param>
    /// <param name="serviceProvider">MANDATORY: The service provider used to resolve HTTP clients.</param>
    public void Configure(string BaseAddress, NetworkCredential Credential, IServiceProvider serviceProvider)
    {
        this.BaseAddress = BaseAddress;
        this.Credential = Credential;
        this.serviceProvider = serviceProvider;
    }

    #endregion

    /// <summary>
    /// Get data from intercom device.
    /// </summary>
    /// <typeparam name="T">The type of response model for the requested API function.</typeparam>
    /// <typeparam name="E">The ErrorResponse type.</typeparam>
    /// <exception cref="ExecutionException"></exception>
    public async Task<ResponseResult> GetResponseAsync<T, E>(string RequestEndPoint,
        IDictionary<string, string>? UrlParams = null,
        CancellationToken ct = default)
        where T : _2NResponse
        where E : ErrorResponse
    {
        string Uri = BuildUri(BaseAddress, RequestEndPoint, UrlParams);
        // The scheme, host and port alone identify the device; together with the login they select
        // the named HTTP client, so every endpoint on one device shares one client configuration.
        Uri bsAddress = new Uri(new Uri(Uri).GetLeftPart(UriPartial.Authority));
        int timeOut = 200;
        try
        {
            ResponseResult result = new();
            #region scoped HttpClient
            // The client is resolved from a fresh scope on each call and released with it; the
            // scope must outlive the response, which is why the request is awaited inside it.
            using (IServiceScope scope = serviceProvider.CreateScope())
            {
                var client = scope.ServiceProvider.GetRequiredService<IHttpClient>();
                var httpClientNameHelper = scope.ServiceProvider.GetRequiredService<HttpClientNameHelper>();
                client.ClientName = httpClientNameHelper.GetHttpClientName(
                    new WebServerSettings
                    {
                        Url = bsAddress.ToString(),
                        Login = Credential.UserName,
                        Password = Credential.Password
                    });
            #endregion
            using HttpResponseMessage response = await client.GetAsync(Uri, ct, timeOut).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    // Only JSON bodies are parsed; a JSON body whose success flag is not true
                    // downgrades the result to NotAvailable even though the HTTP status was a
                    // success, so callers must check IsAvailable rather than the status code.
                    if (response.Content.Headers.ContentType?.MediaType?.Contains("application/json") == true)
                    {
                        result.IsAvailable = ResponseResult.ResponseAvailability.Available;
                        result.RawResponseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        ParceResult<T, E>(result, response.Content.Headers.ContentType);
                        if (result.Result?.Success is not true)
                            result.IsAvailable = ResponseResult.ResponseAvailability.NotAvailable;
                    }
                    else if (response.Content.Headers.ContentType?.MediaType?.Contains("application/xml") == true)
                    {
                        result.IsAvailable = ResponseResult.ResponseAvailability.Available;
                        result.RawResponseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        // A success status with any other content type counts as Available with no
                        // raw text and no Result, so callers that cast Result must first check its
                        // type.
                        result.IsAvailable = ResponseResult.ResponseAvailability.Available;
                    }
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    result.IsAvailable = ResponseResult.ResponseAvailability.WrongCredential;
                    result.RawResponseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    ParceResult<T, E>(result, response.Content.Headers.ContentType);
                }
                else
                {
                    result.IsAvailable = ResponseResult.ResponseAvailability.NotAvailable;
                    result.RawResponseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    ParceResult<T, E>(result, response.Content.Headers.ContentType);
                }
            }
            return result;
        }
        catch (TaskCanceledException)
        {
            throw new ExecutionException($"2N device at address {bsAddress} does not response within {timeOut} seconds.");
        }
        catch { throw; }
    }
    /// <summary>
    /// Parses a JSON body in two passes: first as the base type to read the success flag, then as T
    /// on success or as E otherwise. A non-JSON content type leaves Result and ErrorText untouched.
    /// </summary>
    public static void ParceResult<T, E>(ResponseResult result, MediaTypeHeaderValue? ContentType)
        where T : _2NResponse
        where E : ErrorResponse
    {
        if (ContentType?.MediaType?.Contains("application/json") is true)
        {
            // A body that deserializes to null, or lacks a true success flag, is treated as an
            // error and parsed as E.
            if (JsonConvert.DeserializeObject<_2NResponse>(result.RawResponseText)?.Success ?? false)
                result.Result = (_2NResponse?)JsonConvert.DeserializeObject<T>(result.RawResponseText);
            else
            {
                result.Result = (_2NResponse?)JsonConvert.DeserializeObject<E>(result.RawResponseText);
                if (result.Result is not null)
                {
                    // This cast assumes E derives from ErrorResponse, which the constraint
                    // guarantees, and that Error is present in the body.
                    ErrorResponse res = (ErrorResponse)result.Result;
                    // Codes without a case, such as 6, leave ErrorText unset, so only a device
                    // description, if any, is shown.
                    switch (res.Error.Code)
                    {
                        case 1:
                            result.ErrorText = "The requested function is unavailable in this model.";
                            break;
                        case 2:
                            result.ErrorText = "The absolute path specified in the HTTP request does not match any of the HTTP API functions.";
                            break;
                        case 3:
                            result.ErrorText = "The HTTP method used is invalid for the selected function.";
                            break;
                        case 4:
                            result.ErrorText = "The function (service) is disabled. Enable the function on the Services / HTTP API configuration interface page.";
                            break;
                        case 5:
                            result.ErrorText = "The function (service) is subject to licence and available with a licence key only.";
                            break;
                        case 7:
                            result.ErrorText = "HTTPS connection is required.";
                            break;
                        case 8:
                            result.ErrorText = "The authentication method used is invalid for the selected service." +
                                " This error happens when the Digest method is only enabled for the service" +
                                " but the client tries to authenticate via the Basic method.";
                            break;
                        case 9:
                            result.ErrorText = "User authorisation is required for the service access.";
                            break;
                        case 10:
                            result.ErrorText = "The user to be authenticated has insufficient privileges for the function.";
                            break;
                        case 11:
                            result.ErrorText = "The request lacks a mandatory parameter.";
                            break;
                        case 12:
                            result.ErrorText = "A parameter value is invalid.";
                            break;
                        case 13:
                            result.ErrorText = "The parameter data exceed the acceptable limit.";
                            break;
                        case 14:
                            result.ErrorText = "An unspecified error occurred during request processing.";
                            break;
                        case 15:
                            result.ErrorText = "The required data are not available on the server.";
                            break;
                    }
                    // A device description is placed before the generic text, except for code 14,
                    // where the generic text says nothing and the description replaces it.
                    if (!string.IsNullOrWhiteSpace(res.Error.Description))
                    {
                        if (res.Error.Code == 14)
                            result.ErrorText = res.Error.Description;
                        else
                            result.ErrorText = res.Error.Description + " " + result.ErrorText;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Joins the base address and endpoint into one absolute URI. Null keys or values are dropped
    /// before the query is encoded, and any query already in the endpoint is moved into
    /// UriBuilder.Query.
    /// </summary>
    private string BuildUri(string BaseAddress, string RequestEndPoint,
            IDictionary<string, string>? UrlParams = null)
    {
        if (UrlParams is not null)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in UrlParams)
                if (kvp.Key is not null && kvp.Value is not null)
                    p.Add(kvp.Key, kvp.Value);
            RequestEndPoint = AddQueryString(RequestEndPoint, p);
        }
        int index = RequestEndPoint.IndexOf('?');
        bool hasParams = index != -1;
        // Trailing slashes are trimmed so the base parses cleanly; a bare host then yields Path
        // "/", whose length of 1 suppresses the extra separator below.
        UriBuilder uriBuilder = new UriBuilder(new Uri(BaseAddress.Trim("/".ToCharArray())));
        if (RequestEndPoint.StartsWith(uriBuilder.Path, StringComparison.InvariantCultureIgnoreCase))
            uriBuilder.Path = string.Empty;
        if (hasParams)
        {
            uriBuilder.Path += (uriBuilder.Path.Length == 1 ? string.Empty : "/") + RequestEndPoint.Substring(0, index).Trim("/".ToCharArray());
            uriBuilder.Query = RequestEndPoint.Substring(index + 1);
        }
        else
        {
            uriBuilder.Path += (uriBuilder.Path.Length == 1 ? string.Empty : "/") + RequestEndPoint.Trim("/".ToCharArray());
        }
        return uriBuilder.ToString();
    }

    /// <summary>
    /// Appends each pair as URL-encoded key=value, using '?' for the first pair only when no query
    /// is present yet, and keeps any fragment at the end. Example: "/a#x" with {id: 3} becomes
    /// "/a?id=3#x".
    /// </summary>
    private static string AddQueryString(string uri, IDictionary<string, string> queryString)
    {
        if (uri == null) { throw new ArgumentNullException("uri"); }
        if (queryString == null) { throw new ArgumentNullException("queryString"); }

        var anchorIndex = uri.IndexOf('#');
        var uriToBeAppended = uri;
        var anchorText = String.Empty;
        // If there is an anchor, then the query string must be inserted before its first occurance.
        if (anchorIndex != -1)
        {
            anchorText = uri.Substring(anchorIndex);
            uriToBeAppended = uri.Substring(0, anchorIndex);
        }

        var queryIndex = uriToBeAppended.IndexOf('?');
        var hasQuery = queryIndex != -1;

        var sb = new StringBuilder();
        sb.Append(uriToBeAppended);
        foreach (var parameter in queryString)
        {
            sb.Append(hasQuery ? '&' : '?');
            sb.Append(System.Text.Encodings.Web.UrlEncoder.Default.Encode(parameter.Key));
            sb.Append('=');
            sb.Append(System.Text.Encodings.Web.UrlEncoder.Default.Encode(parameter.Value));
            hasQuery = true;
        }
        sb.Append(anchorText);

        return sb.ToString();
    }
    /// <summary>
    /// Perform a call api/system/info to check the availability of the 2N device. 
    /// </summary>
    /// <param name="ct">Canellation token</param>
    /// <returns>Result or empty result if device is not available.</returns>
    public async Task<SystemInfo?> GetSystemInfoAsync(CancellationToken ct = default)
    {
        try
        {
            ResponseResult r = await GetResponseAsync<SystemInfo, ErrorResponse>("/api/system/info", null, ct).ConfigureAwait(false);
            return r.IsAvailable == ResponseResult.ResponseAvailability.Available ? r.Result as SystemInfo : null;
        }
        catch { throw; }
    }
    /// <summary>
    /// Perform a call to 2N device with an user credential to veriffy its access permission.
    /// </summary>
    /// <returns>True if access is permited otherwise false.</returns>
    public async Task<bool> VerifyCredential(CancellationToken ct = default)
    {
        try
        {
            // The camera caps endpoint needs authentication, so a call that returns Available
            // shows the credential is accepted; WrongCredential and other failures both yield
            // false.
            ResponseResult r = await GetResponseAsync<SystemInfo, ErrorResponse>("/api/camera/caps", null, ct).ConfigureAwait(false);
            return r.IsAvailable == ResponseResult.ResponseAvailability.Available ? true : false;
        }
        catch { throw; }
    }

    /// <summary>
    /// Gets configuration of the 2N Intercom device
    /// </summary>
    public async Task<ResponseResult> GetConfigurationAsync(CancellationToken ct = default)
    {
        try
        {
            return await GetResponseAsync<Configuration, ErrorResponse>("/api/config", null, ct).ConfigureAwait(false);
        }
        catch { throw; }
    }
    /// <summary>
    /// Gets users from 2N Intercom device
    /// </summary>
    public async Task<_2NResponse> GetUsersAsync(CancellationToken ct = default)
    {
        try
        {
            Dictionary<Guid, string> users = new Dictionary<Guid, string>();
            ResponseResult r = await GetConfigurationAsync(ct).ConfigureAwait(false);
            if (r.IsAvailable != ResponseResult.ResponseAvailability.Available)
            {
                // On failure Result is normally an ErrorResponse; a non-JSON error body leaves it
                // null, so an empty one is built instead.
                ErrorResponse er = r.Result as ErrorResponse ?? new ErrorResponse();
                er.Error.Description = r.ErrorText;
                return er;
            }

            // The configuration is read as XML from RawResponseText, which is only filled when the
            // device answers with an XML or JSON content type.
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(r.RawResponseText);
            XmlNodeList? usersNodes = xdoc.DocumentElement?.SelectNodes("./Directory/User");
            if (usersNodes is not null)
                foreach (XmlElement user in usersNodes)
                {
                    // Entries with a missing or unparsable Uuid are skipped; a duplicate Uuid
                    // makes Add throw.
                    if (Guid.TryParse(user["Uuid"]?.InnerText, out var userGuid))
                    {
                        string userName = user["Name"]?.InnerText ?? string.Empty;
                        // A Buttons value of exactly "1" marks the user by prefixing "##$$@@" to
                        // the name, so consumers must strip or test that prefix.
                        if (user["Buttons"] is not null)
                            if (user["Buttons"]?.InnerText == "1")
                                userName = "##$$@@" + userName;
                        users.Add(userGuid, userName);
                    }
                }
            return new UsersResponse { Success = true, Result = users };
        }
        catch { throw; }
    }
    /// <summary>
    /// Creates new log subscription. The subscription lifetime can be restricted with timeout 
    /// and the list of logs returned per one API call (pull) with filter.
    /// Subscription creation is limited to 5 concurrent sessions.
    /// </summary>
    /// <param name="TimeoutToRelease">The timeout in senconds that pauses communication from the device for automatic destruction of the session and log releasing.
    /// This timeout also restricts the lenght of the attribute timeout.</param>
    /// <param name="filter">The list of logs type to pull from device. Null = no filter set.</param>
    /// <param name="ct">Cancellation token.</param>
    public async Task<_2NResponse> LogSubscribe(string[]? filter = null,
        uint TimeoutToRelease = 3600,
        CancellationToken ct = default)
    {
        try
        {
            // The duration parameter is always sent and defaults to 3600 seconds; the filter is
            // sent only when it has at least one entry, joined with commas.
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("duration", TimeoutToRelease.ToString());
            if (filter?.Length > 0)
                p.Add("filter", string.Join(",", filter));
            ResponseResult r = await GetResponseAsync<LogSubscribeResponse, ErrorResponse>("/api/log/subscribe", p, ct).ConfigureAwait(false);
            if (r.IsAvailable == ResponseResult.ResponseAvailability.Available)
                return (LogSubscribeResponse)r.Result;
            // As elsewhere, a failed call returns the parsed ErrorResponse with the composed error
            // text copied into its Description.
            ErrorResponse er = r.Result as ErrorResponse ?? new ErrorResponse();
            er.Error.Description = r.ErrorText;
            return er;
        }
        catch { throw; }
    }
    /// <summary>
    /// Closes an existing log subscription.
    /// </summary>
    /// <param name="LogID">Log identifiaction number of the subscription.</param>
    /// <param name="ct">Cancellation token.</param>
    public async Task<bool> LogUnsubscribe(int LogID, CancellationToken ct = default)
    {
        try
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("id", LogID.ToString());
            ResponseResult r = await GetResponseAsync<_2NResponse, ErrorResponse>("/api/log/unsubscribe", p, ct).ConfigureAwait(false);
            return r.IsAvailable == ResponseResult.ResponseAvailability.Available;
        }
        catch { throw; }
    }
    /// <summary>
    /// Reads list of logs created after the previous API call of the subscription.
    /// </summary>
    /// <param name="LogID">Log identifiaction number of the subscription.</param>
    /// <param name="Timeout">LogEmpty response is returned after timeout in accordance with the specified value while no logs to pull exists. 
    /// If any value of the unsigned integer type less than or equal to the timeout attribute of the subscription is specified and a pull timeout occurs, 
    /// the response is the LogEmpty message but not the error 5 CountExceeded message. 
    /// If zero or no value is specified, the server returns the response immediately whether any logs to pull have been detected or not</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>EventsResponse if success, ErrorResponse if error.</returns>
    public async Task<_2NResponse> ReadLogs(long LogID, uint Timeout = 30, CancellationToken ct = default)
    {
        try
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            // Timeout is sent as given; zero asks the device to answer at once, and larger values
            // keep the request open, so it must stay within the request timeout of the HTTP call.
            p.Add("id", LogID.ToString());
            p.Add("timeout", Timeout.ToString());
            ResponseResult r = await GetResponseAsync<EventsResponse, ErrorResponse>("/api/log/pull", p, ct).ConfigureAwait(false);
            if (r.IsAvailable == ResponseResult.ResponseAvailability.Available)
                return (EventsResponse)r.Result;
            ErrorResponse er = r.Result as ErrorResponse ?? new ErrorResponse();
            er.Error.Description = r.ErrorText;
            return er;
        }
        catch { throw; }
    }


    /// <summary>
    /// Perform a call api/config method PUT that will upload xml file to the 2N intercom devise. 
    /// </summary>
    /// <param name="ConfigurationFileName">The name of file in xml format with content of configuration.</param>
    /// <param name="DeviceID">Card reader ID.</param>
    /// <param name="ct">Canellation token</param>
    /// <returns>The result of operation.</returns>
    public async Task<ResponseResult> UpdateCardholderConfiguration(string ConfigurationFileName, int DeviceID, CancellationToken ct = default)
    {
        ResponseResult result = new();
        int timeOut = 200;
        try
        {


            string Uri = BuildUri(BaseAddress, "/api/config", null);
            Uri bsAddress = new Uri(new Uri(Uri).GetLeftPart(UriPartial.Authority));

            // The file is read fully as text, honouring a byte order mark and falling back to
            // UTF-8, and sent as one form-data part named blob-cfg with file name config.xml.
            using var inputFileStream = new FileStream(ConfigurationFileName, FileMode.Open, FileAccess.Read);
            using (var source = new StreamReader(inputFileStream, Encoding.UTF8, true))
            {
                string strContentFile = await source.ReadToEndAsync().ConfigureAwait(false);
                using var streamContent = new StringContent(strContentFile);
                streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
                streamContent.Headers.ContentDisposition.Name = "\"blob-cfg\"";
                streamContent.Headers.ContentDisposition.FileName = "\"config.xml\"";

                streamContent.Headers.ContentType = new MediaTypeHeaderValue("application/xml");

                ////Create MultipartFormDataContent which must be used for upload content
                string bound = Guid.NewGuid().ToString();
                MultipartFormDataContent formData = new MultipartFormDataContent(bound);
                // The Content-Type header is replaced with one carrying the boundary unquoted,
                // since the default header from MultipartFormDataContent quotes it.
                formData.Headers.Remove("Content-Type");
                formData.Headers.TryAddWithoutValidation(
                    "Content-Type", "multipart/form-data; boundary=" + bound);

                formData.Add(streamContent);

                #region scoped HttpClient
                using (IServiceScope scope = serviceProvider.CreateScope())
                {
                    var client = scope.ServiceProvider.GetRequiredService<IHttpClient>();
                    var httpClientNameHelper = scope.ServiceProvider.GetRequiredService<HttpClientNameHelper>();
                    client.ClientName = httpClientNameHelper.GetHttpClientName(
                        new WebServerSettings
                        {
                            Url = bsAddress.ToString(),
                            Login = Credential.UserName,
                            Password = Credential.Password
                        });
                #endregion

                using HttpResponseMessage response = await client.PutAsync(Uri, formData, ct, timeOut).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        // Unlike the GET path, an XML success body is neither read nor stored
                        // here; only JSON is inspected, and a false success flag downgrades the
                        // result to NotAvailable.
                        if (response.Content.Headers.ContentType?.MediaType?.Contains("application/json") == true)
                        {
                            result.IsAvailable = ResponseResult.ResponseAvailability.Available;
                            result.RawResponseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            ParceResult<_2NResponse, ErrorResponse>(result, response.Content.Headers.ContentType);
                            if (result.Result?.Success is not true)
                                result.IsAvailable = ResponseResult.ResponseAvailability.NotAvailable;
                        }
                        else
                        {
                            result.IsAvailable = ResponseResult.ResponseAvailability.Available;
                        }
                    }
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        result.IsAvailable = ResponseResult.ResponseAvailability.WrongCredential;
                        result.RawResponseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        ParceResult<_2NResponse, ErrorResponse>(result, response.Content.Headers.ContentType);
                    }
                    else
                    {
                        result.IsAvailable = ResponseResult.ResponseAvailability.NotAvailable;
                        result.RawResponseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        ParceResult<_2NResponse, ErrorResponse>(result, response.Content.Headers.ContentType);
                    }
                }
            }
        }
        catch (TaskCanceledException)
        {
            // The message uses the configured base address, not the authority used for the
            // request, so it may include a path.
            throw new ExecutionException($"2N device at address {BaseAddress} does not response within {timeOut} seconds.");
        }
        catch { throw; }
        return result;
    }
    /// <summary>
    /// Gets camera capabilities of the 2N intercom device. 
    /// </summary>
    /// <param name="ct">Canellation token</param>
    /// <returns>The result of operation.</returns>
    public async Task<CameraCaps?> GetCameraInfo(CancellationToken ct = default)
    {
        try
        {
            ResponseResult r = await GetResponseAsync<CameraCaps, ErrorResponse>("/api/camera/caps", null, ct).ConfigureAwait(false);
            return r.IsAvailable == ResponseResult.ResponseAvailability.Available ? r.Result as CameraCaps : null;
        }
        catch { throw; }
    }
}
