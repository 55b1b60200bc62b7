/*
 * Two legacy lookups that each build a stored-procedure command with typed parameters and run it
 * with a reader callback. The callback fills a local result, which is logged with its input at
 * debug level as JSON. The first method returns the matching cardholder IDs and the second returns
 * a filtered, paged list of cardholders.
 */
using DataProviderInterfaces.Extensions;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.DataProvider.Configuration.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.Shared;

namespace GalleLin.DataProvider;

/// <summary>
/// MillenniumNetContext datba context
/// </summary>
public partial class MillenniumNetContext :  DbContext, IMillenniumNet
{
    #region LEGACY endpoints

    /// <summary>
    /// Model for `[dbo].[Cardholders_GetListByEncoderCardNumber]`
    /// </summary>
    /// <param name="CardFormat"></param>
    /// <param name="EncodedCardNumber"></param>
    /// <param name="FacilityCode"></param>
    /// <returns></returns>
    public async Task<IList<int>> CardholderIdsByEncoderCardNumberAsync(int CardFormat, long EncodedCardNumber, short? FacilityCode, CancellationToken ct = default)
    {
        // The command starts null, so the null-coalescing assignment below always builds a new
        // command.
        IUltraDbCommand command = null;
        // This stays null if the reader callback never runs, and the return statement then
        // substitutes an empty list.
        IList<int> result = null;
        command ??= this.LoadStoredProc("Cardholders_GetListByEncoderCardNumber")
                      .WithSqlParam("CardFormat", System.Data.DbType.Int32, CardFormat)
                      .WithSqlParam("EncodedCardNumber", System.Data.DbType.Int64, EncodedCardNumber)
                      .WithSqlParam("FacilityCode", System.Data.DbType.Int16, FacilityCode);
        // SingleResult fits here because only the first result set is read.
        await (command).ExecuteStoredProcAsync(async (h) =>
        {
            // Each row maps to the helperInt type, and only its ID is kept in the list.
            var res = await h.ReadToListAsync<helperInt>(ct: ct).ConfigureAwait(false);
            result = res.Select(x => x.ID).ToList();
        }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);
        // The null-conditional operator lets the log line be written even when no result was read.
        logger.LogDebug($"Cardholders_GetListByEncoderCardNumber  @CardFormat={CardFormat}, @EncodedCardNumber={EncodedCardNumber}, @FacilityCode={FacilityCode}{Environment.NewLine}{result?.ToJson()}");
        return result ?? new List<int>();
    }

    /// <summary>
    /// Model For `[dbo].[Cardholders_GetFiltered]`
    /// </summary>
    /// <param name="search"></param>
    /// <returns></returns>
    public async Task<IList<Cardholder>> GetFilteredCardholdersAsync(CardholderSearch search, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        IList<Cardholder> result = null;
        // This is the row cap for the reader. A PageSize of 0 means no cap, so int.MaxValue - 2 is
        // used. Otherwise it counts every row up to the end of the requested page, for example
        // Page 2 and PageSize 25 gives (2 + 1) * 25 = 75 rows.
        var RowsToRead = search.PageSize == 0 ? int.MaxValue - 2 : (((int)search.Page + 1) * search.PageSize);

        // CustomFieldsTables is sent as a table-valued parameter of type dbo.CustomFieldsTable.
        // The other search fields map one to one onto scalar parameters.
        command ??= this.LoadStoredProc("Cardholders_GetFiltered")
                                        .WithSqlParam("Page", System.Data.DbType.Int16, search.Page)
                                        .WithSqlParam("PageSize", System.Data.DbType.Int16, search.PageSize)
                                        .WithSqlParam("GetUDF", System.Data.DbType.Boolean, search.GetUDF)
                                        .WithSqlParam("GetPhoto", System.Data.DbType.Boolean, search.GetPhoto)
                                        .WithSqlParam("FilterByCustomFieldTables", System.Data.DbType.Boolean, search.FilterByCustomFieldTables)
                                        .WithSqlParam("CustomFieldsTables", "dbo.CustomFieldsTable", System.Data.DbType.Object, search.CustomFieldsTablesDataTable)
                                        .WithSqlParam("Sorting", System.Data.DbType.Object, search.SortCols)
                                        .WithSqlParam("CustomFilter", System.Data.DbType.Object, search.CustomFilter)
                                        .WithSqlParam("FilterAccessGroupID", System.Data.DbType.Int32, search.AccessGroupID)
                                        .WithSqlParam("IncludeVisitors", System.Data.DbType.Boolean, search.IncludeVisitors)
                                        .WithSqlParam("CardholdersOnly", System.Data.DbType.Boolean, search.CardholdersOnly);
        await (command).ExecuteStoredProcAsync(async (h) =>
        {
            // The reader stops after RowsToRead rows, so pages beyond the requested one are never
            // materialised.
            result = await h.ReadToListAsync<Cardholder>(null, RowsToRead).ConfigureAwait(false);
        }, System.Data.CommandBehavior.Default, ct).ConfigureAwait(false);
        logger.LogDebug($"Cardholders_GetFiltered  @search={search.ToJson()}{Environment.NewLine}{result?.ToJson()}");
        // Unlike the ID lookup, this returns null rather than an empty list when nothing was read.
        return result;
    }

    #endregion LEGACY endpoints
}
