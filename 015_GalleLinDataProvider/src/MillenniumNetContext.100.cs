using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Models;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        public async Task ThreatLevels_UpdateAsync(ThreatLevelID ID, bool LogoffAll, bool IsCurrent, System.Threading.CancellationToken ct = default)
        {
            // ThreatLevelID is sent as a single byte, so its values must lie within 0–255.
            var command = this.LoadStoredProc("ThreatLevels_Update")
                .WithSqlParam("ID", DbType.Byte, (byte)ID)
                .WithSqlParam("LogoffAll", DbType.Boolean, LogoffAll)
                .WithSqlParam("IsCurrent", DbType.Boolean, IsCurrent);

            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            // The log entry is written only after the procedure returns, so a call that throws
            // leaves no debug entry.
            logger.LogDebug($"ThreatLevels_Update @ID={ID}, @LogoffAll={LogoffAll}, @IsCurrent={IsCurrent}");
        }

        public async Task<IList<TimePeriodItemDay>> TimePeriodItemDays_GetListAsync(int? TimePeriodItemID, System.Threading.CancellationToken ct = default)
        {
            var command = this.LoadStoredProc("TimePeriodItemDays_GetList")
                .WithSqlParam("TimePeriodItemID", DbType.Int32, TimePeriodItemID);
            IList<TimePeriodItemDay> result = null;
            await command.ExecuteStoredProcAsync(async h =>
            {
                // result is set only inside the callback, so it stays null until the reader has
                // been read.
                result = await h.ReadToListAsync<TimePeriodItemDay>(ct: ct).ConfigureAwait(false);
            }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
            logger.LogDebug($"TimePeriodItemDays_GetList @TimePeriodItemID={TimePeriodItemID}{Environment.NewLine}{result?.ToJson()}");
            // An empty list stands in for a null result, so callers never get null even when the
            // reader callback did not set result.
            return result ?? new List<TimePeriodItemDay>();
        }

        public async Task<IList<AssaAbloyAccessLevelDownload>> AssaAbloyAccessLevel_GetToDownloadAsync(int ControllerID, System.Threading.CancellationToken ct = default)
        {
            var command = this.LoadStoredProc("AssaAbloyAccessLevel_GetToDownload")
                .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
            IList<AssaAbloyAccessLevelDownload> result = null;
            await command.ExecuteStoredProcAsync(async h =>
            {
                result = await h.ReadToListAsync<AssaAbloyAccessLevelDownload>(ct: ct).ConfigureAwait(false);
            }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
            logger.LogDebug($"AssaAbloyAccessLevel_GetToDownloads @ID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
            // Never returns null; no rows and a null result both give an empty list.
            return result ?? new List<AssaAbloyAccessLevelDownload>();
        }

        /// <summary>
        /// Synchronous twin of TimePeriodItemDays_AddAsync; both send the same procedure and
        /// parameters and must change together.
        /// </summary>
        public void TimePeriodItemDays_Add(TimePeriodItemDay itemDay)
        {
            // DayTypeID is sent as a single byte, so its values must lie within 0–255.
            var command = this.LoadStoredProc("TimePeriodItemDays_Add")
            .WithSqlParam("DayTypeID", DbType.Byte, (byte)itemDay.DayTypeID)
            .WithSqlParam("TimePeriodItemID", DbType.Int32, itemDay.TimePeriodItemID);
            command.ExecuteNonQuery();
            logger.LogDebug($"TimePeriodItemDays_Add @DayTypeID = {itemDay.DayTypeID}, @TimePeriodItemID = {itemDay.TimePeriodItemID}");
            return;
        }

        public async Task TimePeriodItemDays_AddAsync(TimePeriodItemDay itemDay, System.Threading.CancellationToken ct = default)
        {
            var command = this.LoadStoredProc("TimePeriodItemDays_Add")
            .WithSqlParam("DayTypeID", DbType.Byte, (byte)itemDay.DayTypeID)
            .WithSqlParam("TimePeriodItemID", DbType.Int32, itemDay.TimePeriodItemID);
            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"TimePeriodItemDays_Add @DayTypeID = {itemDay.DayTypeID}, @TimePeriodItemID = {itemDay.TimePeriodItemID}");
            return;
        }
    }
}
