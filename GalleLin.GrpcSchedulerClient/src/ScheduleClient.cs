/*
 * Tells a remote scheduler service over gRPC about company, schedule and emergency-mode changes.
 * Each notification method builds a small request, awaits the call and ignores the reply. Failures
 * are logged and rethrown through TryGetException. The lifecycle members required by ISchedule do
 * nothing in this client, so starting or stopping it has no effect on the remote service.
 */
using AutoMapper;
using Grpc.Net.ClientFactory;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.Scheduler;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcSchedulerClient;
public class ScheduleClient : ISchedule
{
    private readonly ILoggerAdapter<ScheduleClient> logger;
    private readonly Scheduler.SchedulerClient client;
    private readonly IMapper mapper;

    public ScheduleClient(ILoggerAdapter<ScheduleClient> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
    {
        this.logger = logger;
        // The generated client is created from the configuration named "SC_ScClient".
        client = grpcClientFactory.CreateClient<Scheduler.SchedulerClient>("SC_ScClient");
        this.mapper = mapper;
    }

    public async Task CompanyAdded(int CompanyID)
    {
        try
        {
            await client.CompanyAddedAsync(new CompanyRequest { CompanyID = CompanyID });
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(CompanyAdded)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task CompanyDeleted(int CompanyID)
    {
        try
        {
            await client.CompanyDeletedAsync(new CompanyRequest { CompanyID = CompanyID });
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(CompanyDeleted)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task EmergencyModeChanged(HardwareCommands Command, int CompanyID, int ObjectID, ObjectType ObjectType)
    {
        try
        {
            // Command and ObjectType are sent as their int values, so CommandID carries the
            // numeric value of the HardwareCommands member and both sides must agree on the
            // numbering.
            await client.EmergencyModeChangedAsync(new EmergencyModeRequest { CommandID = (int)Command, CompanyID = CompanyID, ObjectID = ObjectID, ObjectType = (int)ObjectType });
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(EmergencyModeChanged)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task ScheduleChanged(int CompanyID, int ScheduleID)
    {
        try
        {
            // Only the company and schedule IDs are sent, so the receiver has to look up the
            // changed schedule itself.
            await client.ScheduleChangedAsync(new ScheduleRequest { CompanyID = CompanyID, ScheduleID = ScheduleID });
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(ScheduleChanged)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task ScheduleDeleted(int CompanyID, int ScheduleID)
    {
        try
        {
            await client.ScheduleDeletedAsync(new ScheduleRequest { CompanyID = CompanyID, ScheduleID = ScheduleID });
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(ScheduleDeleted)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    #region empty
    /// <summary>
    /// Start returns an already completed task, so a caller that awaits it continues at once with
    /// nothing started.
    /// </summary>
    public Task Start()
    {
        return Task.CompletedTask;
    }

    public Task Stop()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// TimerAction has no body, so any timer that calls it does no work in this client.
    /// </summary>
    public void TimerAction()
    { }
    #endregion
}
