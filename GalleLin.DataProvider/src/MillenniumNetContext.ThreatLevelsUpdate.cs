/*
 * Updates a threat level through the ThreatLevels_Update stored procedure and then writes a debug
 * log entry.
 */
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
        public async Task ThreatLevels_UpdateAsync(GalleLin.Common.ThreatLevel ID, bool LogoffAll, bool IsCurrent, System.Threading.CancellationToken ct = default)
        {
            // The ThreatLevel enum is cast to byte to match the DbType.Byte parameter, so only its
            // numeric value reaches the procedure.
            var command = this.LoadStoredProc("ThreatLevels_Update")
                .WithSqlParam("ID", DbType.Byte, (byte)ID)
                .WithSqlParam("LogoffAll", DbType.Boolean, LogoffAll)
                .WithSqlParam("IsCurrent", DbType.Boolean, IsCurrent);

            // The affected row count is discarded. If execution fails or is cancelled through ct,
            // the exception propagates and the debug line below is not written.
            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"ThreatLevels_Update @ID={ID}, @LogoffAll={LogoffAll}, @IsCurrent={IsCurrent}");
        }

    }
}
