/*
 * Copies an X-Tableau-Auth value from the request's Properties bag into a request header, skips
 * null, empty or whitespace values, then passes the request to the inner handler.
 */
namespace GalleLin.ExTasks.Tableau.Services;

public class AuthMessageHeader : DelegatingHandler
{
  public const string AuthHeaderName = "X-Tableau-Auth";

  protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
  {
    request.Properties.TryGetValue(AuthHeaderName, out var AuthValue);

    if(!string.IsNullOrWhiteSpace(AuthValue as string))
    {
      request.Headers.Add(AuthHeaderName, (string?) AuthValue);
    }
    return base.SendAsync(request, cancellationToken);
  }
}
