/*
 * Exposes cardholder import, export and delete-from-file as gRPC calls. Each call logs the
 * request, turns the protobuf message into the arguments of ICardholderImportExport, and returns
 * that service's boolean result. Integer format and rule fields are cast straight to Common enums.
 * Each repeated field map is converted one element at a time to the server-side CardholderFieldMap
 * through the injected AutoMapper instance. The service is resolved from the provider on every
 * call, and any exception is logged with the method name and rethrown.
 */
using AutoMapper;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.CardholderImportExport;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using CardholderFieldMap = GalleLin.ServerCommon.Models.CardholderFieldMap;

namespace GalleLin.GrpcScheduler;

public class CardholderImportExport(ILoggerAdapter<CardholderImportExport> logger, IMapper mapper, IServiceProvider serviceProvider)
    : Grpc.CardholderImportExport.CardholderImportExport.CardholderImportExportBase
{
    private readonly ILoggerAdapter<CardholderImportExport> logger = logger;
    private readonly IMapper mapper = mapper;
    private readonly IServiceProvider serviceProvider = serviceProvider;

    public override async Task<BooleanResponse> CardholderImport(CardholderImportRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // Enum casts do not validate, so an integer with no matching ImportFormat or
            // ImportRules member is passed on as that raw value. The mapped field list keeps the
            // request's order, so the nth mapped entry comes from the nth request field.
            var result = await serviceProvider.GetService<ICardholderImportExport>().CardholderImport(
                request.CompanyID, 
                request.OperatorID, 
                (Common.ExportFileFormat)request.ImportFormat, 
                (Common.ImportRules)request.ImportRules, 
                request.HeaderIncluded,
                request.FilePath,
                new List<CardholderFieldMap>(request.Fields.Select(x => mapper.Map<CardholderFieldMap>(x))), 
                request.ImportNewDropDownEntries,
                request.DontReplaceAccessLevel);
            return new BooleanResponse { Result = result};
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Common.Helpers.GetMethodFullName(this));
            throw;
        }
    }
    public override async Task<BooleanResponse> CardholdersExport(CardholdersExportRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            var cho = serviceProvider.GetService<ICardholderImportExport>();
            // Cards and Tenants are copied into new lists of ints. IDs goes through a
            // null-conditional, so a null IDs reaches the export as a null array rather than an
            // empty one.
            var result = await cho.CardholdersExport(
                request.CompanyID,
                request.OperatorID,
                (Common.ExportFileFormat)request.ExportFormat,
                new List<CardholderFieldMap>(request.Fields.Select(x => mapper.Map<CardholderFieldMap>(x))),
                new List<int>(request.Cards.Select(x => x)),
                new List<int>(request.Tenants.Select(x => x)),
                request.IncudeImages,
                request.IDs?.Select(x => x).ToArray());            
            return new BooleanResponse { Result = result };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Common.Helpers.GetMethodFullName(this));
            throw;
        }
    }
    public override async Task<BooleanResponse> CardholdersDelete(CardholdersDeleteRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // Delete takes the same format, header flag, file path and field maps as import.
            // FileFormat is cast to ExportFileFormat in the same way as the import and export
            // formats.
            var result = await serviceProvider.GetService<ICardholderImportExport>().CardholdersDelete(
                request.CompanyID,
                request.OperatorID,
                (Common.ExportFileFormat)request.FileFormat,
                request.HeaderIncluded,
                request.FilePath,
                new List<CardholderFieldMap>(request.Fields.Select(x => mapper.Map<CardholderFieldMap>(x))));
            return new BooleanResponse { Result = result };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Common.Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
