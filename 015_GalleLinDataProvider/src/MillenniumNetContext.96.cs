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
        public async Task<IList<MercurySetting>> MercurySettings_GetListAsync(MercuryOption? option = null, CancellationToken ct = default)
        {
            var command = LoadStoredProc("MercurySettings_GetList")
                            .WithSqlParam("Name", DbType.String, option?.ToString(), p => p.Size = 50);

            IList<MercurySetting> result = null;
            // SingleResult means only the first result set is read. result stays null if the
            // handler never assigns it.
            await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MercurySetting>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct)
                        .ConfigureAwait(false);
            logger.LogDebug($"MercurySettings_GetList @Name={option}{Environment.NewLine}{result?.ToJson()}");
            // Never returns null; an empty list stands in when nothing was read.
            return result ?? new List<MercurySetting>();
        }

        public async Task<IList<MobileLockOneAccessLevelItem>> MobileLockOneAccessLevel_GetToDownloadAsync(int controllerID, CancellationToken ct = default(CancellationToken))
        {
            IList<MobileLockOneAccessLevelItem> result = null;
            await this.LoadStoredProc("MobileLockOneAccessLevel_GetToDownload").WithSqlParam("ControllerID", DbType.Int32, controllerID).ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MobileLockOneAccessLevelItem>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult);
            logger.LogDebug($"{MobileLockOneAccessLevel_GetToDownloadAsync} {result?.ToJson()}");
            return result ?? new List<MobileLockOneAccessLevelItem>();
        }
        /// <summary>
        /// A null cardholderID is passed through as a null parameter.
        /// </summary>
        public async Task<IList<MobileLockOneCardholders>> MobileLockOneCardholders_GetToDownloadAsync(int? cardholderID, CancellationToken ct = new CancellationToken())
        {
            IList<MobileLockOneCardholders> result = null;
            await this.LoadStoredProc("MobileLockOneCardholders_GetToDownload").WithSqlParam("CardholderID", DbType.Int32, cardholderID).ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MobileLockOneCardholders>(ct: ct).ConfigureAwait(continueOnCapturedContext: false), CommandBehavior.SingleResult, ct).ConfigureAwait(continueOnCapturedContext: false);
            logger.LogDebug($"{MobileLockOneCardholders_GetToDownloadAsync} {cardholderID} {result?.ToJson()}");
            return result ?? new List<MobileLockOneCardholders>();
        }
        public async Task MobileLockOneCardholders_DeleteAsync(int id)
        {
            await this.LoadStoredProc("MobileLockOneCardholders_Delete").WithSqlParam("CardholderID", DbType.Int32, id).ExecuteNonQueryAsync();
            logger.LogDebug($"{MobileLockOneCardholders_Delete} {id}");
        }
        public async Task<string> MobileLockOneCardholders_GetFullNameAsync(string username, CancellationToken ct = new CancellationToken())
        {
            // Stays null when no row matches, so callers get null rather than an empty string.
            string result = null;
            await this.LoadStoredProc("MobileLockOneCardholders_GetFullName").WithSqlParam("Username", DbType.String, username).ExecuteStoredProcAsync(async delegate (SprocResults r)
            {
                // Only the first row is read, since the command runs with SingleRow. A closed
                // reader or an empty result leaves result null.
                if (r != null && !r.DataReader.IsClosed && await r.DataReader.ReadAsync(ct).ConfigureAwait(continueOnCapturedContext: false))
                {
                    // The "as string" casts turn database NULLs (DBNull) into null, so a missing
                    // name part reaches _NameWithParent as null.
                    result = _NameWithParent(r.DataReader["FirstName"] as string, r.DataReader["LastName"] as string, r.DataReader["MiddleName"] as string);
                }
            }, CommandBehavior.SingleRow, default(CancellationToken)).ConfigureAwait(continueOnCapturedContext: false);
            logger.LogDebug($"{MobileLockOneCardholders_GetFullName} {result}");
            return result;
        }
    }
}
