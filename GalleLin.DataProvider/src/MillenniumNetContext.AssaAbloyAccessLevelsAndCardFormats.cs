/*
 * Runs named stored procedures on the shared context to read access levels, cards and card
 * formats, and to save a card format. Each read method loads a procedure command, binds one
 * parameter, runs it, maps the rows into a list of model objects with ReadToList, logs that list
 * as JSON at debug level, and returns an empty list when no list was produced. Every call goes
 * through ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, and any exception is rethrown
 * as whatever ParseException builds from the command and the logger. The command is declared
 * outside the lambda so that catch and finally can reach it, and finally disposes it when one was
 * created.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.Data;
using System.Runtime.CompilerServices;
using GalleLin.APIMobile;
using GalleLin.APIMobile.CCTV.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.DataChart;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.UltraMetric;
using GalleLin.DataProvider.Models.FENRIVEX;
using GalleLin.DataProvider.Models.FENRIVEX.FENRIVEXModels;
using ObjectExtensions = GalleLin.Common.ObjectExtensions;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext,
    IMillenniumNet,
    IDataChart
{
    /// <summary>
    /// Reads the cards for one controller. The token goes only to ExecuteCodeAsync, and inside the
    /// lambda the procedure runs through the synchronous ExecuteStoredProc.
    /// </summary>
    public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelCard>> AssaAbloyAccessLevel_GetCardsAsync(int ControllerID, CancellationToken ct = default)
    {
        // The handler callback assigns this. It stays null if the callback never runs, which is
        // why the return falls back to a new list.
        IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelCard> result = null;
        // Declared outside try so that catch and finally can see it. If LoadStoredProc throws, it
        // is still null, and ParseException receives null for the command.
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelCard>>(this,
                   async () =>
                   {
                       command = this.LoadStoredProc("AssaAbloyAccessLevel_GetCards");
                       // Unlike the synchronous methods, no DbType is given here, so the parameter
                       // type is left to this WithSqlParam overload.
                       command.WithSqlParam("ControllerID", ControllerID);

                       // No CommandBehavior is passed here, while the synchronous counterparts ask
                       // for CommandBehavior.SingleResult.
                       command.ExecuteStoredProc((handler) =>
                       {
                           result = handler.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelCard>();
                       });
                       // Uses result?.ToJson, so a null result logs nothing after the newline and
                       // does not throw.
                       logger.LogDebug($"AssaAbloyAccessLevel_GetCards @ID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                       // Returns an empty list in place of null, so callers can iterate the result
                       // without a null check.
                       return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelCard>();
                   }
                , ct).ConfigureAwait(false);
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            // Disposes only when a command was created. A failure inside LoadStoredProc leaves
            // nothing to release.
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Blocking version of the download query for one controller, with ControllerID bound
    /// explicitly as Int32.
    /// </summary>
    public IList<AssaAbloyAccessLevelDownload> AssaAbloyAccessLevel_GetToDownload(int ControllerID)
    {
        IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload>>(this,
                   () =>
                   {
                       // If ExecuteCode runs the lambda more than once, this guard reuses the
                       // command built on the first pass, so the procedure is not loaded again and
                       // the parameter is not bound twice.
                       if (command == null)
                       {
                           // WithSqlParam returns the command, so the loaded procedure and its
                           // bound parameter are assigned in one expression.
                           command = this.LoadStoredProc("AssaAbloyAccessLevel_GetToDownload")
                       .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);
                       }

                       // CommandBehavior.SingleResult tells the data reader to expect a single
                       // result set from the procedure.
                       command.ExecuteStoredProc((handler) =>
                       {
                           result = handler.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload>();
                       }, CommandBehavior.SingleResult);
                       logger.LogDebug($"AssaAbloyAccessLevel_GetToDownloads @ID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                       return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload>();
                   }
                );
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            // Synchronous dispose to match the blocking path. The null-conditional call covers a
            // failure before the command was assigned.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Same procedure as the synchronous version. It binds ControllerID without a DbType and reads
    /// without CommandBehavior.SingleResult.
    /// </summary>
    public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload>> AssaAbloyAccessLevel_GetToDownloadAsync(int ControllerID, CancellationToken ct = default)
    {
        IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload>>(this,
                   async () =>
                   {
                       command = this.LoadStoredProc("AssaAbloyAccessLevel_GetToDownload");
                       command.WithSqlParam("ControllerID", ControllerID);

                       command.ExecuteStoredProc((handler) =>
                       {
                           result = handler.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload>();
                       });
                       logger.LogDebug($"AssaAbloyAccessLevel_GetToDownloads @ID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                       return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyAccessLevelDownload>();
                   }
                , ct).ConfigureAwait(false);
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Lists the cards that the procedure returns for one controller. The parameter is bound once
    /// through the null guard, as in the other synchronous readers.
    /// </summary>
    public IList<AssaAbloyCard> AssaAbloyCard_GetToDownloadList(int ControllerID)
    {
        IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard>>(this,
                   () =>
                   {
                       if (command == null)
                       {
                           // The procedure name and the parameter name must match the database
                           // procedure exactly, because they are passed as plain strings.
                           command = this.LoadStoredProc("AssaAbloyCard_GetToDownloadList")
                       .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);
                       }

                       command.ExecuteStoredProc((handler) =>
                       {
                           result = handler.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard>();
                       }, CommandBehavior.SingleResult);
                       logger.LogDebug($"AssaAbloyCard_GetToDownloadList @ID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                       return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard>();
                   }
                );
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async twin of the card list query. It builds the command on each entry to the lambda, with
    /// no reuse guard.
    /// </summary>
    public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard>> AssaAbloyCard_GetToDownloadListAsync(int ControllerID, CancellationToken ct = default)
    {
        IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard>>(this,
                   async () =>
                   {
                       command = this.LoadStoredProc("AssaAbloyCard_GetToDownloadList");
                       command.WithSqlParam("ControllerID", ControllerID);

                       command.ExecuteStoredProc((handler) =>
                       {
                           result = handler.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard>();
                       });
                       logger.LogDebug($"AssaAbloyCard_GetToDownloadList @ID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                       return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCard>();
                   }
                , ct).ConfigureAwait(false);
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// CardFormatID defaults to null. That null is handed straight to WithSqlParam as an Int32
    /// parameter, unlike Modify, which uses WithSqlParamWhereNotNull for its ID.
    /// </summary>
    public IList<AssaAbloyCardFormat> AssaAbloyCardFormats_GetList(int? CardFormatID = null)
    {
        IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat>>(this,
                   () =>
                   {
                       if (command == null)
                       {
                           command = this.LoadStoredProc("AssaAbloyCardFormats_GetList")
                       .WithSqlParam("CardFormatID", System.Data.DbType.Int32, CardFormatID);
                       }

                       command.ExecuteStoredProc((handler) =>
                       {
                           result = handler.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat>();
                       }, CommandBehavior.SingleResult);
                       // The @ID label shows CardFormatID here. When it is null, the interpolation
                       // prints nothing before the newline.
                       logger.LogDebug($"AssaAbloyCardFormats_GetList @ID={CardFormatID}{Environment.NewLine}{result?.ToJson()}");
                       return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat>();
                   }
                );
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async card format list. Both arguments are optional, so calling it with no arguments passes
    /// a null CardFormatID and no cancellation token.
    /// </summary>
    public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat>> AssaAbloyCardFormats_GetListAsync(int? CardFormatID = null, CancellationToken ct = default)
    {
        IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat>>(this,
                   async () =>
                   {
                       command = this.LoadStoredProc("AssaAbloyCardFormats_GetList");
                       // Binds the nullable CardFormatID without a DbType, so this overload
                       // decides how a null is sent.
                       command.WithSqlParam("CardFormatID", CardFormatID);
                       command.ExecuteStoredProc((handler) =>
                       {
                           result = handler.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat>();
                       });
                       logger.LogDebug($"AssaAbloyCardFormats_GetList @ID={CardFormatID}{Environment.NewLine}{result?.ToJson()}");
                       return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyCardFormat>();
                   }
                , ct).ConfigureAwait(false);
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
    /// <summary>
    /// Saves one card format through a procedure. It returns nothing and reads no rows. A null
    /// cardFormat throws inside the lambda and reaches ParseException with a null command.
    /// </summary>
    public void AssaAbloyCardFormats_Modify(AssaAbloyCardFormat cardFormat)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this,
                   () =>
                   {
                       // Parameter names come from nameof, so they are AssaAbloyCardFormatID and
                       // Name. Renaming the model properties would change the names sent to the
                       // procedure. The ID is added only when it is not null.
                       command = this.LoadStoredProc("AssaAbloyCardFormats_Modify")
                        .WithSqlParamWhereNotNull(nameof(cardFormat.AssaAbloyCardFormatID), DbType.Int32, cardFormat.AssaAbloyCardFormatID)
                        .WithSqlParam(nameof(cardFormat.Name), cardFormat.Name)
                        ;
                       // Runs the built command through the context's ExecuteSprocAccessor.
                       // Nothing is logged or returned here.
                       ExecuteSprocAccessor(command);
                   }
                );
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            // Disposes the command whether the write succeeded or ParseException rethrew.
            command?.Dispose();
        }
    }
}
