using System.Net.Http.Headers;

namespace GalleLin.ExTasks.SoltaVo;

/// <summary>
/// Sets the Authorization header from the "AuthenticationSchema" and "AuthenticationValue" request options
/// that MgiHelper puts in IHttpClient.RequestOptions before each call.
/// </summary>
public class AuthenticationMessageHeader : DelegatingHandler
{
    public const string SchemaKeyName = "AuthenticationSchema";
    public const string ValueKeyName = "AuthenticationValue";

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // A request without the scheme is sent on without the header.
        request.Properties.TryGetValue(SchemaKeyName, out var schema);
        request.Properties.TryGetValue(ValueKeyName, out var value);
        if (!string.IsNullOrWhiteSpace(schema as string))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue((string)schema!, value as string);
        }
        return base.SendAsync(request, cancellationToken);
    }
}
