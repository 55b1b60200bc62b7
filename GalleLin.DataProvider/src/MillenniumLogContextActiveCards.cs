/*
 * Runs the ActiveCards_GetList stored procedure from a given date and returns its data reader. It
 * uses the same pattern as the context's other procedure wrappers: load, execute, log, parse any
 * exception and dispose the command.
 */
using System.Data;
using GalleLin.DataProvider.Extensions;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext
    {
        public async Task<IUltraDbDataReader> ActiveCards_GetListAsync(
            DateTime FromDate,
             CancellationToken ct = default)
        {
            IUltraDbDataReader? result = null;

            IUltraDbCommand command = null!;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("ActiveCards_GetList")
                        .WithSqlParam("DateFrom", DbType.DateTime, FromDate)
                        ;
                    }
                    // Allows the procedure up to 3600 seconds, one hour, before the command times
                    // out.
                    command.CommandTimeout = 3600;
                    result = await command.ExecuteReaderAsync(CommandBehavior.Default, ct).ConfigureAwait(false);
                    // Logs only the DateFrom parameter, because no rows are read here.
                    logger.LogDebug($"ActiveCards_GetList @DateFrom={FromDate}{Environment.NewLine}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                await (command?.DisposeAsync() ?? ValueTask.CompletedTask).ConfigureAwait(false);
            }
        }
    }
}
