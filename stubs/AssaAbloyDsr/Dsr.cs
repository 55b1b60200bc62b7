// Stands in for the vendor's door service router (DSR) on loopback: serves /dsr/Management and
// /dsr/AccessControl as SOAP 1.2 with WS-Addressing (the WSHttpBinding GalleLin.AssaAbloyWrapper's clients use, no
// security) through SoapCore, knows a fixed list of access points, records every call it answers,
// and calls the callback services registered with it (DsrCallbackInterface: newEvent, notifyUpdated)
// with a WCF client, as the DSR does. What a download sends (users, authorizations, schedules, day
// periods, day exceptions and their groups, access point modes) it keeps by id, giving an added one
// a new id, and answers the id lists and finds from what it keeps. A command on an access point it
// does not know, or a change to an entity it does not hold, is answered with a SOAP fault.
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
    private readonly Dictionary<string, AccessControl.Entity> _Entities = new();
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
        // This stub answers with a new versionInfo that has no fields set, whereas the vendor's
        // DSR reports its own version details here.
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

    public AccessControl.deviceSpecificCommandResponse deviceSpecificCommand(AccessControl.deviceSpecificCommand request)
    {
        DoorCommand("deviceSpecificCommand", request.accessPointId, request.deviceSpecificCommandType?.commandName);
        return new AccessControl.deviceSpecificCommandResponse();
    }

    public AccessControl.setDateTimeResponse setDateTime(AccessControl.setDateTime request)
    {
        DoorCommand("setDateTime", request.accessPointId);
        return new AccessControl.setDateTimeResponse();
    }

    public AccessControl.reloadAccessPointProvisioningDataResponse reloadAccessPointProvisioningData(AccessControl.reloadAccessPointProvisioningData request)
    {
        DoorCommand("reloadAccessPointProvisioningData", request.accessPointId);
        return new AccessControl.reloadAccessPointProvisioningDataResponse();
    }

    public Management.setAccessPointEndpointParamsResponse setAccessPointEndpointParams(Management.setAccessPointEndpointParams request)
    {
        DoorCommand("setAccessPointEndpointParams", request.accessPointId);
        return new Management.setAccessPointEndpointParamsResponse();
    }

    // Users (a card's credentials)
    public AccessControl.getUserIdsResponse getUserIds(AccessControl.getUserIds request) => new() { entity = Ids<AccessControl.User>("getUserIds") };
    public AccessControl.findUsersResponse findUsers(AccessControl.findUsers request) => new() { users = Find<AccessControl.User>(request.userIds) };
    public AccessControl.addUserResponse addUser(AccessControl.addUser request) => new() { @return = Add("addUser", request.user) };
    public AccessControl.modifyUserResponse modifyUser(AccessControl.modifyUser request) { Modify("modifyUser", request.user); return new(); }
    public AccessControl.removeUserResponse removeUser(AccessControl.removeUser request) { Remove<AccessControl.User>("removeUser", request.userId); return new(); }

    // Authorizations (an access level: its users, access points and schedule)
    public AccessControl.getAuthorizationIdsResponse getAuthorizationIds(AccessControl.getAuthorizationIds request) => new() { entity = Ids<AccessControl.Authorization>("getAuthorizationIds") };
    public AccessControl.findAuthorizationsResponse findAuthorizations(AccessControl.findAuthorizations request) => new() { authorizations = Find<AccessControl.Authorization>(request.authorizationIds) };
    public AccessControl.addAuthorizationResponse addAuthorization(AccessControl.addAuthorization request) => new() { @return = Add("addAuthorization", request.authorization) };
    public AccessControl.modifyAuthorizationResponse modifyAuthorization(AccessControl.modifyAuthorization request) { Modify("modifyAuthorization", request.authorization); return new(); }
    public AccessControl.removeAuthorizationResponse removeAuthorization(AccessControl.removeAuthorization request) { Remove<AccessControl.Authorization>("removeAuthorization", request.authorization); return new(); }

    public AccessControl.removeUsersFromAuthorizationResponse removeUsersFromAuthorization(AccessControl.removeUsersFromAuthorization request)
    {
        var authorization = Get<AccessControl.Authorization>("removeUsersFromAuthorization", request.authorizationId);
        authorization.userId = authorization.userId?.Except(request.userId ?? []).ToArray();
        return new();
    }

    public AccessControl.removeAccessPointsFromAuthorizationResponse removeAccessPointsFromAuthorization(AccessControl.removeAccessPointsFromAuthorization request)
    {
        var authorization = Get<AccessControl.Authorization>("removeAccessPointsFromAuthorization", request.authorizationId);
        authorization.accessPointId = authorization.accessPointId?.Except(request.accessPointId ?? []).ToArray();
        return new();
    }

    // Schedules (a time period: its day periods and day exception groups)
    public AccessControl.getScheduleIdsResponse getScheduleIds(AccessControl.getScheduleIds request) => new() { entity = Ids<AccessControl.Schedule>("getScheduleIds") };
    public AccessControl.findSchedulesResponse findSchedules(AccessControl.findSchedules request) => new() { schedules = Find<AccessControl.Schedule>(request.scheduleIds) };
    public AccessControl.addScheduleResponse addSchedule(AccessControl.addSchedule request) => new() { @return = Add("addSchedule", request.schedule) };
    public AccessControl.modifyScheduleResponse modifySchedule(AccessControl.modifySchedule request) { Modify("modifySchedule", request.schedule); return new(); }
    public AccessControl.removeScheduleResponse removeSchedule(AccessControl.removeSchedule request) { Remove<AccessControl.Schedule>("removeSchedule", request.schedule); return new(); }

    public AccessControl.removeDayPeriodFromScheduleResponse removeDayPeriodFromSchedule(AccessControl.removeDayPeriodFromSchedule request)
    {
        var schedule = Get<AccessControl.Schedule>("removeDayPeriodFromSchedule", request.scheduleId);
        schedule.dayPeriodIds = schedule.dayPeriodIds?.Where(id => id != request.dayPeriodId).ToArray();
        return new();
    }

    public AccessControl.removeDayExceptionGroupFromScheduleResponse removeDayExceptionGroupFromSchedule(AccessControl.removeDayExceptionGroupFromSchedule request)
    {
        var schedule = Get<AccessControl.Schedule>("removeDayExceptionGroupFromSchedule", request.scheduleId);
        schedule.dayExceptionGroupIds = schedule.dayExceptionGroupIds?.Where(id => id != request.dayExceptionGroupId).ToArray();
        return new();
    }

    // Access point modes (a door's mode by schedule)
    public AccessControl.getAccessPointModeIdsResponse getAccessPointModeIds(AccessControl.getAccessPointModeIds request) => new() { entity = Ids<AccessControl.AccessPointMode>("getAccessPointModeIds") };
    public AccessControl.findAccessPointModesResponse findAccessPointModes(AccessControl.findAccessPointModes request) => new() { accessPointModes = Find<AccessControl.AccessPointMode>(request.accessPointModeIds) };
    public AccessControl.addAccessPointModeResponse addAccessPointMode(AccessControl.addAccessPointMode request) => new() { @return = Add("addAccessPointMode", request.accessPointMode) };
    public AccessControl.modifyAccessPointModeResponse modifyAccessPointMode(AccessControl.modifyAccessPointMode request) { Modify("modifyAccessPointMode", request.accessPointMode); return new(); }
    public AccessControl.removeAccessPointModeResponse removeAccessPointMode(AccessControl.removeAccessPointMode request) { Remove<AccessControl.AccessPointMode>("removeAccessPointMode", request.accessPointModeId); return new(); }

    // Day exceptions (holidays) and their groups
    public AccessControl.getDayExceptionIdsResponse getDayExceptionIds(AccessControl.getDayExceptionIds request) => new() { entity = Ids<AccessControl.DayException>("getDayExceptionIds") };
    public AccessControl.findDayExceptionsResponse findDayExceptions(AccessControl.findDayExceptions request) => new() { dayExceptions = Find<AccessControl.DayException>(request.dayExceptionIds) };
    public AccessControl.addDayExceptionResponse addDayException(AccessControl.addDayException request) => new() { @return = Add("addDayException", request.dayException) };
    public AccessControl.modifyDayExceptionResponse modifyDayException(AccessControl.modifyDayException request) { Modify("modifyDayException", request.dayException); return new(); }
    public AccessControl.removeDayExceptionResponse removeDayException(AccessControl.removeDayException request) { Remove<AccessControl.DayException>("removeDayException", request.dayExceptionId); return new(); }

    public AccessControl.getDayExceptionGroupIdsResponse getDayExceptionGroupIds(AccessControl.getDayExceptionGroupIds request) => new() { entity = Ids<AccessControl.DayExceptionGroup>("getDayExceptionGroupIds") };
    public AccessControl.findDayExceptionGroupsResponse findDayExceptionGroups(AccessControl.findDayExceptionGroups request) => new() { dayExceptionGroups = Find<AccessControl.DayExceptionGroup>(request.dayExceptionGroupIds) };
    public AccessControl.addDayExceptionGroupResponse addDayExceptionGroup(AccessControl.addDayExceptionGroup request) => new() { @return = Add("addDayExceptionGroup", request.dayExceptionGroup) };
    public AccessControl.modifyDayExceptionGroupResponse modifyDayExceptionGroup(AccessControl.modifyDayExceptionGroup request) { Modify("modifyDayExceptionGroup", request.dayExceptionGroup); return new(); }
    public AccessControl.removeDayExceptionGroupResponse removeDayExceptionGroup(AccessControl.removeDayExceptionGroup request) { Remove<AccessControl.DayExceptionGroup>("removeDayExceptionGroup", request.dayExceptionGroupId); return new(); }

    public AccessControl.removeDayExceptionFromDayExceptionGroupResponse removeDayExceptionFromDayExceptionGroup(AccessControl.removeDayExceptionFromDayExceptionGroup request)
    {
        var group = Get<AccessControl.DayExceptionGroup>("removeDayExceptionFromDayExceptionGroup", request.dayExceptionGroupId);
        group.dayExceptionIds = group.dayExceptionIds?.Where(id => id != request.dayExceptionId).ToArray();
        return new();
    }

    // Day periods (a time period item: start, end, week days)
    public AccessControl.getDayPeriodIdsResponse getDayPeriodIds(AccessControl.getDayPeriodIds request) => new() { entity = Ids<AccessControl.DayPeriod>("getDayPeriodIds") };
    public AccessControl.findDayPeriodsResponse findDayPeriods(AccessControl.findDayPeriods request) => new() { dayPeriods = Find<AccessControl.DayPeriod>(request.dayPeriodIds) };
    public AccessControl.addDayPeriodResponse addDayPeriod(AccessControl.addDayPeriod request) => new() { @return = Add("addDayPeriod", request.dayPeriod) };
    public AccessControl.modifyDayPeriodResponse modifyDayPeriod(AccessControl.modifyDayPeriod request) { Modify("modifyDayPeriod", request.dayPeriod); return new(); }
    public AccessControl.removeDayPeriodResponse removeDayPeriod(AccessControl.removeDayPeriod request) { Remove<AccessControl.DayPeriod>("removeDayPeriod", request.dayPeriodId); return new(); }

    /// <summary>The entities of a kind the stand-in holds, by id.</summary>
    public T[] Entities<T>() where T : AccessControl.Entity
    {
        lock (_Entities)
            return _Entities.Values.OfType<T>().ToArray();
    }

    private string[] Ids<T>(string operation) where T : AccessControl.Entity
    {
        Calls.Enqueue(operation);
        return Entities<T>().Select(e => e.id).ToArray();
    }

    private T[] Find<T>(string[]? ids) where T : AccessControl.Entity
    {
        Calls.Enqueue("find" + typeof(T).Name + "s " + string.Join(",", ids ?? []));
        return Entities<T>().Where(e => ids?.Contains(e.id) == true).ToArray();
    }

    private T Get<T>(string operation, string id) where T : AccessControl.Entity
    {
        Calls.Enqueue(operation + " " + id);
        lock (_Entities)
        {
            if (id != null && _Entities.TryGetValue(id, out var entity) && entity is T found)
                return found;
        }
        throw new FaultException($"Unknown {typeof(T).Name} {id}");
    }

    /// <summary>Keeps an added entity under a new id (the one it brings if it brings one).</summary>
    private string Add<T>(string operation, T entity) where T : AccessControl.Entity
    {
        if (string.IsNullOrEmpty(entity.id) || entity.id == Guid.Empty.ToString())
            entity.id = Guid.NewGuid().ToString();
        Calls.Enqueue(operation + " " + entity.id);
        lock (_Entities)
            _Entities[entity.id] = entity;
        return entity.id;
    }

    private void Modify<T>(string operation, T entity) where T : AccessControl.Entity
    {
        Get<T>(operation, entity.id);
        lock (_Entities)
            _Entities[entity.id] = entity;
    }

    private void Remove<T>(string operation, string id) where T : AccessControl.Entity
    {
        Get<T>(operation, id);
        lock (_Entities)
            _Entities.Remove(id);
    }

    /// <summary>
    /// In this stub a door command only records the call and faults on an unknown access point id;
    /// no door changes state and no notifyUpdated goes to the callbacks, whereas the vendor's DSR
    /// passes the command on to the lock at that access point.
    /// </summary>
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
