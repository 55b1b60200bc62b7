/*
 * Asks a remote gRPC service to produce historical log reports and returns its boolean Result.
 * Each of the three methods converts its start and end times to UTC protobuf Timestamps. Each
 * copies filter values into the request, turning enums into ints and filling repeated fields after
 * construction, and passes along the web base path. Each then awaits the call. Errors are logged
 * and rethrown in the same way in every method.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Net.ClientFactory;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.HistoricalLog;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcSchedulerClient;
public class HistoricalLogClient : IHistoricalLog
{
    private readonly ILoggerAdapter<HistoricalLogClient> logger;
    private readonly HistoricalLog.HistoricalLogClient client;
    public HistoricalLogClient(ILoggerAdapter<HistoricalLogClient> logger, GrpcClientFactory grpcClientFactory)
    {
        this.logger = logger;
        // The generated client is created from the configuration named "SC_hislog".
        client = grpcClientFactory.CreateClient<HistoricalLog.HistoricalLogClient>("SC_hislog");
    }

    public async Task<bool> GetHistoricalByObjectLog(int companyID, int operatorID, DateTime StartTime, DateTime EndTime, ObjectType ObjectTypeID, int ObjectID, string webBasePath)
    {
        try
        {
            if (StartTime.Kind == DateTimeKind.Unspecified)
                DateTime.SpecifyKind(StartTime, DateTimeKind.Local);

            if (EndTime.Kind == DateTimeKind.Unspecified)
                DateTime.SpecifyKind(EndTime, DateTimeKind.Local);

            // ToUniversalTime treats Unspecified values as local time and returns a Utc-kind
            // value, which Timestamp.FromDateTime requires. For example, with a UTC+2 local offset
            // a 10:00 StartTime is sent as 08:00Z, while a value already of Utc kind is sent
            // unchanged.
            var request = new GetHistoricalByObjectLogRequest { CompanyID = companyID, OperatorID = operatorID, StartTime = Timestamp.FromDateTime(StartTime.ToUniversalTime()), EndTime = Timestamp.FromDateTime(EndTime.ToUniversalTime()), ObjectTypeID = (int)ObjectTypeID, ObjectID = ObjectID, WebBasePath = webBasePath };
            var result = await client.GetHistoricalByObjectLogAsync(request);
            return result.Result;
        }
        catch (Exception ex)
        {
            // The logged and thrown exception is whatever TryGetException returns, not necessarily
            // ex.
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(GetHistoricalByObjectLog)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task<bool> GetHistoricalLog(int companyID, int operatorID, DateTime StartTime, DateTime EndTime, ViewHistoricalLogRecordsType ViewRecordsType, string TextFilter, List<FilterCategory> SelectedCategories, string webBasePath)
    {
        try
        {
            if (StartTime.Kind == DateTimeKind.Unspecified)
                DateTime.SpecifyKind(StartTime, DateTimeKind.Local);

            if (EndTime.Kind == DateTimeKind.Unspecified)
                DateTime.SpecifyKind(EndTime, DateTimeKind.Local);

            var request = new GetHistoricalLogRequest { CompanyID = companyID, OperatorID = operatorID, StartTime = Timestamp.FromDateTime(StartTime.ToUniversalTime()), EndTime = Timestamp.FromDateTime(EndTime.ToUniversalTime()), ViewRecordsType = (int)ViewRecordsType, TextFilter = TextFilter, WebBasePath = webBasePath };
            // Each selected category goes over the wire as its int value. SelectedCategories must
            // not be null, because Select would throw on a null source.
            request.SelectedCategories.AddRange(SelectedCategories.Select(x => (int)x));
            var result = await client.GetHistoricalLogAsync(request);
            return result.Result;
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(GetHistoricalLog)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task<bool> rpt_OperatorHistoryByDate(int CompanyID, int OperatorID, DateTime StartTime, DateTime EndTime, IEnumerable<int> Operators, string webBasePath)
    {
        try
        {
            if (StartTime.Kind == DateTimeKind.Unspecified)
                DateTime.SpecifyKind(StartTime, DateTimeKind.Local);

            if (EndTime.Kind == DateTimeKind.Unspecified)
                DateTime.SpecifyKind(EndTime, DateTimeKind.Local);

            var request = new rpt_OperatorHistoryByDateRequest { CompanyID = CompanyID, OperatorID = OperatorID, StartTime = Timestamp.FromDateTime(StartTime.ToUniversalTime()), EndTime = Timestamp.FromDateTime(EndTime.ToUniversalTime()), WebBasePath = webBasePath };
            // The operator IDs are copied into the repeated field as given. Duplicates are kept
            // and no ordering is applied.
            request.Operators.AddRange(Operators);
            var result = await client.rpt_OperatorHistoryByDateAsync(request);
            return result.Result;
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(rpt_OperatorHistoryByDate)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }
}
