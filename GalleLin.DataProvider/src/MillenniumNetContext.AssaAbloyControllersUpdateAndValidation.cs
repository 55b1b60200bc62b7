/*
 * Runs three stored procedures for controller records, each in a synchronous and an asynchronous
 * form: an update, a name check and an IP address and port check. Each method builds its command
 * inside a delegate that it hands to ExecuteCode or ExecuteCodeAsync, runs the command, and writes
 * a debug log entry only after the call succeeds. Any exception is replaced by whatever
 * ParseException returns for the command and the error, and the command is disposed in finally.
 * The check methods return true only when the procedure's scalar result converts to exactly 1.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using ICardholders = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholders;
using GalleLin.DataProvider.Models.MillenniumNet;
// ReSharper disable SpecifyStringComparison

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        #region AssaAbloyControllers
        /// <summary>
        /// Sends every editable field of the controller to the update procedure. Strings are
        /// declared with fixed sizes: 150 for Name and Description, 39 for IPAddress and 50 for
        /// TimeZoneID.
        /// </summary>
        public void AssaAbloyControllers_Update(AssaAbloyController controller)
        {
            // Declared outside the try so that catch can give it to ParseException and finally can
            // dispose it. It stays null if building the command throws, so ParseException can
            // receive null.
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // The ??= means that if the delegate runs more than once, the command and its
                    // parameters are built only on the first run and reused after that.
                    command ??= this.LoadStoredProc($"{nameof(AssaAbloyControllers_Update)}")
                                .WithSqlParam("ID", DbType.Int32, controller.ID)
                                .WithSqlParam("Name", DbType.String, controller.Name, p => p.Size = 150)
                                .WithSqlParam("Description", DbType.String, controller.Description, p => p.Size = 150)
                                .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                                .WithSqlParam("IPAddress", DbType.String, controller.IPAddress, p => p.Size = 39)
                                .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                                .WithSqlParam("PollPeriod", DbType.Int16, controller.PollPeriod)
                                .WithSqlParam("TimeZoneID", DbType.String, controller.TimeZoneID, p => p.Size = 50)
                                .WithSqlParam("UseEncryption", DbType.Boolean, controller.UseEncryption);
                    // The affected-row count returned here is discarded, so success means only
                    // that the procedure ran without throwing.
                    command.ExecuteNonQuery();
                    // The controller is serialized with ToJson only after execution, so a failed
                    // update leaves no debug entry.
                    logger.LogDebug($"{nameof(AssaAbloyControllers_Update)} {controller.ToJson()}");
                });
            }
            catch (Exception ex)
            {
                // Throws the exception that ParseException builds from the command and the
                // original error, not the caught exception itself.
                throw this.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Asynchronous twin of AssaAbloyControllers_Update. The same token goes to
        /// ExecuteCodeAsync and to the query, so cancellation can stop either one.
        /// </summary>
        public async Task AssaAbloyControllers_UpdateAsync(AssaAbloyController controller, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // nameof yields "AssaAbloyControllers_Update", the same procedure name the
                    // synchronous method uses.
                    command ??= this.LoadStoredProc($"{nameof(AssaAbloyControllers_Update)}")
                                .WithSqlParam("ID", DbType.Int32, controller.ID)
                                .WithSqlParam("Name", DbType.String, controller.Name, p => p.Size = 150)
                                .WithSqlParam("Description", DbType.String, controller.Description, p => p.Size = 150)
                                .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                                .WithSqlParam("IPAddress", DbType.String, controller.IPAddress, p => p.Size = 39)
                                .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                                .WithSqlParam("PollPeriod", DbType.Int16, controller.PollPeriod)
                                .WithSqlParam("TimeZoneID", DbType.String, controller.TimeZoneID, p => p.Size = 50)
                                .WithSqlParam("UseEncryption", DbType.Boolean, controller.UseEncryption);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"{nameof(AssaAbloyControllers_Update)} {controller.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw this.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    // The command is disposed asynchronously and awaited, so the method does not
                    // complete before the command is released.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Returns whether the procedure accepts Name. ID is passed exactly as given and may be
        /// null.
        /// </summary>
        public bool AssaAbloyControllers_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc($"{nameof(AssaAbloyControllers_ValidateName)}")
                                .WithSqlParam("ID", DbType.Int32, ID)
                                .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                    // Convert.ToInt32 turns a null scalar into 0, so the result is false; a DBNull
                    // value throws instead and ends up in ParseException. For example, a result of
                    // 1 gives true, while 0 or 2 give false.
                    bool retVal = 1 == Convert.ToInt32(command.ExecuteScalar());
                    // The log entry records both inputs and the outcome, so a rejected name can be
                    // traced to the exact arguments.
                    logger.LogDebug($"{nameof(AssaAbloyControllers_ValidateName)} @{nameof(Name)}={Name} @{nameof(ID)}={ID} {retVal}");

                    return retVal;
                });

            }
            catch (Exception ex)
            {
                throw this.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Asynchronous form of AssaAbloyControllers_ValidateName, with the same parameters and the
        /// same rule that only a scalar result of 1 is true.
        /// </summary>
        public async Task<bool> AssaAbloyControllers_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc($"{nameof(AssaAbloyControllers_ValidateName)}")
                                .WithSqlParam("ID", DbType.Int32, ID)
                                .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                    // The scalar is awaited before it is converted, so the same null-to-0 and
                    // DBNull rules apply as in the synchronous form.
                    bool retVal = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"{nameof(AssaAbloyControllers_ValidateName)} @{nameof(Name)}={Name} @{nameof(ID)}={ID} {retVal}");

                    return retVal;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw this.ParseException(command, ex, logger);
            }
            finally
            {
                if(command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Asks the check procedure about an address, an optional port and an optional ID, and
        /// returns true only when the scalar result is 1.
        /// </summary>
        public bool AssaAbloyControllers_ValidateIpAddress(string IPPAddress, short? IPPort = null, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // A string literal is used here because the procedure name spells "IPAddress"
                    // while the method name spells "IpAddress", so nameof would not produce it.
                    command ??= this.LoadStoredProc("AssaAbloyControllers_ValidateIPAddress")
                                .WithSqlParam("ID", DbType.Int32, ID)
                                .WithSqlParam("IPPAddress", DbType.String, IPPAddress, p => p.Size = 39)
                                .WithSqlParam("IPPort", DbType.Int16, IPPort);
                    // The same conversion as the name check: null becomes 0 and gives false, and
                    // only exactly 1 gives true.
                    bool retVal = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"{nameof(AssaAbloyControllers_ValidateName)} @{nameof(IPPAddress)}={IPPAddress}, @{nameof(IPPort)}={IPPort} @{nameof(ID)}={ID} {retVal}");

                    return retVal;
                });

            }
            catch (Exception ex)
            {
                throw this.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous form of AssaAbloyControllers_ValidateIpAddress. The token goes to both
        /// ExecuteCodeAsync and ExecuteScalarAsync.
        /// </summary>
        public async Task<bool> AssaAbloyControllers_ValidateIpAddressAsync(string IPPAddress, short? IPPort = null, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // Uses the same literal procedure name and the same parameter order as the
                    // synchronous form, so both forms call the procedure in the same way.
                    command ??= this.LoadStoredProc("AssaAbloyControllers_ValidateIPAddress")
                                .WithSqlParam("ID", DbType.Int32, ID)
                                .WithSqlParam("IPPAddress", DbType.String, IPPAddress, p => p.Size = 39)
                                .WithSqlParam("IPPort", DbType.Int16, IPPort);
                    // Awaits the scalar and then compares it with 1; any other value, including 0
                    // from a null result, gives false.
                    bool retVal = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"{nameof(AssaAbloyControllers_ValidateName)} @{nameof(IPPAddress)}={IPPAddress}, @{nameof(IPPort)}={IPPort} @{nameof(ID)}={ID} {retVal}");

                    return retVal;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw this.ParseException(command, ex, logger);
            }
            finally
            {
                // Skips disposal when building the command failed and command is still null.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        #endregion
    }
}
