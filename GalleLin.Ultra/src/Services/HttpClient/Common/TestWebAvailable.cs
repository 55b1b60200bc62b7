/*
 * Probes whether the operator server answers by calling WebServices/Tools repeatedly until a reply
 * arrives, the given TimeOut elapses or the caller cancels. It returns the boolean the server
 * sends, or false if no reply came in time.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Common
{
    using Helpers = GalleLin.Common.Helpers;
    public class TestWebAvailable : ITestWebAvailable
    {
        private readonly ILoggerAdapter<TestWebAvailable> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public TestWebAvailable(ILoggerAdapter<TestWebAvailable> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public async Task<bool> Test(TimeSpan TimeOut, CancellationToken token = default)
        {
            bool Available = false;

            logger.LogInformation(Helpers.GetFullName(this, nameof(Test)) + $"({TimeOut})");
            // The timeout source and the caller's token are linked so that either one stops the
            // loop; both are disposed when Test returns.
            using var TimeOutTokenSource = new CancellationTokenSource(TimeOut);
            using var mergedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(TimeOutTokenSource.Token, token);
            while (true)
            {
                // Every exception, including cancellation, is swallowed by the empty catch, and
                // the request is retried at once with no delay.
                try
                {
                    // This check is the only exit besides a reply; without it the catch-all would
                    // keep retrying after cancellation.
                    if (mergedTokenSource.Token.IsCancellationRequested)
                        break;
                    // The timeout argument gets TimeOut's whole seconds, e.g. 5.7 seconds gives 5.
                    // A reply of false also ends the loop; only exceptions cause another attempt.
                    Available = await client.Get<bool>(globalData.Operator.ServerUrl, "WebServices/Tools", cancellationToken: mergedTokenSource.Token, timeout: (int)TimeOut.TotalSeconds).ConfigureAwait(false);
                    break;
                }
                catch
                {
                }
            }
            return Available;
        }
    }
}
