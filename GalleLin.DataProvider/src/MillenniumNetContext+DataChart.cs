/*
 * Reads and updates threat levels through stored procedures, with a synchronous and an
 * asynchronous form of each operation that mirror each other. Every method builds a command with
 * LoadStoredProc, adds typed parameters through WithSqlParam, runs it and then logs the procedure
 * name with its result or inputs at debug level. Reads pass a callback to the execution call, and
 * that callback assigns the local list the method returns.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : IDataChart
    {
        /// <summary>
        /// Returns the first row that ThreatLevels_GetCurrent reads into result, so indexing needs
        /// at least one row to have been read.
        /// </summary>
        public ThreatLevelCurrent GetCurrentThreatLevel()
        {
            IList<ThreatLevelCurrent> result = null;

            using IUltraDbCommand command = this.LoadStoredProc("ThreatLevels_GetCurrent");

            // SingleRow asks the provider for only the first row of the first result set, matching
            // the single element returned.
            command.ExecuteStoredProc(h => result = h.ReadToList<ThreatLevelCurrent>(), CommandBehavior.SingleRow);

            // The null-conditional keeps a null result from throwing while it is being logged.
            logger.LogDebug($"ThreatLevels_GetCurrent {Environment.NewLine}{result?.ToJson()}");

            return result[0];
        }

        /// <summary>
        /// The same token cancels both the command and the row reading, and ConfigureAwait(false)
        /// avoids resuming on the caller's context.
        /// </summary>
        public async Task<ThreatLevelCurrent> GetCurrentThreatLevelAsync(CancellationToken ct = default)
        {
            IList<ThreatLevelCurrent> result = null;

            await using IUltraDbCommand command = this.LoadStoredProc("ThreatLevels_GetCurrent")
                                          ;

            await command.ExecuteStoredProcAsync(async h =>
                                                {
                                                    result = await h.ReadToListAsync<ThreatLevelCurrent>(ct: ct).ConfigureAwait(false);
                                                }
                                                , System.Data.CommandBehavior.SingleRow, ct)
                         .ConfigureAwait(false);

            logger.LogDebug($"ThreatLevels_GetCurrent {Environment.NewLine}{result?.ToJson()}");

            return result[0];
        }

        public IList<ThreatLevelCurrent> GetThreatLevelList(ThreatLevel? ID)
        {
            IList<ThreatLevelCurrent> result = null;

            // The nullable enum is cast to its byte only when present, and a missing ID goes to
            // the procedure as a null parameter.
            IUltraDbCommand command = this.LoadStoredProc("ThreatLevels_GetList")
                                               .WithSqlParam("ID", DbType.Byte, ID == null ? (byte?)null : (byte)ID)
                                               ;

            // SingleResult limits reading to the first result set, and every row in it goes into
            // the list.
            command.ExecuteStoredProc(h => 
            {
                result = h.ReadToList<ThreatLevelCurrent>();            
            }, CommandBehavior.SingleResult);

            logger.LogDebug($"ThreatLevels_GetList {Environment.NewLine}{result?.ToJson()}");

            // If the callback never assigned a list, an empty one is returned, so callers never
            // get null.
            return result??new List<ThreatLevelCurrent>();
        }

        public async Task<IList<ThreatLevelCurrent>> GetThreatLevelListAsync(ThreatLevel? ID, CancellationToken ct = default)
        {
            IList<ThreatLevelCurrent> res = null;

            IUltraDbCommand command = this.LoadStoredProc("ThreatLevels_GetList")
                                          .WithSqlParam("ID", DbType.Byte, ID == null ? (byte?)null : (byte)ID)
                                          ;

            await command.ExecuteStoredProcAsync(async h =>
                                                {
                                                    res = await h.ReadToListAsync<ThreatLevelCurrent>(ct: ct).ConfigureAwait(false);
                                                                 }
                                                , CommandBehavior.SingleResult, ct)
                         .ConfigureAwait(false);

            logger.LogDebug($"ThreatLevels_GetList {Environment.NewLine}{res?.ToJson()}");

            return res??new List<ThreatLevelCurrent>();
        }

        /// <summary>
        /// ID is sent as its byte value, and both nullable flags go to WithSqlParam as given, so
        /// null is passed instead of false.
        /// </summary>
        public void ThreatLevel_Update(ThreatLevel ID, bool? LogoffAll, bool? IsCurrent)
        {
            using IUltraDbCommand command = this.LoadStoredProc("ThreatLevels_Update")
                                          .WithSqlParam("ID", DbType.Byte, (byte)ID)
                                          .WithSqlParam("LogoffAll", DbType.Boolean, LogoffAll)
                                          .WithSqlParam("IsCurrent", DbType.Boolean, IsCurrent)
                                          ;

            command.ExecuteNonQuery();

            // Logging comes after execution, so an update that throws is never logged.
            logger.LogDebug($"ThreatLevels_Update @ID={ID}, @LogoffAll={LogoffAll}, @IsCurrent={IsCurrent}");
        }
        /// <summary>
        /// The token cancels only the non-query call.
        /// </summary>
        public async Task ThreatLevel_UpdateAsync(ThreatLevel ID, bool? LogoffAll, bool? IsCurrent, CancellationToken ct = default)
        {
            IUltraDbCommand command = this.LoadStoredProc("ThreatLevels_Update")
                                          .WithSqlParam("ID", DbType.Byte, (byte)ID)
                                          .WithSqlParam("LogoffAll", DbType.Boolean, LogoffAll)
                                          .WithSqlParam("IsCurrent", DbType.Boolean, IsCurrent)
                                            ;
            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

            logger.LogDebug($"ThreatLevels_Update @ID={ID}, @LogoffAll={LogoffAll}, @IsCurrent={IsCurrent}");
        }
    }
}
