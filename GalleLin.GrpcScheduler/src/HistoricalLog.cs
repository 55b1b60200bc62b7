/*
 * Exposes three historical-log report requests over gRPC. Each one logs the request, resolves
 * IHistoricalLog for that call, converts the message into typed arguments and returns the
 * service's boolean result. All three convert the start and end Timestamps from UTC to the
 * server's local time before the call, and all pass WebBasePath through unchanged. Exceptions are
 * logged with the method name and rethrown.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.HistoricalLog;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcScheduler;

public class HistoricalLog(ILoggerAdapter<HistoricalLog> logger, IServiceProvider serviceProvider)
    : Grpc.HistoricalLog.HistoricalLog.HistoricalLogBase
{
    private readonly ILoggerAdapter<HistoricalLog> logger = logger;
    private readonly IServiceProvider serviceProvider = serviceProvider;

    public override async Task<BooleanResponse> GetHistoricalLog(GetHistoricalLogRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            var service = serviceProvider.GetService<IHistoricalLog>();
            // ToDateTime gives a UTC DateTime and ToLocalTime shifts it by the server's time zone.
            // For example, a 12:00 UTC start on a server at UTC+2 reaches the service as 14:00
            // local. Selected categories are cast one at a time to FilterCategory in request
            // order, with no check that each value is a defined member.
            var result = await  service.GetHistoricalLog(
                request.CompanyID,
                request.OperatorID,
                request.StartTime.ToDateTime().ToLocalTime(),
                request.EndTime.ToDateTime().ToLocalTime(),
                (ViewHistoricalLogRecordsType)request.ViewRecordsType,
                request.TextFilter,
                new List<FilterCategory>(request.SelectedCategories.Select(x => (FilterCategory)x)),
                request.WebBasePath);
            return new BooleanResponse { Result = result };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }

    public override async Task<BooleanResponse> GetHistoricalByObjectLog(GetHistoricalByObjectLogRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            var service = serviceProvider.GetService<IHistoricalLog>();
            // ObjectTypeID is cast to ObjectType without validation, so an undefined id passes
            // through as a raw enum value.
            var result = await service.GetHistoricalByObjectLog(
                request.CompanyID,
                request.OperatorID,
                request.StartTime.ToDateTime().ToLocalTime(),
                request.EndTime.ToDateTime().ToLocalTime(),
                (ObjectType)request.ObjectTypeID,
                request.ObjectID,
                request.WebBasePath);
            return new BooleanResponse { Result = result };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }

    public override async Task<BooleanResponse> rpt_OperatorHistoryByDate(rpt_OperatorHistoryByDateRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            var service = serviceProvider.GetService<IHistoricalLog>();
            // Operators is copied into a new array before the call, so the service gets its own
            // array rather than the request's repeated field.
            var result = await service.rpt_OperatorHistoryByDate(
                request.CompanyID,
                request.OperatorID,
                request.StartTime.ToDateTime().ToLocalTime(),
                request.EndTime.ToDateTime().ToLocalTime(),
                request.Operators.ToArray(),
                request.WebBasePath);
            return new BooleanResponse { Result = result };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
