/*
 * Runs a handful of stored procedures for the partial MillenniumNetContext, mostly in both a
 * blocking and an awaitable form. Each method builds an IUltraDbCommand with LoadStoredProc and
 * WithSqlParam inside a lambda passed to ExecutionExceptionHelper. It runs the command as a
 * scalar, reader or non-query call, writes a debug log entry and returns the mapped value. The
 * command variable is declared outside the lambda so the catch block can hand it to
 * ExecutionExceptionHelper.ParseException and the finally block can dispose it on success or
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
  public partial class MillenniumNetContext
  {
    #region FenrivexVisitor_GenerateCardNumber

    /// <summary>
    /// Asks the stored procedure for a new card number as a single scalar and returns 0 when the
    /// procedure yields no value.
    /// </summary>
    public async Task<long> FenrivexVisitor_GenerateCardNumberAsync(CancellationToken ct = default(CancellationToken))
    {
      // Declared before the try so the catch and finally blocks can still see the command the
      // lambda built, or null if building it failed.
      IUltraDbCommand command = null;
      try
      {
        long result = await ExecutionExceptionHelper.ExecuteCodeAsync
        (
          this,
          async () =>
          {
            // The null-coalescing assignment means that if the helper invokes this lambda more
            // than once, the command built on the first run is reused rather than rebuilt, so only
            // one command ever needs disposing.
            command = command ?? this.LoadStoredProc("FenrivexVisitor_GenerateCardNumber");
            object returnValue = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"FenrivexVisitor_GenerateCardNumber{Environment.NewLine}{returnValue}");
            // A missing row (null) and a database NULL both map to 0. Any other value is unboxed
            // straight to long, so the scalar must come back as a boxed Int64; an Int32, for
            // example, would raise an InvalidCastException here.
            return (returnValue == null || returnValue == DBNull.Value) ? 0 : (long)returnValue;
          },
          ct
        ).ConfigureAwait(false);
        return result;
      }
      catch (Exception ex)
      {
        // The helper receives the command, which may still be null, together with the original
        // exception, and whatever exception it returns is thrown in its place.
        throw (ExecutionExceptionHelper.ParseException(command, ex, logger));
      }
      finally
      {
        // Disposal runs on both success and failure, and is skipped only when the command was
        // never created.
        if (command != null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }
    #endregion //FenrivexVisitor_GenerateCardNumber

    #region FenrivexDoorsByCard_GetList

    /// <summary>
    /// GetFenrivexDoorsByCard_GetList and loads all into .Models.MillenniumNet.FenrivexDoorsByCard.list
    /// </summary>
    public IList<FenrivexDoorsByCard> FenrivexDoorsByCard_GetList(int CardID)
    {
      // Kept outside the reader callback so the value assigned inside it is visible after
      // ExecuteStoredProc returns.
      IList<FenrivexDoorsByCard> result = null;
      IUltraDbCommand command = null;
      try
      {
        return ExecutionExceptionHelper.ExecuteCode
        (
          this,
          () =>
          {
            // CardID is passed as an Int32 parameter.
            command = command ?? this.LoadStoredProc("FENRIVEXDoorsByCard_GetList").WithSqlParam("CardID", DbType.Int32, CardID);
            command.ExecuteStoredProc
            (
              h =>
              {
                // Only the first result set is requested via SingleResult, and every row in it is
                // mapped to a FenrivexDoorsByCard.
                result = h.ReadToList<FenrivexDoorsByCard>();
              }, CommandBehavior.SingleResult
            );
            logger.LogDebug($"FENRIVEXDoorsByCard_GetList @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
            // Callers never receive null: if the callback never assigned a list, an empty one is
            // returned instead.
            return result ?? new List<FenrivexDoorsByCard>();
          }
        );
      }
      catch (Exception ex)
      {
        throw (ExecutionExceptionHelper.ParseException(command, ex, logger));
      }
      finally
      {
        command?.Dispose();
      }
    }

    /// <summary>
    /// GetFenrivexDoorsByCard_GetList and loads all into .Models.MillenniumNet.FenrivexDoorsByCard.list
    /// </summary>
    public async Task<IList<FenrivexDoorsByCard>> FenrivexDoorsByCard_GetListAsync(int CardID, CancellationToken ct = default(CancellationToken))
    {
      IList<FenrivexDoorsByCard> result = null;
      IUltraDbCommand command = null;
      try
      {
        // Same flow as the blocking overload, but the cancellation token reaches both the helper
        // and the reader call.
        IList<FenrivexDoorsByCard> Operator = await ExecutionExceptionHelper.ExecuteCodeAsync
        (
          this,
          async () =>
          {
            command = command ?? this.LoadStoredProc("FENRIVEXDoorsByCard_GetList").WithSqlParam("CardID", DbType.Int32, CardID);
            await command.ExecuteStoredProcAsync
            (
              h =>
              {
                result = h.ReadToList<FenrivexDoorsByCard>();
              }, CommandBehavior.SingleResult, ct
            ).ConfigureAwait(false);
            logger.LogDebug($"FENRIVEXDoorsByCard_GetList @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
            return result ?? new List<FenrivexDoorsByCard>();
          },
          ct
        ).ConfigureAwait(false);
        return Operator;
      }
      catch (Exception ex)
      {
        throw (ExecutionExceptionHelper.ParseException(command, ex, logger));
      }
      finally
      {
        // DisposeAsync is awaited here so async disposal finishes before the method completes,
        // including when an exception is propagating.
        if (command != null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }
    #endregion //FenrivexDoorsByCard_GetList


    #region VingCardControllers_Add

    /// <summary>
    /// Insert is based on VingCardControllers_Add and returns updated original 
    /// </summary>
    public VingCardController VingCardControllers_Add(VingCardController controller)
    {
      IUltraDbCommand command = null;
      try
      {
        return ExecutionExceptionHelper.ExecuteCode
        (
          this,
          () =>
          {
            // The parameters are bound once from the controller's values at the moment the command
            // is first built, so a rerun of the lambda reuses those same values.
            if (command == null)
            {
              // The Size limits set the declared parameter lengths (150 characters for most
              // strings, 39 for IPAddress). Login and Password are sent as AnsiString, while Name,
              // Description and IPAddress use Unicode String.
              command = this.LoadStoredProc("VingCardControllers_Add")
                .WithSqlParam("Name", DbType.String, controller.Name, p => p.Size = 150)
                .WithSqlParam("Description", DbType.String, controller.Description, p => p.Size = 150)
                .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                .WithSqlParam("IPAddress", DbType.String, controller.IPAddress, p => p.Size = 39)
                .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                .WithSqlParam("PollingTime", DbType.Byte, controller.PollingTime)
                .WithSqlParam("Login", DbType.AnsiString, controller.Login, p => p.Size = 150)
                .WithSqlParam("Password", DbType.AnsiString, controller.Password, p => p.Size = 150);
            }
            // The scalar is unboxed to Int32 and written onto the caller's own object, so the
            // returned value is the same instance that was passed in, now carrying its new ID. A
            // null scalar would fail at this unboxing.
            controller.ID = (Int32)command.ExecuteScalar();
            // Every bound value except Password is included in the debug entry.
            logger.LogDebug($"VingCardControllers_Add @ID={controller.ID} @Name={controller.Name} @Description={controller.Description} @TenantID={controller.TenantID} @OnLine={controller.OnLine} @IPAddress={controller.IPAddress} @IPPort={controller.IPPort} @PollingTime={controller.PollingTime} @Login={controller.Login}");
            return controller;
          }
        );
      }
      catch (Exception ex)
      {
        throw (ExecutionExceptionHelper.ParseException(command, ex, logger));
      }
      finally
      {
        command?.Dispose();
      }
    }

    /// <summary>
    /// Insert is based on VingCardControllers_Add and returns updated original 
    /// </summary>
    public async Task<VingCardController> VingCardControllers_AddAsync(VingCardController controller, CancellationToken ct = default(CancellationToken))
    {
      IUltraDbCommand command = null;
      try
      {
        VingCardController result = await ExecutionExceptionHelper.ExecuteCodeAsync
        (
          this,
          async () =>
          {
            if (command == null)
            {
              command = this.LoadStoredProc("VingCardControllers_Add")
                .WithSqlParam("Name", DbType.String, controller.Name, p => p.Size = 150)
                .WithSqlParam("Description", DbType.String, controller.Description, p => p.Size = 150)
                .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                .WithSqlParam("IPAddress", DbType.String, controller.IPAddress, p => p.Size = 39)
                .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                .WithSqlParam("PollingTime", DbType.Byte, controller.PollingTime)
                .WithSqlParam("Login", DbType.AnsiString, controller.Login, p => p.Size = 150)
                .WithSqlParam("Password", DbType.AnsiString, controller.Password, p => p.Size = 150);
            }
            // Unlike the card number method, there is no null or DBNull check here, so the
            // procedure must return the new ID as an Int32 scalar.
            controller.ID = (Int32)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"VingCardControllers_Add @ID={controller.ID} @Name={controller.Name} @Description={controller.Description} @TenantID={controller.TenantID} @OnLine={controller.OnLine} @IPAddress={controller.IPAddress} @IPPort={controller.IPPort} @PollingTime={controller.PollingTime} @Login={controller.Login}");
            return controller;
          },
          ct
        ).ConfigureAwait(false);
        return result;
      }
      catch (Exception ex)
      {
        throw (ExecutionExceptionHelper.ParseException(command, ex, logger));
      }
      finally
      {
        if (command != null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }
    #endregion //VingCardControllers_Add

    #region VingCardControllers_Delete

    /// <summary>
    /// Delete VingCardControllers_Delete 
    /// </summary>
    public void VingCardControllers_Delete(Int32 ID)
    {
      IUltraDbCommand command = null;
      try
      {
        ExecutionExceptionHelper.ExecuteCode
        (
          this,
          () =>
          {
            // Only the ID is bound, so the procedure alone decides which rows are removed.
            command = command ?? this.LoadStoredProc("VingCardControllers_Delete").WithSqlParam("ID", DbType.Int32, ID);
            // The affected row count is discarded, so deleting an ID that does not exist completes
            // without an error from this code.
            command.ExecuteNonQuery();
            logger.LogDebug($"VingCardControllers_Delete @ID={ID}");
          }
        );
      }
      catch (Exception ex)
      {
        throw (ExecutionExceptionHelper.ParseException(command, ex, logger));
      }
      finally
      {
        command?.Dispose();
      }
    }

    /// <summary>
    /// Delete VingCardControllers_Delete 
    /// </summary>
    public async Task VingCardControllers_DeleteAsync(Int32 ID, CancellationToken ct = default(CancellationToken))
    {
      IUltraDbCommand command = null;
      try
      {
        await ExecutionExceptionHelper.ExecuteCodeAsync
        (
          this,
          async () =>
          {
            // Same reuse-once construction as the blocking overload, with the token forwarded to
            // ExecuteNonQueryAsync so a cancellation surfaces through the catch block.
            command = command ?? this.LoadStoredProc("VingCardControllers_Delete").WithSqlParam("ID", DbType.Int32, ID);
            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"VingCardControllers_Delete @ID={ID}");
          },
          ct
        ).ConfigureAwait(false);
      }
      catch (Exception ex)
      {
        throw (ExecutionExceptionHelper.ParseException(command, ex, logger));
      }
      finally
      {
        if (command != null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }
    #endregion //VingCardControllers_Delete
  }
}
