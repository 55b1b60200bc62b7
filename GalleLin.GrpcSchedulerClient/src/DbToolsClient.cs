/*
 * Sends a request to a remote gRPC service to find or delete inactive cards from a given date and
 * returns its boolean Result. The single method converts the date into a protobuf Timestamp,
 * awaits the call, and logs and rethrows on failure.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Net.ClientFactory;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.DbTools;
using GalleLin.ServerCommon.Interfaces.DbTools;

namespace GalleLin.GrpcSchedulerClient;
public class DbToolsClient : IDeleteInActiveCards
{
    private readonly ILoggerAdapter<DbToolsClient> logger;
    private readonly DbTools.DbToolsClient client;
    private readonly IMapper mapper;

    public DbToolsClient(ILoggerAdapter<DbToolsClient> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
    {
        this.logger = logger;
        client = grpcClientFactory.CreateClient<DbTools.DbToolsClient>("SC_dbToolsClient");
        this.mapper = mapper;
    }

    public async Task<bool> DeleteCards(int CompanyID, int OperatorID, DateTime FromDate, bool IsDelete)
    {
        try
        {
            // Timestamp.FromDateTime accepts only Utc-kind values. SpecifyKind relabels FromDate
            // as UTC without shifting it, so a local 08:00 is sent as 08:00 UTC. IsDelete is
            // passed through unchanged.
            var request = new DeleteInActiveCardsRequest { CompanyID = CompanyID, OperatorID = OperatorID, FromDate = Timestamp.FromDateTime(DateTime.SpecifyKind(FromDate, DateTimeKind.Utc)), IsDelete = IsDelete };
            var result = await client.DeleteInActiveCardsAsync(request);
            return result.Result;
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(DeleteCards)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }
}
