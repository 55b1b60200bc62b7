/*
 * Posts a company description to a remote search endpoint and returns the string it answers with,
 * logging each call by name. A cancelled call yields an empty string; any other failure is logged
 * and then rethrown to the caller.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient
{
    using Helpers = GalleLin.Common.Helpers;
    public class DomainRecognition(ILoggerAdapter<DomainRecognition> logger, IHttpClient client, GlobalData globalData) : IDomainRecognition
    {
        public async Task<string> RecogniseDomain(DomainRecognise company, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this,nameof(RecogniseDomain)));
                return await client.Post<string>(@"https://domainrecognition.example", "SearchCompany", company,
                        timeout: 100,cancellationToken: token)
                    .ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported as an empty result instead of an exception, so callers
                // must treat an empty string as no answer.
                return string.Empty;
            }
            catch (Exception x)
            {
                logger.LogError(x, Helpers.GetFullName(this,nameof(  RecogniseDomain)));
                throw;
            }
        }
    }
}
