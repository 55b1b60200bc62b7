/*
 * Wraps stored procedures on MillenniumNetContext that check whether a Mercury input address or
 * name passes validation, add a Mercury output, list the strings blocking an output's deletion,
 * and delete an output. Every method has the same shape. A command local is declared outside
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, then built inside the delegate with
 * LoadStoredProc and WithSqlParam, executed, and logged at debug level. Any exception is rethrown
 * as whatever ParseException returns for the command, if one was created, and the finally block
 * disposes that command. The async methods mirror their synchronous partners, but pass the
 * cancellation token to both the helper and the database call.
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
using FENRIVEX.APIMobile;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    public bool MercuryInputs_ValidateAddress(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = null)
    {
        // Declared before the try so that catch and finally can reach it. It is still null if the
        // failure happens before LoadStoredProc returns, and then ParseException gets null and
        // nothing is disposed.
        IUltraDbCommand command = null;
        try
        {
            var result = ExecutionExceptionHelper.ExecuteCode(this, () =>
            {

                // If the helper calls the delegate more than once, the command built on the first
                // pass is reused rather than rebuilt, so finally has only that one command to
                // dispose.
                if (command == null)
                {
                    // The MRModel enum is cast to short to match the DbType.Int16 declared for
                    // @MRModelID.
                    command = this.LoadStoredProc("MercuryInputs_ValidateAddress")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("MRModelID", DbType.Int16, (short)MRModelID)
                        .WithSqlParam("Channel", DbType.Byte, Channel)
                        .WithSqlParam("Sio", DbType.Byte, Sio)
                        .WithSqlParam("Number", DbType.Byte, Number);
                }
                var ret = 1 == Convert.ToInt32(command.ExecuteScalar());
                // ControllerID is written under the @SiteID label here, so search the logs for
                // that label when tracing this call.
                logger.LogDebug($"MercuryInputs_ValidateAddress @MRModelID={MRModelID}, @SiteID={ControllerID}, @Channel={Channel}, @Sio={Sio}, @Number={Number}, @ID={ID} {ret}");
                return ret;
            });
            return result;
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
    /// Async twin of MercuryInputs_ValidateAddress with the same parameters and the same
    /// 1-means-true rule. Cancelling ct can stop either the helper or the scalar query, and the
    /// resulting exception still goes through ParseException.
    /// </summary>
    public async Task<bool> MercuryInputs_ValidateAddressAsync(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = null, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            var result = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("MercuryInputs_ValidateAddress")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("MRModelID", DbType.Int16, (short)MRModelID)
                        .WithSqlParam("Channel", DbType.Byte, Channel)
                        .WithSqlParam("Sio", DbType.Byte, Sio)
                        .WithSqlParam("Number", DbType.Byte, Number);
                }
                var ret = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                logger.LogDebug($"MercuryInputs_ValidateAddress @MRModelID={MRModelID}, @SiteID={ControllerID}, @Channel={Channel}, @Sio={Sio}, @Number={Number}, @ID={ID} {ret}");
                return ret;
            }, ct).ConfigureAwait(false);
            return result;
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // DisposeAsync is awaited in finally so the command is released on success, failure
            // and cancellation alike.
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }

    }

    /// <summary>
    /// Same scalar-equals-1 rule as the address check, applied to a name. Name is sent as a string
    /// parameter with Size 150, and the optional ID is always included, null or not.
    /// </summary>
    public bool MercuryInputs_ValidateName(string Name, int? ID = null)
    {
        IUltraDbCommand command = null;
        try
        {
            var result = ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("MercuryInputs_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                }
                var ret = 1 == Convert.ToInt32(command.ExecuteScalar());
                logger.LogDebug($"MercuryInputs_ValidateName @Name={Name} @ID={ID} {ret}");
                return ret;
            });
            return result;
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
    /// Async twin of MercuryInputs_ValidateName, passing ct to both the helper and
    /// ExecuteScalarAsync.
    /// </summary>
    public async Task<bool> MercuryInputs_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            var result = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("MercuryInputs_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                }
                var ret = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                logger.LogDebug($"MercuryInputs_ValidateName @Name={Name} @ID={ID} {ret}");
                return ret;
            }, ct).ConfigureAwait(false);
            return result;
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }

    }

    public MercuryOutput MercuryOutputs_Add(MercuryOutput Output)
    {
        IUltraDbCommand command = null;
        try
        {
            var result = ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // There is no null check here, unlike the validators, so each run of the delegate
                // builds a new command. No DbType is given, so each parameter's type comes from
                // WithSqlParam's handling of the value.
                command = this.LoadStoredProc("MercuryOutputs_Add")
                        .WithSqlParam("Gateway", MRModel.MercuryOutputs)
                        .WithSqlParam("ID", Output.ID == 0 ? (object)DBNull.Value : Output.ID)
                        .WithSqlParam("ControllerID", Output.ControllerID == 0 ? (object)DBNull.Value : Output.ControllerID)
                        .WithSqlParam("MRModelID", Output.MRModelID == (MRModel)255 ? (object)DBNull.Value : Output.MRModelID)
                        .WithSqlParam("Channel", Output.Channel == 0 ? (object)DBNull.Value : Output.Channel)
                        .WithSqlParam("Sio", Output.Sio == 0 ? (object)DBNull.Value : Output.Sio)
                        .WithSqlParam("Number", Output.Number == 0 ? (object)DBNull.Value : Output.Number)
                        .WithSqlParam("Name", Output.Name, p => p.Size = 150);
                // If this yields null, reading ret.ID in the next line throws, and that exception
                // reaches the caller through ParseException.
                var ret = command.FirstOrDefault<MercuryOutput>();
                logger.LogDebug($"MercuryOutputs_Add ID={ret.ID} @ControllerID={Output.ControllerID} @MRModelID={Output.MRModelID} @Channel={Output.Channel} @Sio={Output.Sio} @Number={Output.Number} {Environment.NewLine}{ret.ToJson()}");
                return ret;
            });
            return result;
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
    /// Async twin of MercuryOutputs_Add that builds the same parameters and reads the first row
    /// with FirstOrDefaultAsync.
    /// </summary>
    public async Task<MercuryOutput> MercuryOutputs_AddAsync(MercuryOutput Output, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            var result = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command = this.LoadStoredProc("MercuryOutputs_Add")
                        .WithSqlParam("Gateway", MRModel.MercuryOutputs)
                        .WithSqlParam("ID", Output.ID == 0 ? (object)DBNull.Value : Output.ID)
                        .WithSqlParam("ControllerID", Output.ControllerID == 0 ? (object)DBNull.Value : Output.ControllerID)
                        .WithSqlParam("MRModelID", Output.MRModelID == (MRModel)255 ? (object)DBNull.Value : Output.MRModelID)
                        .WithSqlParam("Channel", Output.Channel == 0 ? (object)DBNull.Value : Output.Channel)
                        .WithSqlParam("Sio", Output.Sio == 0 ? (object)DBNull.Value : Output.Sio)
                        .WithSqlParam("Number", Output.Number == 0 ? (object)DBNull.Value : Output.Number)
                        .WithSqlParam("Name", Output.Name, p => p.Size = 150);
                var ret = await command.FirstOrDefaultAsync<MercuryOutput>(ct).ConfigureAwait(false);
                logger.LogDebug($"MercuryOutputs_Add ID={ret.ID} @ControllerID={Output.ControllerID} @MRModelID={Output.MRModelID} @Channel={Output.Channel} @Sio={Output.Sio} @Number={Output.Number} {Environment.NewLine}{ret.ToJson()}");
                return ret;
            }, ct).ConfigureAwait(false);
            return result;
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }

    }


    /// <summary>
    /// Reads the first column of every row in the procedure's first result set into a list of
    /// strings. No rows gives an empty list, not null. A DBNull value in that column fails the
    /// string cast.
    /// </summary>
    public IList<string> MercuryOutputs_CheckDelete(int ID)
    {
        // Created outside the delegate and filled inside it, so the list the delegate returns is
        // this same instance.
        IList<string> result = new List<string>();
        IUltraDbCommand command = null;
        try
        {
            var sprocResult = ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null) command = this.LoadStoredProc("MercuryOutputs_CheckDelete")
            .WithSqlParam("ID", DbType.Int32, ID);

                // CommandBehavior.SingleResult limits reading to the first result set, so any
                // later sets are ignored.
                command.ExecuteStoredProc((h) =>
                    {
                        while (h.Reader.Read()) { result.Add((string)h.Reader[0]); }
                    }, CommandBehavior.SingleResult);
                logger.LogDebug($"MercuryOutputs_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                return result;
            });
            return sprocResult;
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


    public async Task<IList<string>> MercuryOutputs_CheckDeleteAsync(int ID, CancellationToken ct = default)
    {
        IList<string> result = new List<string>();
        IUltraDbCommand command = null;
        try
        {
            var result2 = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null) command = this.LoadStoredProc("MercuryOutputs_CheckDelete")
            .WithSqlParam("ID", ID);

                await command.ExecuteStoredProcAsync((h) =>
                    {
                        // The reader loop calls the synchronous Read in a task started by
                        // Task.Factory.StartNew with ct. If ct is already cancelled, the task
                        // never runs and the await throws a cancellation exception.
                        return Task.Factory.StartNew(() =>
                        {
                            while (h.Reader.Read()) { result.Add((string)h.Reader[0]); }
                        }, ct);
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                logger.LogDebug($"MercuryOutputs_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                return result;
            }, ct).ConfigureAwait(false);
            return result2;
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }

    }
    /// <summary>
    /// Runs the delete procedure and discards its affected-row count, so the caller learns of a
    /// problem only through an exception from ParseException. MercuryOutputs_CheckDelete returns
    /// the strings for the same ID before deleting.
    /// </summary>
    public void MercuryOutputs_Delete(int ID)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null) command = this.LoadStoredProc("MercuryOutputs_Delete")
            .WithSqlParam("ID", DbType.Int32, ID);

                command.ExecuteNonQuery();
                logger.LogDebug($"MercuryOutputs_Delete @ID={ID}");
            });
            return;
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
}
