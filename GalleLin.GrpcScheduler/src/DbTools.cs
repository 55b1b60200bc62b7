/*
 * Exposes deletion of inactive cards as a gRPC call. It logs the request, passes it to
 * IDeleteInActiveCards, returns the boolean result, and logs and rethrows any exception.
 */
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.DbTools;
using GalleLin.ServerCommon.Interfaces.DbTools;


namespace GalleLin.GrpcScheduler;

public class DbTools(ILoggerAdapter<DbTools> logger, IServiceProvider serviceProvider)
    : Grpc.DbTools.DbTools.DbToolsBase
{
    private readonly ILoggerAdapter<DbTools> logger = logger;
    private readonly IServiceProvider serviceProvider = serviceProvider;

    public override async Task<BooleanResponse> DeleteInActiveCards(DeleteInActiveCardsRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // GetRequiredService throws when no IDeleteInActiveCards is registered, and that
            // exception takes the same log-and-rethrow path. FromDate becomes a UTC DateTime with
            // no local-time conversion.
            var result = await serviceProvider.GetRequiredService<IDeleteInActiveCards>().DeleteCards(request.CompanyID,
                 request.OperatorID, request.FromDate.ToDateTime(), request.IsDelete);

            return new BooleanResponse { Result = result };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Common.Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
