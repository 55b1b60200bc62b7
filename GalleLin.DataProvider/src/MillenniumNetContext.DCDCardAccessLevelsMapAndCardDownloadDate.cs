/*
 * Wraps four stored procedures that maintain access-level maps and card download dates. Each
 * method builds a command, runs it through ExecutionExceptionHelper, logs the call at debug level
 * and then disposes the command. The command is declared outside the delegate so that the catch
 * block can pass it to ParseException and the finally block can dispose it. The update procedures
 * run as non-queries and return nothing, while the download-date getter reads one row and returns
 * its first column as a nullable DateTime. Most procedures have a synchronous and an asynchronous
 * form with the same parameters; the controller-level map update exists only in async form.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Helpers;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Runtime.CompilerServices;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Rebuilds the access-level map for one controller by running DCDAccessLevelsMap_Update with
    /// ControllerID as an Int32 parameter; the cancellation token goes to both the helper and the
    /// query.
    /// </summary>
    public async Task DCDAccessLevelsMap_UpdateAsync(int ControllerID, CancellationToken ct = default)
    {
       IList<DCDAccessLevelsMap>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(
                this, async () => 
                {
                    // The ??= builds the command only on the first run of the delegate, so if the
                    // helper runs it again, the same command and parameters are reused and only
                    // one command needs disposing.
                    command ??= this.LoadStoredProc("DCDAccessLevelsMap_Update")
			.WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                    ;
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    this.logger.LogDebug(
                     $@"DCDAccessLevelsMap_Update @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}")
                    ;
                },
                ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // ParseException receives the command, which is still null if the failure happened
            // before LoadStoredProc returned; the exception it returns is thrown in place of the
            // original.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // The command is disposed only if it was built, and disposal runs after success,
            // failure and cancellation alike.
            if (command != null)
            {
		        await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Synchronous form of the card map update; a null CardholderID, which is the default, is
    /// passed to the procedure's parameter unchanged, so the procedure decides what a missing
    /// cardholder means.
    /// </summary>
    public void DCDCardAccessLevelsMap_Update(int? CardholderID = null)
    {
        IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(
                this, () => 
                {
                    command ??= this.LoadStoredProc("DCDCardAccessLevelsMap_Update")
			.WithSqlParam("CardholderID", System.Data.DbType.Int32, CardholderID)
                    ;
                    command.ExecuteNonQuery();
                    logger.LogDebug(
                     $@"DCDCardAccessLevelsMap_Update @CardholderID={CardholderID}")
                    ;
                }
            );
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // The null-conditional call covers the case where building the command threw before it
            // was assigned.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async twin of DCDCardAccessLevelsMap_Update with the same parameter handling; ct reaches
    /// both the helper and ExecuteNonQueryAsync.
    /// </summary>
    public async Task DCDCardAccessLevelsMap_UpdateAsync(int? CardholderID = null, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(
                this, async () => 
                {
                    command ??= this.LoadStoredProc("DCDCardAccessLevelsMap_Update")
			.WithSqlParam("CardholderID", System.Data.DbType.Int32, CardholderID)
                    ;
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug(
                     $@"DCDCardAccessLevelsMap_Update @CardholderID={CardholderID}")
                    ;
                },
                ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
            {
		        await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Looks up the stored download date for a site and an XML argument, returning null when the
    /// procedure yields no row.
    /// </summary>
    public DateTime? DCDCardDownloadDate_Get(int SiteID, string xml)
    {
       IList<helperDateTime>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(
                this, () => 
                {
                    command ??= this.LoadStoredProc("DCDCardDownloadDate_Get")
			.WithSqlParam("SiteID", System.Data.DbType.Int32, SiteID)
			.WithSqlParam("xml", System.Data.DbType.Xml, xml)
                    ;
                    // SingleRow tells the reader that at most one row is expected, and ReadToList
                    // maps each row it reads into a helperDateTime by casting column 0 to
                    // DateTime.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<helperDateTime>(
                            (o, r) =>
                            {
				            o.DateTime = (DateTime)r[0];
                            });
                    }, commandBehaviour: CommandBehavior.SingleRow);
                    logger.LogDebug(
                     $@"DCDCardDownloadDate_Get @ControllerID={SiteID}, @xml={xml}{Environment.NewLine}{result}")
                    ;
                    // FirstOrDefault gives null on an empty list, and the second ?. turns that
                    // into a null DateTime instead of an exception; for example, no rows gives
                    // null, and one row holding a date gives that date.
                    return result?.FirstOrDefault()?.DateTime;
                });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async form of DCDCardDownloadDate_Get. The delegate itself is synchronous and wraps its
    /// value with Task.FromResult to fit the helper's signature, so the read runs on the calling
    /// thread and ct goes only to the helper.
    /// </summary>
    public async Task<DateTime?> DCDCardDownloadDate_GetAsync(int SiteID, string xml, CancellationToken ct = default)
    {
       IList<helperDateTime>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return
            await ExecutionExceptionHelper.ExecuteCodeAsync(
                this, () => 
                {
                    command ??= this.LoadStoredProc("DCDCardDownloadDate_Get")
			.WithSqlParam("SiteID", System.Data.DbType.Int32, SiteID)
			.WithSqlParam("xml", System.Data.DbType.Xml, xml)
                    ;
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<helperDateTime>(
                            (o, r) =>
                            {
				            o.DateTime = (DateTime)r[0];
                            });
                    }, commandBehaviour: CommandBehavior.SingleRow);
                    logger.LogDebug(
                     $@"DCDCardDownloadDate_Get @ControllerID={SiteID}, @xml={xml}{Environment.NewLine}{result}")
                    ;
                    return Task.FromResult(result?.FirstOrDefault()?.DateTime);
                },
                ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
            {
		        await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Stores a download date for a site and XML argument; CardID defaults to 0 and is sent as
    /// given, and DownloadDate is sent as DbType.DateTime.
    /// </summary>
    public void DCDCardDownloadDate_Update(int SiteID, DateTime DownloadDate, string xml, int CardID = 0)
    {
        IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(
                this, () => 
                {
                    command ??= this.LoadStoredProc("DCDCardDownloadDate_Update")
			.WithSqlParam("SiteID", System.Data.DbType.Int32, SiteID)
			.WithSqlParam("DownloadDate", System.Data.DbType.DateTime, DownloadDate)
			.WithSqlParam("xml", System.Data.DbType.Xml, xml)
			.WithSqlParam("CardID", System.Data.DbType.Int32, CardID)
                    ;
                    command.ExecuteNonQuery();
                    logger.LogDebug(
                     $@"DCDCardDownloadDate_Update @ControllerID={SiteID}, @xml={xml}{Environment.NewLine}, @DownloadDate{DownloadDate}, @CardID={CardID}")
                    ;
                }
            );
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async twin of DCDCardDownloadDate_Update with the same four parameters; ct is passed to both
    /// the helper and ExecuteNonQueryAsync.
    /// </summary>
    public async Task DCDCardDownloadDate_UpdateAsync(int SiteID, DateTime DownloadDate, string xml, int CardID = 0, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(
                this, async () => 
                {
                    command ??= this.LoadStoredProc("DCDCardDownloadDate_Update")
			.WithSqlParam("SiteID", System.Data.DbType.Int32, SiteID)
			.WithSqlParam("DownloadDate", System.Data.DbType.DateTime, DownloadDate)
			.WithSqlParam("xml", System.Data.DbType.Xml, xml)
			.WithSqlParam("CardID", System.Data.DbType.Int32, CardID)
                    ;
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug(
                     $@"DCDCardDownloadDate_Update @ControllerID={SiteID}, @xml={xml}{Environment.NewLine}, @DownloadDate{DownloadDate}, @CardID={CardID}")
                    ;
                },
                ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Awaiting DisposeAsync inside finally lets the asynchronous cleanup finish before the
            // method's task completes or rethrows.
            if (command != null)
            {
		        await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
