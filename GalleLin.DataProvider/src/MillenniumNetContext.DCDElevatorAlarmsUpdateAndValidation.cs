/*
 * Runs stored procedures that update elevator alarms, check whether an alarm name or number is
 * already used, read an alarm's tenant, and link an elevator car to a floor. Every method follows
 * one pattern: a command variable declared outside the delegate given to ExecuteCode or
 * ExecuteCodeAsync, built on the delegate's first run with typed parameters, executed, and the
 * outcome logged at debug level. Failures pass through command.ParseException with the logger, and
 * whatever that returns is thrown. A finally block disposes the command once it exists. The sync
 * and async pairs use the same procedure names and parameters, and share only the context and
 * logger.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.Enums;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.Common;
using System.Threading;
namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        #region Elevator Alarms 
		/// <summary>
		/// Sends every editable alarm field to DCDElevatorAlarms_Update and returns no result; the
		/// cancellation token reaches both the wrapper and the query.
		/// </summary>
		public async Task DCDElevatorAlarms_UpdateAsync(DCDElevatorAlarm alarm,CancellationToken ct=default)
        {
        	// Declared outside the delegate so that the catch and finally blocks can reach the
        	// command built inside it.
        	IUltraDbCommand command = null;
            try
            {
            	DbContext context = this; //closure
                await context.ExecuteCodeAsync(async ()=>
                {
                	// If the delegate runs more than once, the command built on the first run is
                	// reused, so the parameters are bound only once.
                	if(command==null)
                       {
                         
                        // Name and Description are bound with Size 150, and Number, ShuntDelay and
                        // Priority as Byte, so these fields must fit the declared types.
                        command=context.LoadStoredProc("DCDElevatorAlarms_Update")
                        .WithSqlParam("ID", DbType.Int32, alarm.ID)
                        .WithSqlParam("Name", DbType.String, alarm.Name,p=>{p.Size=150;})
                        .WithSqlParam("Description", DbType.String, alarm.Description,p=>{p.Size=150;})
						.WithSqlParam("ElevatorID", DbType.Int32, alarm.ElevatorID)
						.WithSqlParam("Number", DbType.Byte, alarm.Number)
						.WithSqlParam("IgnoreTimePeriodID", DbType.Int32, alarm.IgnoreTimePeriodID)
						.WithSqlParam("ShuntDelay", DbType.Byte, alarm.ShuntDelay)
						.WithSqlParam("Priority", DbType.Byte, alarm.Priority);
                      }
                       // The debug log on the next line is written only after the procedure has
                       // returned without throwing.
                       await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                       logger.LogDebug("DCDElevatorAlarms_Update "+alarm.ToJson());
                },ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The thrown object is whatever ParseException returns for this command, the
                // caught exception and the logger.
                throw command.ParseException(e, logger);
            }
            finally
            { 
              // Disposal happens only if the delegate got far enough to build the command.
              if(command!=null)
                await command.DisposeAsync().ConfigureAwait(false);
            }

        }
         /// <summary>
         /// Returns whether DCDElevatorAlarms_ValidateName reports a match for the name within the
         /// given elevator. ID is optional and is sent as given, including null.
         /// </summary>
         public bool DCDElevatorAlarms_ValidateName(string Name,int ElevatorID, int? ID=null)
        {
        	IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(()=>
                {
                	// The lazy build lets a repeated run of the delegate reuse the same bound
                	// command.
                	if(command==null)
                       {
                       	command=this.LoadStoredProc("DCDElevatorAlarms_ValidateName")
                       	.WithSqlParam("ID", DbType.Int32, ID)
                       	.WithSqlParam("ElevatorID", DbType.Int32,ElevatorID)
                        .WithSqlParam("Name", DbType.String, Name,p=>{p.Size=150;});
                      }
                       // The result is true only when the scalar converts to exactly 1. For
                       // example, 1 gives true, while 0 or 2 gives false, and a null scalar
                       // converts to 0 and so gives false.
                       bool exists =1==Convert.ToInt32(command.ExecuteScalar());
                       logger.LogDebug($"DCDElevatorAlarms_ValidateName @Name={Name} @ID={ID} {exists}");
                       return exists;
                });
            }
            catch (Exception e)
            {
                throw command.ParseException(e, logger);
            }
            finally
            { command?.Dispose(); }

        }
        /// <summary>
        /// Async twin of DCDElevatorAlarms_ValidateName with the same parameters and the same
        /// 1-means-true rule. The token is passed both to ExecuteCodeAsync and to the scalar call.
        /// </summary>
        public async Task<bool> DCDElevatorAlarms_ValidateNameAsync(string Name,int ElevatorID, int? ID=null,CancellationToken ct=default)
        {
        	IUltraDbCommand command = null;
            try
            {
                
                return await this.ExecuteCodeAsync<bool>(async ()=>
                {
                	if(command==null)
                       {
                       	command=this.LoadStoredProc("DCDElevatorAlarms_ValidateName")
                       	.WithSqlParam("ID", DbType.Int32, ID)
                       	.WithSqlParam("ElevatorID", DbType.Int32,ElevatorID)
                        .WithSqlParam("Name", DbType.String, Name,p=>{p.Size=150;});
                      }
                      // This uses the same rule as the sync version: only a scalar that converts
                      // to 1 yields true.
                      bool exists =1==Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                       logger.LogDebug($"DCDElevatorAlarms_ValidateName @Name={Name} @ID={ID} {exists}");
                       return exists;
                },ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw command.ParseException(e, logger);
            }
            finally
            { 
              if(command!=null)
                await command.DisposeAsync().ConfigureAwait(false);
            }

        }
         /// <summary>
         /// Returns whether DCDElevatorAlarms_ValidateAddress reports a match for the byte Number.
         /// Both ID and ElevatorID are optional and are forwarded as given, including null.
         /// </summary>
         public bool DCDElevatorAlarms_ValidateAddress(byte Number, int? ID=null, int?ElevatorID=null)
        {
        	IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(()=>
                {
                	if(command==null)
                       {
                       	// Number is bound as DbType.Byte, so the valid range is 0 to 255, which is
                       	// already enforced by the C# byte parameter.
                       	command=this.LoadStoredProc("DCDElevatorAlarms_ValidateAddress")
                       	.WithSqlParam("ID", DbType.Int32, ID)
                       	.WithSqlParam("ElevatorID", DbType.Int32,ElevatorID)
                        .WithSqlParam("Number", DbType.Byte, Number);
                      }
                       // This uses the same 1-means-true comparison as the name check; any other
                       // converted value gives false.
                       bool exists =1==Convert.ToInt32(command.ExecuteScalar());
                       logger.LogDebug($"DCDElevatorAlarms_ValidateName @Number={Number}, @ID={ID} @ElevatorID={ElevatorID} {exists}");
                       return exists;
                });
            }
            catch (Exception e)
            {
                throw command.ParseException(e, logger);
            }
            finally
            { command?.Dispose(); }

        }
        /// <summary>
        /// Async twin of DCDElevatorAlarms_ValidateAddress. Here the token reaches the scalar call,
        /// and ExecuteCodeAsync is called without it.
        /// </summary>
        public async Task<bool> DCDElevatorAlarms_ValidateAddressAsync(byte Number, int? ID=null, int?ElevatorID=null, CancellationToken ct=default)
        {
        	IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync<bool>(async ()=>
                {
                	if(command==null)
                       {
                       	command=this.LoadStoredProc("DCDElevatorAlarms_ValidateAddress")
                       	.WithSqlParam("ID", DbType.Int32, ID)
                       	.WithSqlParam("ElevatorID", DbType.Int32,ElevatorID)
                        .WithSqlParam("Number", DbType.Byte, Number);
                      }
                      
                      // The scalar is awaited with the token and then compared to 1, as in the
                      // sync version.
                      bool exists =1==Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                       logger.LogDebug($"DCDElevatorAlarms_ValidateName @Number={Number}, @ID={ID} @ElevatorID={ElevatorID} {exists}");
                       return exists;
                });
            }
            catch (Exception e)
            {
                throw command.ParseException(e, logger);
            }
            finally
            { 
               if(command!=null)
                await command.DisposeAsync().ConfigureAwait(false);
            }

        }
        /// <summary>
        /// Reads a single integer for the alarm ID from DCDElevatorAlarms_GetTenant.
        /// </summary>
        public int DCDElevatorAlarms_GetTenant(int ID)
        {
        	IUltraDbCommand command = null;
            try
            {
                 return this.ExecuteCode(()=>
                {
                	if(command==null)
                       {
                        command=this.LoadStoredProc("DCDElevatorAlarms_GetTenant")
                        .WithSqlParam("ID", DbType.Int32, ID);
                      }
                       // Unboxing with (int) requires the scalar to be a boxed Int32. A null
                       // scalar throws NullReferenceException and another numeric type throws
                       // InvalidCastException, and either one reaches the catch block.
                       var res =(int)command.ExecuteScalar();
                       logger.LogDebug($"DCDElevatorAlarms_GetTenant @ID={ID} {res}");
                       return res;
                });
            }
            catch (Exception e)
            {
                throw command.ParseException(e, logger);
            }
            finally
            { command?.Dispose(); }

        }
        /// <summary>
        /// Async twin of DCDElevatorAlarms_GetTenant, with the token passed both to the wrapper and
        /// to the scalar call.
        /// </summary>
        public async Task<int> DCDElevatorAlarms_GetTenantAsync(int ID, CancellationToken ct=default)
        {
        	IUltraDbCommand command = null;
            try
            {
                 return await this.ExecuteCodeAsync<int>(async ()=>
                {
                	if(command==null)
                       {
                        command=this.LoadStoredProc("DCDElevatorAlarms_GetTenant")
                        .WithSqlParam("ID", DbType.Int32, ID);
                      }
                       // The same unboxing rule as the sync version applies, so a null or
                       // non-Int32 scalar throws into the catch block.
                       var res =(int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                       logger.LogDebug($"DCDElevatorAlarms_GetTenant @ID={ID} {res}");
                       return res;
                },ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw command.ParseException(e, logger);
            }
            finally
            { 
              if(command!=null)
                await command.DisposeAsync().ConfigureAwait(false);
            }

        }
        #endregion
        
        /// <summary>
        /// Links an elevator car to a floor by passing both IDs to DCDElevatorCarFloor_Add. This
        /// method has no async twin in this file and takes no cancellation token.
        /// </summary>
        public void DCDElevatorCarFloor_Add(DCDElevatorCarFloor carFloor)
        {
        	IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(()=>
                {
                	if(command==null)
                       {
                       		command=this.LoadStoredProc("DCDElevatorCarFloor_Add")
                       		.WithSqlParam("ElevatorCarID", DbType.Int32, carFloor.ElevatorCarID)
                        	.WithSqlParam("FloorID", DbType.Int32, carFloor.FloorID);
                      }
                       // The procedure's result is ignored. The link is logged as JSON only after
                       // the call has returned without an exception.
                       command.ExecuteNonQuery();
                       logger.LogDebug("DCDElevatorCarFloor_Add "+carFloor.ToJson());
                });
 		    }
            catch (Exception e)
            {
                // As in the other methods, the exception passes through ParseException before it
                // is thrown.
                throw command.ParseException(e, logger);
            }
            finally
            { command?.Dispose(); }

        }
    }
}
