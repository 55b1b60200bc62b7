/*
 * Sends cardholder import, export and delete jobs to a remote gRPC service and returns its boolean
 * Result. Each method fills a request with scalar arguments, casts enum arguments to their int
 * values and maps the field list into the wire type with AutoMapper before sending. Every call is
 * a single await, and no state is shared between calls beyond the injected client, logger and
 * mapper. Failures are logged and rethrown, possibly as the substitute exception that
 * TryGetException returns.
 */
using AutoMapper;
using Grpc.Net.ClientFactory;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.CardholderImportExport;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using CardholderFieldMap = GalleLin.ServerCommon.Models.CardholderFieldMap;

namespace GalleLin.GrpcSchedulerClient;
public class CardholderImportExportClient : ICardholderImportExport
{
    private readonly ILoggerAdapter<CardholderImportExportClient> logger;
    private readonly CardholderImportExport.CardholderImportExportClient client;
    private readonly IMapper mapper;

    public CardholderImportExportClient(ILoggerAdapter<CardholderImportExportClient> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
    {
        this.logger = logger;
        // The named configuration "SC_impexp" selects how the generated client is set up.
        client = grpcClientFactory.CreateClient<CardholderImportExport.CardholderImportExportClient>("SC_impexp");
        this.mapper = mapper;
    }

    public async Task<bool> CardholderImport(int CompanyID, int OperatorID, ExportFileFormat ImportFormat, ImportRules ImportRules, bool HeaderIncluded, string FilePath, List<CardholderFieldMap> Fields, bool ImportNewDropDownEntries, bool DontReplaceAccessLevel)
    {
        try
        {
            // ImportFormat and ImportRules travel as plain ints, so the receiving side must use
            // the same numbering for these enums. Repeated fields such as Fields cannot be set in
            // the initializer and are filled after construction.
            var request = new CardholderImportRequest { CompanyID = CompanyID, OperatorID = OperatorID, ImportFormat = (int)ImportFormat, ImportRules = (int)ImportRules, HeaderIncluded = HeaderIncluded, FilePath = FilePath, DontReplaceAccessLevel = DontReplaceAccessLevel, ImportNewDropDownEntries = ImportNewDropDownEntries };
            // Each local CardholderFieldMap is converted to the generated message type of the same
            // name. The alias at the top of the file is what makes the unqualified name mean the
            // local model here.
            request.Fields.AddRange(mapper.Map<List<CardholderFieldMap>, List<Grpc.CardholderImportExport.CardholderFieldMap>>(Fields));
            var result = await client.CardholderImportAsync(request);
            return result.Result;
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(CardholderImport)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task<bool> CardholdersExport(int CompanyID, int OperatorID, ExportFileFormat ExportFormat, List<CardholderFieldMap> Fields, List<int> Cards, List<int> Tenants, bool IncudeImages, int[] IDs)
    {
        try
        {
            var request = new CardholdersExportRequest { CompanyID = CompanyID, OperatorID = OperatorID, IncudeImages = IncudeImages, ExportFormat = (int)ExportFormat };
            request.Fields.AddRange(mapper.Map<List<CardholderFieldMap>, List<Grpc.CardholderImportExport.CardholderFieldMap>>(Fields));
            // Cards and Tenants must not be null, because the protobuf RepeatedField.AddRange
            // rejects a null collection with ArgumentNullException.
            request.Cards.AddRange(Cards);
            request.Tenants.AddRange(Tenants);
            // IDs alone accepts null: a null array becomes an empty one, so the request then
            // carries no IDs.
            request.IDs.AddRange(IDs ?? new int[0]);
            var result = await client.CardholdersExportAsync(request);
            return result.Result;
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(CardholdersExport)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task<bool> CardholdersDelete(int CompanyID, int OperatorID, ExportFileFormat FileFormat, bool HeaderIncluded, string FilePath, List<CardholderFieldMap> Fields)
    {
        try
        {
            var request = new CardholdersDeleteRequest { CompanyID = CompanyID, OperatorID = OperatorID, FileFormat = (int)FileFormat, HeaderIncluded = HeaderIncluded, FilePath = FilePath };
            request.Fields.AddRange(mapper.Map<List<CardholderFieldMap>, List<Grpc.CardholderImportExport.CardholderFieldMap>>(Fields));
            var result = await client.CardholdersDeleteAsync(request);
            return result.Result;
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(CardholdersDelete)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }
}
