// Stands in for the vendor's door service router (DSR) on loopback: serves /dsr/Management and
// /dsr/AccessControl as SOAP 1.2 with WS-Addressing (the WSHttpBinding 004's clients use, no
// security) through SoapCore, knows a fixed list of access points, records every call it answers,
// and calls the callback services registered with it (DsrCallbackInterface: newEvent, notifyUpdated)
// with a WCF client, as the DSR does. A door command on an access point it does not know is answered
// with a SOAP fault.
using System.Collections.Concurrent;
using System.ServiceModel;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SoapCore;
using Management = GalleLin.AssaAbloyWrapper.Management;
using AccessControl = GalleLin.AssaAbloyWrapper.AccessControl;
using DsrCallback = GalleLin.AssaAbloyWrapper.DsrCallback;

namespace AssaAbloyDsr;

public sealed class Dsr : IDsrManagement, IDsrAccessControl, IAsyncDisposable
{
    public const string Namespace = "http://xml.assaabloy.com/dsr/2.0";

    private readonly Management.AccessPoint[] _AccessPoints;
    private readonly List<string> _Callbacks = new();
    private WebApplication? _App;

    /// <summary>Every call answered, as "operation argument..." (e.g. "unlock 0b6...").</summary>
    public ConcurrentQueue<string> Calls { get; } = new();

    public int Port { get; }

    public Dsr(int port, params Management.AccessPoint[] accessPoints)
    {
        Port = port;
        _AccessPoints = accessPoints;
    }

    /// <summary>The callback URLs registered and not unregistered.</summary>
    public string[] Callbacks
    {
        get { lock (_Callbacks) return _Callbacks.ToArray(); }
    }

    public async Task StartAsync()
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls($"http://127.0.0.1:{Port}");
        builder.Services.AddSoapCore();
        builder.Services.AddSingleton(this);
        _App = builder.Build();
        // Both paths serve the one service object; an operation is found by its SOAP action.
        foreach (var path in new[] { "/dsr/Management", "/dsr/AccessControl" })
        {
            ((IApplicationBuilder)_App).UseSoapEndpoint(typeof(Dsr), options =>
            {
                options.Path = path;
                options.EncoderOptions = new[] { new SoapEncoderOptions { MessageVersion = System.ServiceModel.Channels.MessageVersion.Soap12WSAddressing10 } };
                options.SoapSerializer = SoapSerializer.XmlSerializer;
            });
        }
        await _App.StartAsync();
    }

    /// <summary>Sends a log entry to every registered callback (DsrCallbackInterface.newEvent).</summary>
    public Task NewEventAsync(DsrCallback.LogEntry logEntry) =>
        CallBackAsync(channel => channel.newEvent(new DsrCallback.newEvent { logEntry = logEntry }));

    /// <summary>Sends an access point's new state to every registered callback (notifyUpdated).</summary>
    public Task NotifyUpdatedAsync(DsrCallback.AccessPoint accessPoint) =>
        CallBackAsync(channel => channel.notifyUpdated(new DsrCallback.notifyUpdated { accessPoint = accessPoint }));

    private Task CallBackAsync(Action<DsrCallback.DsrCallbackInterface> call) => Task.Run(() =>
    {
        foreach (var url in Callbacks)
        {
            using var factory = new ChannelFactory<DsrCallback.DsrCallbackInterface>(new WSHttpBinding(SecurityMode.None), new EndpointAddress(url));
            var channel = factory.CreateChannel();
            call(channel);
            ((IClientChannel)channel).Close();
        }
    });

    public Management.registerCallbackResponse registerCallback(Management.registerCallback request)
    {
        Calls.Enqueue("registerCallback " + request.callbackURL);
        lock (_Callbacks)
        {
            if (!_Callbacks.Contains(request.callbackURL))
                _Callbacks.Add(request.callbackURL);
        }
        return new Management.registerCallbackResponse();
    }

    public Management.unRegisterCallbackResponse unRegisterCallback(Management.unRegisterCallback request)
    {
        Calls.Enqueue("unRegisterCallback " + request.callbackURL);
        lock (_Callbacks)
            _Callbacks.Remove(request.callbackURL);
        return new Management.unRegisterCallbackResponse();
    }

    public Management.listAllAccessPointsResponse listAllAccessPoints(Management.listAllAccessPoints request)
    {
        Calls.Enqueue("listAllAccessPoints");
        return new Management.listAllAccessPointsResponse { accessPoints = _AccessPoints };
    }

    public Management.getVersionInfoResponse getVersionInfo(Management.getVersionInfo request)
    {
        Calls.Enqueue("getVersionInfo");
        return new Management.getVersionInfoResponse { versionInfo = new Management.versionInfo() };
    }

    public AccessControl.unlockResponse unlock(AccessControl.unlock request)
    {
        DoorCommand("unlock", request.accessPointId);
        return new AccessControl.unlockResponse();
    }

    public AccessControl.lockResponse @lock(AccessControl.@lock request)
    {
        DoorCommand("lock", request.accessPointId);
        return new AccessControl.lockResponse();
    }

    public AccessControl.resetResponse reset(AccessControl.reset request)
    {
        DoorCommand("reset", request.accessPointId);
        return new AccessControl.resetResponse();
    }

    public AccessControl.pulseOpenResponse pulseOpen(AccessControl.pulseOpen request)
    {
        DoorCommand("pulseOpen", request.accessPointId, request.miliseconds.ToString());
        return new AccessControl.pulseOpenResponse();
    }

    private void DoorCommand(string operation, string accessPointId, string? argument = null)
    {
        Calls.Enqueue(operation + " " + accessPointId + (argument == null ? "" : " " + argument));
        if (!_AccessPoints.Any(a => a.id == accessPointId))
            throw new FaultException("Unknown access point " + accessPointId);
    }

    public async ValueTask DisposeAsync()
    {
        if (_App != null)
            await _App.DisposeAsync();
    }
}
