/*
 * Updates one door record by running the "MercuryDoors_Update" stored procedure with values taken
 * from a MercuryDoor, then logs the door as JSON at debug level. The command is built and run
 * inside a delegate given to ExecutionExceptionHelper.ExecuteCode. Any exception is passed, with
 * the command, to ParseException, and its result is thrown. The command is disposed in finally
 * whether the call succeeded or not.
 */
using System;
using System.Data;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Interfaces;
using Common = GalleLin.APIMobile.Controllers.Common;

namespace GalleLin.DataProvider;
public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    public void MercuryDoors_Update(MercuryDoor door)
    {
        // Declared outside the try so that catch and finally can reach it; it is still null if a
        // failure happens before the command is assigned.
        IUltraDbCommand command = null;

        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The command is built only while it is null, so a repeat run of the delegate
                // reuses the same command. Optional IDs that are 0 or negative are sent as -1
                // (RexID 0 becomes -1, RexID 7 stays 7). AltTenantID differs: 0 is kept and only
                // negatives become -1. MRModelID is cast to short to match Int16.
                command ??= this.LoadStoredProc("MercuryDoors_Update")
                    .WithSqlParam("ID", DbType.Int32, door.ID)
                    .WithSqlParam("Name", DbType.String, door.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, door.Description, p => p.Size = 150)
                    .WithSqlParam("MRModelID", DbType.Int16, (short)door.MRModelID)
                    .WithSqlParam("Channel", DbType.Byte, door.Channel)
                    .WithSqlParam("Sio", DbType.Byte, door.Sio)
                    .WithSqlParam("Number", DbType.Byte, door.Number)
                    .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                    .WithSqlParam("IsHasRex", DbType.Boolean, door.IsHasRex)
                    .WithSqlParam("RexID", DbType.Int32, door.RexID > 0 ? door.RexID : -1)
                    .WithSqlParam("RexDisableTimePeriodID", DbType.Int32, door.RexDisableTimePeriodID)
                    .WithSqlParam("IsHasEgress", DbType.Boolean, door.IsHasEgress)
                    .WithSqlParam("EgressID", DbType.Int32, door.EgressID > 0 ? door.EgressID : -1)
                    .WithSqlParam("EgressDisableTimePeriodID", DbType.Int32, door.EgressDisableTimePeriodID)
                    .WithSqlParam("UnlockOnRex", DbType.Boolean, door.UnlockOnRex)
                    .WithSqlParam("ReLockAfterOpen", DbType.Boolean, door.ReLockAfterOpen)
                    .WithSqlParam("UnlockTime", DbType.Int16, door.UnlockTime)
                    .WithSqlParam("MinimumUnlockTime", DbType.Int16, door.MinimumUnlockTime)
                    .WithSqlParam("ShuntTime", DbType.Int16, door.ShuntTime)
                    .WithSqlParam("SecondaryShuntTime", DbType.Int16, door.SecondaryShuntTime)
                    .WithSqlParam("ContactMonitorID", DbType.Int32, door.ContactMonitorID)
                    .WithSqlParam("LockRelayID", DbType.Int32, door.LockRelayID)
                    .WithSqlParam("SecondaryShuntRelayID", DbType.Int32, door.SecondaryShuntRelayID > 0 ? door.SecondaryShuntRelayID : -1)
                    .WithSqlParam("InReaderID", DbType.Int32, door.InReaderID)
                    .WithSqlParam("OutReaderID", DbType.Int32, door.OutReaderID > 0 ? door.OutReaderID : -1)
                    .WithSqlParam("AutoUnlockTimePeriodID", DbType.Int32, door.AutoUnlockTimePeriodID)
                    .WithSqlParam("FirstManIn", DbType.Boolean, door.FirstManIn)
                    .WithSqlParam("Comment", DbType.String, door.Comment, p => p.Size = int.MaxValue)
                    .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID >= 0 ? door.AltTenantID : -1)
                    .WithSqlParam("ToggleTimePeriodID", DbType.Int32, door.ToggleTimePeriodID);

                // Execute with no results
                command.ExecuteNonQuery();
                // Reached only when ExecuteNonQuery returns without throwing, so failed updates
                // are not logged here.
                logger.LogDebug("MercuryDoors_Update " + door.ToJson());
            });
        }
        catch (Exception ex)
        {

            // The exception that ParseException returns is what the caller receives, not the
            // original one; command may be null here.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // The null check skips disposal when the failure came before the command was assigned.
            command?.Dispose();
        }
    }
}
