/*
 * Exposes tracking of long-running operations over gRPC: callers add a status entry, update its
 * percent, error and context, read it back, and remove it. Every call identifies the entry by the
 * same three values: the operation type cast from the request's integer, the company ID and the
 * operator ID. These are passed to the single ILongOperation injected in the constructor, which
 * all four handlers share. Each handler logs the request as JSON and logs and rethrows any
 * exception.
 */
using Google.Protobuf.WellKnownTypes;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.LongOperation;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcScheduler;

public class LongOperation(ILoggerAdapter<LongOperation> logger, ILongOperation longOperation)
    : Grpc.LongOperation.LongOperation.LongOperationBase
{
    private readonly ILoggerAdapter<LongOperation> logger = logger;
    /// <summary>
    /// This instance is held for the life of this object rather than resolved on each call, so
    /// every handler of one instance works with the same ILongOperation.
    /// </summary>
    private readonly ILongOperation longOperation = longOperation;

    public override async Task<Empty> AddStatusInfo(AddStatusInfoRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            await longOperation.AddStatusInfo((Common.LongOperationInfo.LongOperationType)request.OperationType, request.CompanyID, request.OperatorID);
            return new Empty();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Common.Helpers.GetMethodFullName(this));
            throw;
        }
    }
    public override async Task<GetStatusInfoResponse> GetStatusInfo(GetStatusInfoRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            var si = await longOperation.GetStatusInfo((Common.LongOperationInfo.LongOperationType)request.OperationType, request.CompanyID, request.OperatorID);
            // A protobuf message cannot be null, so a missing entry is reported through IsNull,
            // with every other field left at its default. Callers can tell a missing entry from
            // one whose values are all zero only by checking IsNull.
            if (si == null)
            {
                return new GetStatusInfoResponse { IsNull = true };
            }
            else
            {
                // OperationType goes back out as the enum's integer value, the reverse of the cast
                // applied to incoming requests.
                return new GetStatusInfoResponse
                {
                    CompanyID = si.CompanyID,
                    OperatorID = si.OperatorID,
                    OperationType = (int)si.OperationType,
                    Percent = si.Percent,
                    Error = si.Error,
                    Context = si.Context
                };
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Common.Helpers.GetMethodFullName(this));
            throw;
        }
    }
    public override async Task<Empty> RemoveInfo(RemoveInfoRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            await longOperation.RemoveInfo((Common.LongOperationInfo.LongOperationType)request.OperationType, request.CompanyID, request.OperatorID);
            return new Empty();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Common.Helpers.GetMethodFullName(this));
            throw;
        }
    }
    public override async Task<Empty> UpdateStatusInfo(UpdateStatusInfoRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // Percent, Error and Context are passed on as received, with no range check on Percent
            // here.
            await longOperation.UpdateStatusInfo((Common.LongOperationInfo.LongOperationType)request.OperationType, request.CompanyID, request.OperatorID,
                request.Percent, request.Error, request.Context);
            return new Empty();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Common.Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
