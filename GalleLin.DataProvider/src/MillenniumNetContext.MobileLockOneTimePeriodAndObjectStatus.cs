/*
 * Runs a set of stored procedures on this context's database connection, each in a synchronous and
 * an asynchronous form that follow the same steps. The mobile-lock download pair goes through the
 * shared _PrepareCommand helpers and reads rows into a list. The tenant and status methods instead
 * build a DbCommand by hand on the Entity Framework connection, add parameters through
 * AddProcedureParameter and run the call inside ExecutionExceptionHelper. Any exception is
 * rethrown through ParseException with the command attached. The command variable is shared
 * between the delegate, the catch and the finally block, so a failed command can be reported and
 * is disposed whether or not the call succeeds.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Data.Common;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using System.Threading.Tasks;
using System;
using GalleLin.DataProvider.Models;
using static GalleLin.DataProvider.Extensions.EFExtensions;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Reads the one-time-period items for a controller. When the reader callback yields no list,
    /// the caller gets an empty list rather than null.
    /// </summary>
    public IList<MobileLockOneTimePeriodItem> MobileLockOneTimePeriod_GetToDownload(int controllerID)
    {
        logger.LogDebug($"{MobileLockOneTimePeriod_GetToDownload}({controllerID})");

        // The delegate returns the list, and this method returns whatever _PrepareCommand returns.
        return _PrepareCommand(MobileLockOneTimePeriod_GetToDownloadCmd, (c) =>
	    {
			IList<MobileLockOneTimePeriodItem>? result = null;
			c.WithSqlParam("ControllerID", DbType.Int32, controllerID);
			// SingleResult tells the provider that only one result set is expected, which matches
			// reading a single list.
			c.ExecuteStoredProc((handler) =>
			{
				result = handler.ReadToList<MobileLockOneTimePeriodItem>();
			}, CommandBehavior.SingleResult);
            // The null-conditional call keeps logging from failing when no list was read.
            logger.LogDebug($"{MobileLockOneTimePeriod_GetToDownload} => {result?.ToJson()}");
            return result ?? new List<MobileLockOneTimePeriodItem>();
        });
    }

    public async Task<IList<MobileLockOneTimePeriodItem>> MobileLockOneTimePeriod_GetToDownloadAsync(int controllerID, CancellationToken ct = default)
    {
        logger.LogDebug($"{MobileLockOneTimePeriod_GetToDownload}({controllerID})");

        // The reader callback assigns to this captured variable; the value returned by
        // _PrepareCommandAsync itself is not used.
        IList<MobileLockOneTimePeriodItem>?
	    result = null; await _PrepareCommandAsync<MobileLockOneTimePeriodItem, DataVoid>(MobileLockOneTimePeriod_GetToDownloadCmd, (c) =>
		{
			c.WithSqlParam("ControllerID", DbType.Int32, controllerID);

			// The first tuple element is a default DataVoid, matching the second type argument;
			// the second is the function that reads the rows into result.
			return ValueTask.FromResult<(DataVoid, Func<IDataReader, ValueTask>)>((default, async (h) =>
			{
				result = await h.ReadToListAsync<MobileLockOneTimePeriodItem>();
			}));
		});
            
        logger.LogDebug($"{MobileLockOneTimePeriod_GetToDownload} => {result?.ToJson()}");
        return result ?? new List<MobileLockOneTimePeriodItem>();
    }

    /// <summary>
    /// Creates the parameter through the command so it is of the connection's provider type. A C#
    /// null becomes DBNull.Value, because ADO.NET providers treat a null Value as an unset
    /// parameter rather than SQL NULL. A nullable int or nullable enum with no value boxes to null,
    /// so SiteID = null reaches the procedure as NULL.
    /// </summary>
    private static void AddProcedureParameter(DbCommand command, string name, DbType type, object? value)
    {
        var parameter = command.CreateParameter();
        parameter.ParameterName = name;
        parameter.DbType = type;
        parameter.Value = value ?? DBNull.Value;
        command.Parameters.Add(parameter);
    }

    /// <summary>
    /// Returns the first column of the first row from Objects_GetAltTenant, called with the object
    /// ID and the numeric object type.
    /// </summary>
    public int? Objects_GetAltTenant(int ObjectID, GalleLin.Common.ObjectType ObjectTypeID)
    {
        // Declared outside the delegate so the catch block can pass it to ParseException and the
        // finally block can dispose it; it is still null if the failure comes before
        // CreateCommand.
        DbCommand? command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode<int?>(this, () => 
            {
                // The command uses the context's connection; only the command is disposed
                // afterwards, never the connection.
                command = this.Database.GetDbConnection().CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Objects_GetAltTenant";
                AddProcedureParameter(command, "ObjectID", DbType.Int32, ObjectID);
                // The enum is sent as its underlying integer value.
                AddProcedureParameter(command, "ObjectTypeID", DbType.Int32, (int)ObjectTypeID);

                var scalar = command.ExecuteScalar();
                // ExecuteScalar gives null for no row and DBNull for a NULL value, and both end as
                // null. The unboxing cast only accepts a boxed Int32, so a column of another
                // numeric type throws InvalidCastException, which reaches the catch below.
                return scalar is DBNull ? null : (int?)scalar;
            });
        }
        catch (Exception e)
        {
            // The exception built by ParseException is what the caller receives, not the original
            // one.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Same steps as the synchronous version, with ct passed both to ExecuteCodeAsync and to the
    /// scalar call.
    /// </summary>
    public async Task<int?> Objects_GetAltTenantAsync(int ObjectID, GalleLin.Common.ObjectType ObjectTypeID, CancellationToken ct = default)
    {
        DbCommand? command = null;
        try
        {
            // ConfigureAwait(false) lets the continuation run without the captured synchronization
            // context.
            return await ExecutionExceptionHelper.ExecuteCodeAsync<int?>(this, async () => 
            {
                command = this.Database.GetDbConnection().CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "Objects_GetAltTenant";
                AddProcedureParameter(command, "ObjectID", DbType.Int32, ObjectID);
                AddProcedureParameter(command, "ObjectTypeID", DbType.Int32, (int)ObjectTypeID);

                // As in the synchronous version, a NULL value gives null as no row does.
                var scalar = await command.ExecuteScalarAsync(ct);
                return scalar is DBNull ? null : (int?)scalar;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // DisposeAsync is awaited so the command is released asynchronously even when the call
            // failed.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Sends a site's communication and device statuses as the integer values of the enums; a null
    /// SiteID reaches the procedure as NULL. Nothing is read back.
    /// </summary>
    public void ObjectStatus_DcdUpdate(int? SiteID, GalleLin.Common.EventStateIDs DCDCommunicationStatus, GalleLin.Common.EventStateIDs RCDCommunicationStatus, GalleLin.Common.EventStateIDs ECUCommunicationStatus, GalleLin.Common.EventStateIDs DeviceStatusCategoryID)
    {
        DbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
        command = this.Database.GetDbConnection().CreateCommand();
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "ObjectStatus_DcdUpdate";
        AddProcedureParameter(command, "SiteID", DbType.Int32, SiteID);
        AddProcedureParameter(command, "DCDCommunicationStatus", DbType.Int32, (int)DCDCommunicationStatus);
        AddProcedureParameter(command, "RCDCommunicationStatus", DbType.Int32, (int)RCDCommunicationStatus);
        AddProcedureParameter(command, "ECUCommunicationStatus", DbType.Int32, (int)ECUCommunicationStatus);
        AddProcedureParameter(command, "DeviceStatusCategoryID", DbType.Int32, (int)DeviceStatusCategoryID);
        // The affected-row count returned here is discarded.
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

    /// <summary>
    /// Asynchronous form of ObjectStatus_DcdUpdate with the same parameters, plus cancellation
    /// through ct.
    /// </summary>
    public async Task ObjectStatus_DcdUpdateAsync(int? SiteID, GalleLin.Common.EventStateIDs DCDCommunicationStatus, GalleLin.Common.EventStateIDs RCDCommunicationStatus, GalleLin.Common.EventStateIDs ECUCommunicationStatus, GalleLin.Common.EventStateIDs DeviceStatusCategoryID, CancellationToken ct = default)
    {
        DbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
        command = this.Database.GetDbConnection().CreateCommand();
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "ObjectStatus_DcdUpdate";
        AddProcedureParameter(command, "SiteID", DbType.Int32, SiteID);
        AddProcedureParameter(command, "DCDCommunicationStatus", DbType.Int32, (int)DCDCommunicationStatus);
        AddProcedureParameter(command, "RCDCommunicationStatus", DbType.Int32, (int)RCDCommunicationStatus);
        AddProcedureParameter(command, "ECUCommunicationStatus", DbType.Int32, (int)ECUCommunicationStatus);
        AddProcedureParameter(command, "DeviceStatusCategoryID", DbType.Int32, (int)DeviceStatusCategoryID);
        await command.ExecuteNonQueryAsync(ct);
}, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
    	{
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Lists object statuses with three optional filters; any filter left null is sent as NULL.
    /// </summary>
    public IList<ObjectStatus> ObjectStatus_GetList(int? ObjectID = null, GalleLin.Common.EventStateIDs? EventCategoryID = null, GalleLin.Common.ObjectType? ObjectTypeID = null)
    {
        IList<ObjectStatus>? result = null;
        DbCommand? command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode<IList<ObjectStatus>>(this, () => 
            {
                command = this.Database.GetDbConnection().CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObjectStatus_GetList";
                AddProcedureParameter(command, "ObjectID", DbType.Int32, ObjectID);
                // Casting to int? keeps a missing filter as null, so it becomes NULL rather than a
                // number.
                AddProcedureParameter(command, "EventCategoryID", DbType.Int32, (int?)EventCategoryID);
                AddProcedureParameter(command, "ObjectTypeID", DbType.Int32, (int?)ObjectTypeID);

                // The handler wraps the reader, and using disposes it when the delegate ends,
                // before the finally block disposes the command. The meaning of the true argument
                // is defined in ObjectStatus.
                using var handler = Models.MillenniumNet.ObjectStatus.GetOutputHandler(command.ExecuteReader(), true);
                result = handler.ReadToList<ObjectStatus>();

                // Falls back to an empty list when ReadToList yields null.
                return result ?? new List<ObjectStatus>();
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
    /// Asynchronous form of ObjectStatus_GetList, with ct passed to the reader, the row reading and
    /// ExecuteCodeAsync.
    /// </summary>
    public async Task<IList<ObjectStatus>> ObjectStatus_GetListAsync(int? ObjectID = null, GalleLin.Common.EventStateIDs? EventCategoryID = null, GalleLin.Common.ObjectType? ObjectTypeID = null, CancellationToken ct = default)
    {
        IList<ObjectStatus>? result = null;
        DbCommand? command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ObjectStatus>>(this, async () => 
            {
                command = this.Database.GetDbConnection().CreateCommand();
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObjectStatus_GetList";
                AddProcedureParameter(command, "ObjectID", DbType.Int32, ObjectID);
                AddProcedureParameter(command, "EventCategoryID", DbType.Int32, (int?)EventCategoryID);
                AddProcedureParameter(command, "ObjectTypeID", DbType.Int32, (int?)ObjectTypeID);

                // The reader is awaited first and then handed to the same output handler as in the
                // synchronous version.
                using var handler = Models.MillenniumNet.ObjectStatus.GetOutputHandler(await command.ExecuteReaderAsync(ct), true);
                result = await handler.ReadToListAsync<ObjectStatus>(ct);

                return result ?? new List<ObjectStatus>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Writes one object status row change through ObjectStatus_Update; Time and CustomStatus are
    /// optional and go as NULL when omitted.
    /// </summary>
    public void ObjectStatus_Update(int ObjectID, GalleLin.Common.EventStateIDs EventCategoryID, GalleLin.Common.ObjectType ObjectTypeID, short EventTypeID, DateTime? Time = null, string? CustomStatus = null)
    {
        DbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
        command = this.Database.GetDbConnection().CreateCommand();
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "ObjectStatus_Update";
        AddProcedureParameter(command, "ObjectID", DbType.Int32, ObjectID);
        AddProcedureParameter(command, "EventCategoryID", DbType.Int32, (int)EventCategoryID);
        AddProcedureParameter(command, "ObjectTypeID", DbType.Int32, (int)ObjectTypeID);
        // EventTypeID is a short, boxed as such but declared as DbType.Int32, so the provider
        // converts it to a 32-bit value.
        AddProcedureParameter(command, "EventTypeID", DbType.Int32, EventTypeID);
        // A null Time goes as NULL under DbType.DateTime.
        AddProcedureParameter(command, "Time", DbType.DateTime, Time);
        // A null CustomStatus also goes as NULL.
        AddProcedureParameter(command, "CustomStatus", DbType.String, CustomStatus);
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

    /// <summary>
    /// Asynchronous form of ObjectStatus_Update with identical parameters, with ct passed to the
    /// execution and to ExecuteNonQueryAsync.
    /// </summary>
    public async Task ObjectStatus_UpdateAsync(int ObjectID, GalleLin.Common.EventStateIDs EventCategoryID, GalleLin.Common.ObjectType ObjectTypeID, short EventTypeID, DateTime? Time = null, string? CustomStatus = null, CancellationToken ct = default)
    {
        DbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
        command = this.Database.GetDbConnection().CreateCommand();
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "ObjectStatus_Update";
        AddProcedureParameter(command, "ObjectID", DbType.Int32, ObjectID);
        AddProcedureParameter(command, "EventCategoryID", DbType.Int32, (int)EventCategoryID);
        AddProcedureParameter(command, "ObjectTypeID", DbType.Int32, (int)ObjectTypeID);
        AddProcedureParameter(command, "EventTypeID", DbType.Int32, EventTypeID);
        AddProcedureParameter(command, "Time", DbType.DateTime, Time);
        AddProcedureParameter(command, "CustomStatus", DbType.String, CustomStatus);
        await command.ExecuteNonQueryAsync(ct);
}, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // As in the other methods, command may still be null here when creating it was the
            // failing step.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
    	{
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
}
