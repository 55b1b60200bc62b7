/*
 * Hosts one in-process CoreWCF service that receives the DSR's event and update callbacks, shared
 * by every caller that opens it. Open and Close count users by integer ID under a single static
 * lock. The first Open stores the handlers and builds and starts a WebApplication with the
 * callback endpoint, and the last Close stops and disposes it. Incoming newEvent and notifyUpdated
 * requests go to the nested DsrCallback, which passes each request to its stored handler and then
 * returns an empty response.
 */
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using GalleLin.AssaAbloyWrapper.DsrCallback;
using CoreWCF;
using CoreWCF.Channels;
using CoreWCF.Configuration;
using CoreWCF.Description;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Headers;
using System.Text.Json;

namespace GalleLin.AssaAbloyWrapper
{
    public class DsrCallbackWrapper
    {

        private static WebApplication _app = null;
        /// <summary>
        /// The IDs currently holding the host open; the host runs exactly while this set is
        /// non-empty.
        /// </summary>
        private static readonly HashSet<int> _dsrSet = new HashSet<int>();

        public void Open(int ID, string bindingUrl, string callbackUrl, Action<newEvent> newEvent, Action<notifyUpdated> _processNotify)
        {
            lock (_lock)
            {
                if (_dsrSet.Count == 0)
                {
                    // Runs only when no host exists, so handlers and URLs given to later Open
                    // calls are ignored until every ID has closed.
                    DsrCallback.Init(newEvent, _processNotify);
                    var builder = WebApplication.CreateBuilder();

                    builder.Services.AddServiceModelServices();
                    builder.Services.AddServiceModelMetadata();
                    builder.Services.AddSingleton<DsrCallback>();
                    _app = builder.Build();
                    _app.UseServiceModel(serviceBuilder =>
                    {
                        serviceBuilder.AddService<DsrCallback>();
                        // No transport or message security, and size and quota limits raised to
                        // Int32.MaxValue so large callback messages are not rejected by the
                        // default limits.
                        var binding = new WSHttpBinding(SecurityMode.None)
                        {
                            MaxBufferPoolSize = Int32.MaxValue,
                            MaxReceivedMessageSize = Int32.MaxValue,
                            ReaderQuotas = { MaxStringContentLength = int.MaxValue, MaxArrayLength = int.MaxValue }
                        };
                        _app.Urls.Add(bindingUrl);
                        serviceBuilder.AddServiceEndpoint<DsrCallback, DsrCallbackInterface>(binding, callbackUrl);

                    });

                    _app.Services.GetRequiredService<ServiceMetadataBehavior>().HttpGetEnabled = true;
                    try
                    {
                        _app.StartAsync().GetAwaiter().GetResult();
                    }
                    catch
                    {
                        // A host that failed to start (e.g. its port is taken) is let go, so the
                        // next Open builds a new one.
                        _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
                        _app = null;
                        throw;
                    }
                }
                // Reached only after a successful start or while the host already runs; a
                // duplicate ID is not counted twice, so one Close releases it.
                _dsrSet.Add(ID);
            }
        }

        static private readonly object _lock = new object();
        public void Close(int ID)
        {
            lock (_lock)
            {
                // An unknown or already closed ID is ignored, and the host stops only when the
                // last ID leaves.
                if (_dsrSet.Remove(ID))
                {
                    if (_dsrSet.Count == 0)
                    {
                        _app?.StopAsync().GetAwaiter().GetResult();
                        _app?.DisposeAsync().AsTask().GetAwaiter().GetResult();
                        _app = null;
                    }
                }
            }
        }

        public static DsrCallbackWrapper Instance => _instance;
        static DsrCallbackWrapper _instance = new DsrCallbackWrapper();



        class DsrCallback : DsrCallbackInterface
        {
            private static Action<newEvent> _processEvent;
            private static Action<notifyUpdated> _processNotify;

            public static void Init(Action<newEvent> newEvent, Action<notifyUpdated> processNotify)
            {
                _processEvent = newEvent;
                _processNotify = processNotify;
            }
            /// <summary>
            /// The handler runs before the response is built, so the DSR's call waits for it, and
            /// an exception from the handler leaves the operation without a response.
            /// </summary>
            public newEventResponse newEvent(newEvent request)
            {
                _processEvent(request);
                return new newEventResponse();
            }

            public notifyUpdatedResponse notifyUpdated(notifyUpdated request)
            {
                _processNotify(request);
                return new notifyUpdatedResponse();
            }
        }
    }
}
