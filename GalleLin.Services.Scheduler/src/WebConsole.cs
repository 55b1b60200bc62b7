/*
 * Serves one HTML page over HTTP on localhost. Start opens an HttpListener on the given port and
 * runs a loop on a pool thread that calls getResponseBody afresh for each request. Stop closes the
 * listener, which ends that loop.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// The scheduler's web monitor: answers every GET on http://localhost:{Port}/ with the page
    /// getResponseBody builds.
    /// </summary>
    public class WebConsole : IWebConsole
    {
        private readonly ILoggerAdapter<WebConsole> logger;
        private HttpListener listener;

        public WebConsole(ILoggerAdapter<WebConsole> logger)
        {
            this.logger = logger;
        }

        public void Start(int Port, Func<string> getResponseBody)
        {
            listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{Port}/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener?.IsListening == true)
                {
                    try
                    {
                        var context = await listener.GetContextAsync().ConfigureAwait(false);
                        // The page is rebuilt on every request, so it shows the state at request
                        // time. While the listener still runs, an exception here is logged and the
                        // loop goes on to the next request.
                        var body = Encoding.UTF8.GetBytes(getResponseBody());
                        context.Response.ContentType = "text/html; charset=utf-8";
                        await context.Response.OutputStream.WriteAsync(body).ConfigureAwait(false);
                        context.Response.Close();
                    }
                    catch (Exception ex) when (listener?.IsListening == true)
                    {
                        logger.LogError(ex, nameof(WebConsole));
                    }
                    catch
                    {
                        // Stop nulls the field before closing the listener. The pending
                        // GetContextAsync then fails with the filter above false, so the loop ends
                        // here without logging.
                        break;
                    }
                }
            });
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            l?.Close();
        }
    }
}
