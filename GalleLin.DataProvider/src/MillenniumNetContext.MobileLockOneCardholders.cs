/*
 * Reads and deletes MobileLockOneCardholder rows through two stored procedures, each built with
 * LoadStoredProc and WithSqlParam, run, and then logged at debug level. The read method returns a
 * list of rows for download, and the delete method returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.DataProvider.Extensions.EFExtensions;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        public async Task<IList<MobileLockOneCardholder>> MobileLockOneCardholders_GetToDownloadAsync(int? cardholderID, CancellationToken ct = new CancellationToken())
        {
            // Stays null unless the reader callback below assigns it.
            IList<MobileLockOneCardholder> result = null;
            // cardholderID is passed through even when null, and SingleResult means only the first
            // result set is mapped into the list.
            await this.LoadStoredProc("MobileLockOneCardholders_GetToDownload").WithSqlParam("CardholderID", DbType.Int32, cardholderID).ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MobileLockOneCardholder>(ct: ct).ConfigureAwait(continueOnCapturedContext: false), CommandBehavior.SingleResult, ct).ConfigureAwait(continueOnCapturedContext: false);
            logger.LogDebug($"{MobileLockOneCardholders_GetToDownloadAsync} {cardholderID} {result?.ToJson()}");
            // A null result becomes an empty list, so callers always get a list to iterate.
            return result ?? new List<MobileLockOneCardholder>();
        }
        public async Task MobileLockOneCardholders_DeleteAsync(int id)
        {
            // The id argument fills the procedure's CardholderID parameter.
            await this.LoadStoredProc("MobileLockOneCardholders_Delete").WithSqlParam("CardholderID", DbType.Int32, id).ExecuteNonQueryAsync();
            logger.LogDebug($"{MobileLockOneCardholders_Delete} {id}");
        }
    }
}
