/*
 * Adjusts the HttpClientFactory options for a named HTTP client.
 */
using Microsoft.Extensions.Http;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IHttpClientFactoryConfigurator
    {
        void Configure(string httpClientName, HttpClientFactoryOptions options);
    }
}
