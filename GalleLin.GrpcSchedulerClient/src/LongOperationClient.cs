/*
 * Lets callers record, read, update and clear the progress of a long-running operation held by a
 * remote gRPC service. Each record is addressed by the combination of operation type, company and
 * operator. Callers are expected to add a record, update its percent, error and context as work
 * proceeds, read it back and then remove it, although the client itself enforces no order. All
 * four methods log and rethrow failures in the same way.
 */
using Grpc.Net.ClientFactory;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.LongOperation;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcSchedulerClient;
public class LongOperationClient : ILongOperation
{
    private readonly ILoggerAdapter<LongOperationClient> logger;
    private readonly LongOperation.LongOperationClient client;
    public LongOperationClient(ILoggerAdapter<LongOperationClient> logger, GrpcClientFactory grpcClientFactory)
    {
        this.logger = logger;
        client = grpcClientFactory.CreateClient<LongOperation.LongOperationClient>("SC_longop");
    }

    public async Task AddStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID)
    {
        try
        {
            // The reply carries nothing used here, so awaiting the call only confirms that it
            // completed.
            await client.AddStatusInfoAsync(new AddStatusInfoRequest { CompanyID = CompanyID, OperationType = (int)OperationType, OperatorID = OperatorID });
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(AddStatusInfo)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task<LongOperationInfo?> GetStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID)
    {
        try
        {
            var result = await client.GetStatusInfoAsync(new GetStatusInfoRequest { CompanyID = CompanyID, OperationType = (int)OperationType, OperatorID = OperatorID });
            // A protobuf reply cannot itself be null, so the service signals that no record exists
            // through the IsNull flag, and that case becomes a null result.
            if (result.IsNull)
                return null;
            // The reply fields are copied into a new local LongOperationInfo, and OperationType is
            // cast back from its wire int to the enum.
            return new LongOperationInfo { CompanyID = result.CompanyID, Context = result.Context, Error = result.Error, OperationType = (LongOperationInfo.LongOperationType)result.OperationType, OperatorID = result.OperatorID, Percent = result.Percent };
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(GetStatusInfo)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task RemoveInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID)
    {
        try
        {
            await client.RemoveInfoAsync(new RemoveInfoRequest { CompanyID = CompanyID, OperationType = (int)OperationType, OperatorID = OperatorID });
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(RemoveInfo)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task UpdateStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID, int Percent, string Error, string? context = null)
    {
        try
        {
            // Protobuf string fields reject null, so a missing context is sent as an empty string.
            // Percent is forwarded as given, with no range check here.
            await client.UpdateStatusInfoAsync(new UpdateStatusInfoRequest { CompanyID = CompanyID, OperationType = (int)OperationType, OperatorID = OperatorID, Percent = Percent, Error = Error, Context = context ?? string.Empty });
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(UpdateStatusInfo)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }
}
