/*
 * Runs the reader stored procedures "BioEntryReaders_GetList", "_GetCount", "_Update",
 * "_ValidateName" and "_GetStatus", each through a synchronous and an asynchronous method with the
 * same steps. Each method declares its command before the try, so the catch can pass it to
 * ExecutionExceptionHelper.ParseException and the finally can dispose it. The database work runs
 * in a lambda handed to ExecuteCode or ExecuteCodeAsync together with this context. Inside it the
 * command is loaded, parameters are bound with WithSqlParam, the procedure runs, and the outcome
 * is logged at debug level before being returned.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using System.Data;


namespace GalleLin.DataProvider
{
  public partial class MillenniumNetContext : DbContext, IMillenniumNet
  {
    /// <summary>
    /// Returns reader rows; a null ID is still bound as a parameter, so the procedure decides what
    /// null means, and a null result comes back as an empty list.
    /// </summary>
    public IList<BioEntryReader> BioEntryReaders_GetList(int? ID = null)
    {
      // Declared outside the lambda because the ExecuteStoredProc callback, not the lambda's
      // return, is what fills it.
      IList<BioEntryReader> result = null;
      // Stays null if anything fails before LoadStoredProc returns, so ParseException and the
      // finally block must both accept a null command.
      IUltraDbCommand command = null;

      try
      {
        return ExecutionExceptionHelper.ExecuteCode(this, () =>
        {
          // With ??= a second run of this lambda reuses the command and parameters built on the
          // first run instead of building another.
          command ??= this.LoadStoredProc("BioEntryReaders_GetList")
           .WithSqlParam("ID", DbType.Int32, ID);

          // If the callback never runs, result remains null and the fallback below turns it into
          // an empty list.
          command.ExecuteStoredProc(h =>
          {
            result = h.ReadToList<BioEntryReader>();
          });

          // Serializes the whole result to JSON on every call, so large lists make large debug
          // messages.
          logger.LogDebug($"BioEntryReaders_GetList @ID={ID}" + Environment.NewLine + result?.ToJson());
          return result ?? [];
        });
      }
      catch (Exception e)
      {
        // What gets thrown is the exception ParseException returns, not e itself, so callers see
        // that object.
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        // Runs on success and on failure; the null check covers a failure before the command
        // existed.
        command?.Dispose();
      }
    }

    /// <summary>
    /// The token reaches ExecuteCodeAsync, while the stored procedure call below is made without
    /// it.
    /// </summary>
    public async Task<IList<BioEntryReader>> BioEntryReaders_GetListAsync(int? ID = null, CancellationToken ct = default)
    {
      IList<BioEntryReader> result = null;
      IUltraDbCommand command = null;

      try
      {
        return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
        {
          command ??= this.LoadStoredProc("BioEntryReaders_GetList")
          .WithSqlParam("ID", DbType.Int32, ID);

          await command.ExecuteStoredProcAsync((h) =>
          {
            result = h.ReadToList<BioEntryReader>();
            // Reading is synchronous here, so the callback hands back an already completed task.
            return Task.CompletedTask;
          });

          logger.LogDebug($"BioEntryReaders_GetList @ID={ID}" + Environment.NewLine + result?.ToJson());
          return result ?? [];
        }, ct).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        // Awaited inside finally, so disposal ends before the returned task completes or faults.
        if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }

    /// <summary>
    /// The scalar is unboxed with a plain (int) cast, so the procedure's first value must be a
    /// 32-bit integer; a null, DBNull or other numeric type fails the cast and reaches the catch.
    /// </summary>
    public int BioEntryReaders_GetCount()
    {
      int result = 0;
      IUltraDbCommand command = null;

      try
      {
        return ExecutionExceptionHelper.ExecuteCode(this, () =>
        {
          command ??= this.LoadStoredProc("BioEntryReaders_GetCount");
          // For example a boxed 12 gives 12, while a boxed long 12 throws instead of converting.
          result = (int)command.ExecuteScalar();
          logger.LogDebug($"BioEntryReaders_GetCount Result:{result}");
          return result;
        });
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        command?.Dispose();
      }
    }

    public async Task<int> BioEntryReaders_GetCountAsync(CancellationToken ct = default)
    {
      int result = 0;
      IUltraDbCommand command = null;

      try
      {
        return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
        {
          command ??= this.LoadStoredProc("BioEntryReaders_GetCount");
          // The token goes to the scalar call here, unlike the calls in the list and status
          // methods.
          var s = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
          result = (int)s;

          logger.LogDebug($"BioEntryReaders_GetCount Result:{result}");
          return result;
        }, ct).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Sends every editable field plus ID to the update procedure; Name is sized at 150 and the COM
    /// address at 30, the other strings and integers take their default sizing.
    /// </summary>
    public void BioEntryReaders_Update(BioEntryReader reader)
    {
      IUltraDbCommand command = null;
      try
      {
        ExecutionExceptionHelper.ExecuteCode(this, () =>
        {
          // Plain assignment rather than ??=, so each run of the lambda builds a new command from
          // the current values of reader.
          command = this.LoadStoredProc("BioEntryReaders_Update")
          .WithSqlParam("Name", DbType.String, reader.Name, (p) => p.Size = 150)
          .WithSqlParam("BIoEntryCOMAddr", DbType.String, reader.BIoEntryCOMAddr, (p) => p.Size = 30)
          .WithSqlParam("BIoEntrySerialBaudRate", DbType.Int32, reader.BIoEntrySerialBaudRate)
          .WithSqlParam("BIoEntrySerialPort", DbType.Int32, reader.BIoEntrySerialPort)
          .WithSqlParam("BIoEntryNetworkAddress", DbType.String, reader.BIoEntryNetworkAddress)
          .WithSqlParam("BIoEntryConnectionType", DbType.Int32, reader.BIoEntryConnectionType)
          .WithSqlParam("BIoEntryIPPort", DbType.Int32, reader.BIoEntryIPPort)
          .WithSqlParam("ID", DbType.Int32, reader.ID);

          // The affected-row count is discarded, so an ID that matches no row does not raise an
          // error here.
          command.ExecuteNonQuery();
        });
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        command?.Dispose();
      }
    }

    public async Task BioEntryReaders_UpdateAsync(BioEntryReader reader, CancellationToken ct = default)
    {
      IUltraDbCommand command = null;
      try
      {
        await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
        {
          command = this.LoadStoredProc("BioEntryReaders_Update")
          .WithSqlParam("Name", DbType.String, reader.Name, (p) => p.Size = 150)
          .WithSqlParam("BIoEntryCOMAddr", DbType.String, reader.BIoEntryCOMAddr, (p) => p.Size = 30)
          .WithSqlParam("BIoEntrySerialBaudRate", DbType.Int32, reader.BIoEntrySerialBaudRate)
          .WithSqlParam("BIoEntrySerialPort", DbType.Int32, reader.BIoEntrySerialPort)
          .WithSqlParam("BIoEntryNetworkAddress", DbType.String, reader.BIoEntryNetworkAddress)
          .WithSqlParam("BIoEntryConnectionType", DbType.Int32, reader.BIoEntryConnectionType)
          .WithSqlParam("BIoEntryIPPort", DbType.Int32, reader.BIoEntryIPPort)
          .WithSqlParam("ID", DbType.Int32, reader.ID);

          // This call is made without the token, so cancellation is only seen by ExecuteCodeAsync.
          await command.ExecuteNonQueryAsync();
        }, ct).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Returns true only when the procedure's scalar equals 1; ID is optional and bound as null
    /// when omitted.
    /// </summary>
    public bool BioEntryReaders_ValidateName(string Name, int? ID = null)
    {
      IUltraDbCommand command = null;

      try
      {
        return ExecutionExceptionHelper.ExecuteCode(this, () =>
        {
          command ??= this.LoadStoredProc("BioEntryReaders_ValidateName")
          .WithSqlParam("ID", DbType.Int32, ID)
          .WithSqlParam("Name", DbType.String, Name, (p) => p.Size = 150);

          // Convert.ToInt32 accepts any numeric type and maps a null scalar to 0, giving false; a
          // returned 0 or 2 also gives false, while DBNull makes Convert throw.
          var result = 1 == Convert.ToInt32(command.ExecuteScalar());

          logger.LogDebug($"BioEntryReaders_ValidateName @Name={Name} @ID={ID} {result}");
          return result;
        });
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        command?.Dispose();
      }
    }

    public async Task<bool> BioEntryReaders_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
    {
      IUltraDbCommand command = null;

      try
      {
        return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
        {
          command ??= this.LoadStoredProc("BioEntryReaders_ValidateName")
            .WithSqlParam("ID", DbType.Int32, ID)
            .WithSqlParam("Name", DbType.String, Name, (p) => p.Size = 150);

          // Same rule as the synchronous version, with the token passed to the scalar call.
          bool result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));

          logger.LogDebug($"BioEntryReaders_ValidateName @Name={Name} @ID={ID} {result}");
          return result;
        }, ct).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Returns status rows for an optional card ID, bound as null when omitted; an empty or missing
    /// result becomes an empty list.
    /// </summary>
    public IList<BioEntryReaderStatus> BioEntryReaders_GetStatus(int? CardID = null)
    {
      IList<BioEntryReaderStatus> result = null;
      IUltraDbCommand command = null;

      try
      {
        return ExecutionExceptionHelper.ExecuteCode(this, () =>
        {
          command ??= this.LoadStoredProc("BioEntryReaders_GetStatus")
           .WithSqlParam("CardID", DbType.Int32, CardID);

          command.ExecuteStoredProc(h =>
          {
            result = h.ReadToList<BioEntryReaderStatus>();
          });

          logger.LogDebug($"BioEntryReaders_GetStatus @CardID={CardID}" + Environment.NewLine + result?.ToJson());
          return result ?? [];
        });
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        command?.Dispose();
      }
    }

    /// <summary>
    /// Mirrors the synchronous status method; the token is used by ExecuteCodeAsync but not by the
    /// stored procedure call.
    /// </summary>
    public async Task<IList<BioEntryReaderStatus>> BioEntryReaders_GetStatusAsync(int? CardID = null, CancellationToken ct = default)
    {
      IList<BioEntryReaderStatus> result = null;
      IUltraDbCommand command = null;

      try
      {
        return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
        {
          command ??= this.LoadStoredProc("BioEntryReaders_GetStatus")
          .WithSqlParam("CardID", DbType.Int32, CardID);

          await command.ExecuteStoredProcAsync((h) =>
          {
            result = h.ReadToList<BioEntryReaderStatus>();
            // The reader is consumed synchronously inside the callback before the completed task
            // is returned.
            return Task.CompletedTask;
          });

          logger.LogDebug($"BioEntryReaders_GetStatus @CardID={CardID}" + Environment.NewLine + result?.ToJson());
          return result ?? [];
        }, ct).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        // Disposes asynchronously whether the lambda succeeded or ParseException threw.
        if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }
  }
}
