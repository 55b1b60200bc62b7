// Members of IMillenniumNet that no other part of MillenniumNetContext implements, written in the
// pattern of their siblings (generated once from the interfaces): each runs the stored procedure
// named after the member (without "Async") through ExecutionExceptionHelper, sends its arguments as
// parameters (an entity argument as one parameter per simple property, an ID list as XML), reads the
// result as the siblings read it (ExecuteNonQuery, a scalar, ReadToList) and logs the call at debug
// level; a failure is turned into an ExecutionException by ParseException.
#nullable enable
using System.Data;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>Runs Tenants_GetList.</summary>
        public async Task<IList<Tenant>> Tenants_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<Tenant>>(this, async () =>
                {
                    IList<Tenant>? result = null;
                    command ??= this.LoadStoredProc("Tenants_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Tenant>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Tenants_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Tenant>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AccessLevelObjects_Add.</summary>
        public void AccessLevelObjects_Add(AccessLevelObject accessLevelObject)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AccessLevelObjects_Add")
                        .WithSqlParam("AccessLevelID", DbType.Int32, accessLevelObject.AccessLevelID)
                        .WithSqlParam("ObjectID", DbType.Int32, accessLevelObject.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)accessLevelObject.ObjectTypeID)
                        .WithSqlParam("HardwareTypeID", DbType.Int32, (int)accessLevelObject.HardwareTypeID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, accessLevelObject.TimePeriodID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AccessLevelObjects_Add {accessLevelObject.ToJson()}");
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

        /// <summary>Runs AccessLevelObjects_Add.</summary>
        public async Task AccessLevelObjects_AddAsync(AccessLevelObject accessLevelObject, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AccessLevelObjects_Add")
                        .WithSqlParam("AccessLevelID", DbType.Int32, accessLevelObject.AccessLevelID)
                        .WithSqlParam("ObjectID", DbType.Int32, accessLevelObject.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)accessLevelObject.ObjectTypeID)
                        .WithSqlParam("HardwareTypeID", DbType.Int32, (int)accessLevelObject.HardwareTypeID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, accessLevelObject.TimePeriodID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AccessLevelObjects_Add {accessLevelObject.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AccessLevelObjects_Delete.</summary>
        public void AccessLevelObjects_Delete(AccessLevelObject accessLevelObject)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AccessLevelObjects_Delete")
                        .WithSqlParam("AccessLevelID", DbType.Int32, accessLevelObject.AccessLevelID)
                        .WithSqlParam("ObjectID", DbType.Int32, accessLevelObject.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)accessLevelObject.ObjectTypeID)
                        .WithSqlParam("HardwareTypeID", DbType.Int32, (int)accessLevelObject.HardwareTypeID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, accessLevelObject.TimePeriodID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AccessLevelObjects_Delete {accessLevelObject.ToJson()}");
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

        /// <summary>Runs AccessLevelObjects_Delete.</summary>
        public async Task AccessLevelObjects_DeleteAsync(AccessLevelObject accessLevelObject, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AccessLevelObjects_Delete")
                        .WithSqlParam("AccessLevelID", DbType.Int32, accessLevelObject.AccessLevelID)
                        .WithSqlParam("ObjectID", DbType.Int32, accessLevelObject.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)accessLevelObject.ObjectTypeID)
                        .WithSqlParam("HardwareTypeID", DbType.Int32, (int)accessLevelObject.HardwareTypeID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, accessLevelObject.TimePeriodID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AccessLevelObjects_Delete {accessLevelObject.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AccessLevelObjects_GetList.</summary>
        public IList<AccessLevelObject> AccessLevelObjects_GetList(int? AccessLevelID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AccessLevelObject>>(this, () =>
                {
                    IList<AccessLevelObject>? result = null;
                    command ??= this.LoadStoredProc("AccessLevelObjects_GetList")
                        .WithSqlParam("AccessLevelID", DbType.Int32, AccessLevelID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AccessLevelObject>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AccessLevelObjects_GetList @AccessLevelID={AccessLevelID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AccessLevelObject>();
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

        /// <summary>Runs AccessLevelObjects_GetList.</summary>
        public async Task<IList<AccessLevelObject>> AccessLevelObjects_GetListAsync(int? AccessLevelID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AccessLevelObject>>(this, async () =>
                {
                    IList<AccessLevelObject>? result = null;
                    command ??= this.LoadStoredProc("AccessLevelObjects_GetList")
                        .WithSqlParam("AccessLevelID", DbType.Int32, AccessLevelID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<AccessLevelObject>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AccessLevelObjects_GetList @AccessLevelID={AccessLevelID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AccessLevelObject>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AccessLevelObjects_DCDGetList.</summary>
        public IList<DCDAccessLevelObject> AccessLevelObjects_DCDGetList(int siteID, int? accessLevelID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDAccessLevelObject>>(this, () =>
                {
                    IList<DCDAccessLevelObject>? result = null;
                    command ??= this.LoadStoredProc("AccessLevelObjects_DCDGetList")
                        .WithSqlParam("siteID", DbType.Int32, siteID)
                        .WithSqlParam("accessLevelID", DbType.Int32, accessLevelID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDAccessLevelObject>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AccessLevelObjects_DCDGetList @siteID={siteID}, @accessLevelID={accessLevelID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDAccessLevelObject>();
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

        /// <summary>Runs AccessLevelObjects_DCDGetList.</summary>
        public async Task<IList<DCDAccessLevelObject>> AccessLevelObjects_DCDGetListAsync(int siteID, int? accessLevelID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDAccessLevelObject>>(this, async () =>
                {
                    IList<DCDAccessLevelObject>? result = null;
                    command ??= this.LoadStoredProc("AccessLevelObjects_DCDGetList")
                        .WithSqlParam("siteID", DbType.Int32, siteID)
                        .WithSqlParam("accessLevelID", DbType.Int32, accessLevelID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDAccessLevelObject>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AccessLevelObjects_DCDGetList @siteID={siteID}, @accessLevelID={accessLevelID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDAccessLevelObject>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AccessLevels_Add.</summary>
        public AccessLevel AccessLevels_Add(AccessLevel accessLevel)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<AccessLevel>(this, () =>
                {
                    command ??= this.LoadStoredProc("AccessLevels_Add")
                        .WithSqlParam("Name", DbType.String, accessLevel.Name)
                        .WithSqlParam("Description", DbType.String, accessLevel.Description)
                        .WithSqlParam("TenantID", DbType.Int32, accessLevel.TenantID)
                        .WithSqlParam("AssaAbloyAccessLevelTypeID", DbType.Int32, (int)accessLevel.AssaAbloyAccessLevelTypeID)
                        .WithSqlParam("CardholdersCount", DbType.Int32, accessLevel.CardholdersCount);
                    accessLevel.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AccessLevels_Add {accessLevel.ToJson()}");
                    return accessLevel;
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

        /// <summary>Runs AccessLevels_Add.</summary>
        public async Task<AccessLevel> AccessLevels_AddAsync(AccessLevel accessLevel, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<AccessLevel>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AccessLevels_Add")
                        .WithSqlParam("Name", DbType.String, accessLevel.Name)
                        .WithSqlParam("Description", DbType.String, accessLevel.Description)
                        .WithSqlParam("TenantID", DbType.Int32, accessLevel.TenantID)
                        .WithSqlParam("AssaAbloyAccessLevelTypeID", DbType.Int32, (int)accessLevel.AssaAbloyAccessLevelTypeID)
                        .WithSqlParam("CardholdersCount", DbType.Int32, accessLevel.CardholdersCount);
                    accessLevel.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AccessLevels_Add {accessLevel.ToJson()}");
                    return accessLevel;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AccessLevels_CheckDelete.</summary>
        public IList<string> AccessLevels_CheckDelete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("AccessLevels_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"AccessLevels_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs AccessLevels_CheckDelete.</summary>
        public async Task<IList<string>> AccessLevels_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("AccessLevels_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AccessLevels_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AccessLevels_Delete.</summary>
        public void AccessLevels_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AccessLevels_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AccessLevels_Delete @ID={ID}");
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

        /// <summary>Runs AccessLevels_Delete.</summary>
        public async Task AccessLevels_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AccessLevels_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AccessLevels_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AccessLevels_GetList.</summary>
        public IList<AccessLevel> AccessLevels_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AccessLevel>>(this, () =>
                {
                    IList<AccessLevel>? result = null;
                    command ??= this.LoadStoredProc("AccessLevels_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AccessLevel>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AccessLevels_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AccessLevel>();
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

        /// <summary>Runs AcknowledgementTemplates_Update.</summary>
        public async Task AcknowledgementTemplates_UpdateAsync(AcknowledgementTemplate acknowledgementTemplate, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AcknowledgementTemplates_Update")
                        .WithSqlParam("ID", DbType.Int32, acknowledgementTemplate.ID)
                        .WithSqlParam("Name", DbType.String, acknowledgementTemplate.Name)
                        .WithSqlParam("AlarmAckMessagesID", DbType.Int32, acknowledgementTemplate.AlarmAckMessagesID)
                        .WithSqlParam("Priority", DbType.Byte, acknowledgementTemplate.Priority)
                        .WithSqlParam("Acknowledgements", DbType.Byte, acknowledgementTemplate.Acknowledgements)
                        .WithSqlParam("PrimaryTime", DbType.DateTime, acknowledgementTemplate.PrimaryTime)
                        .WithSqlParam("SecondaryTime", DbType.DateTime, acknowledgementTemplate.SecondaryTime)
                        .WithSqlParam("ActiveAlarmClear", DbType.Boolean, acknowledgementTemplate.ActiveAlarmClear)
                        .WithSqlParam("AutoAlarmClear", DbType.Boolean, acknowledgementTemplate.AutoAlarmClear)
                        .WithSqlParam("CommentRequired", DbType.Boolean, acknowledgementTemplate.CommentRequired);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AcknowledgementTemplates_Update {acknowledgementTemplate.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AcknowledgementTemplates_ValidateName.</summary>
        public bool AcknowledgementTemplates_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("AcknowledgementTemplates_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AcknowledgementTemplates_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs AcknowledgementTemplates_ValidateName.</summary>
        public async Task<bool> AcknowledgementTemplates_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AcknowledgementTemplates_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AcknowledgementTemplates_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmAckMessages_Add.</summary>
        public AlarmAckMessage AlarmAckMessages_Add(AlarmAckMessage alarmAckMessage)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<AlarmAckMessage>(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_Add")
                        .WithSqlParam("Name", DbType.String, alarmAckMessage.Name)
                        .WithSqlParam("Description", DbType.String, alarmAckMessage.Description)
                        .WithSqlParam("Message", DbType.String, alarmAckMessage.Message)
                        .WithSqlParam("IsAlarm", DbType.Boolean, alarmAckMessage.IsAlarm);
                    alarmAckMessage.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AlarmAckMessages_Add {alarmAckMessage.ToJson()}");
                    return alarmAckMessage;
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

        /// <summary>Runs AlarmAckMessages_ValidateName.</summary>
        public bool AlarmAckMessages_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AlarmAckMessages_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs AlarmAckMessages_Update.</summary>
        public async Task AlarmAckMessages_UpdateAsync(AlarmAckMessage alarmAckMessage, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_Update")
                        .WithSqlParam("ID", DbType.Int32, alarmAckMessage.ID)
                        .WithSqlParam("Name", DbType.String, alarmAckMessage.Name)
                        .WithSqlParam("Description", DbType.String, alarmAckMessage.Description)
                        .WithSqlParam("Message", DbType.String, alarmAckMessage.Message)
                        .WithSqlParam("IsAlarm", DbType.Boolean, alarmAckMessage.IsAlarm);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmAckMessages_Update {alarmAckMessage.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmAckMessages_ValidateName.</summary>
        public async Task<bool> AlarmAckMessages_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AlarmAckMessages_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmEventDefinitions_Delete.</summary>
        public void AlarmEventDefinitions_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitions_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AlarmEventDefinitions_Delete @ID={ID}");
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

        /// <summary>Runs AlarmEventDefinitions_GetList.</summary>
        public IList<AlarmEventDefinition> AlarmEventDefinitions_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AlarmEventDefinition>>(this, () =>
                {
                    IList<AlarmEventDefinition>? result = null;
                    command ??= this.LoadStoredProc("AlarmEventDefinitions_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AlarmEventDefinition>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AlarmEventDefinitions_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AlarmEventDefinition>();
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

        /// <summary>Runs AlarmEventDefinitions_Add.</summary>
        public AlarmEventDefinition AlarmEventDefinitions_Add(AlarmEventDefinition alarmEventDefinition, int operatorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<AlarmEventDefinition>(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitions_Add")
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)alarmEventDefinition.EventCategoryID)
                        .WithSqlParam("EventTypeID", DbType.Int16, alarmEventDefinition.EventTypeID)
                        .WithSqlParam("ObjectID", DbType.Int32, alarmEventDefinition.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)alarmEventDefinition.ObjectTypeID)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int)alarmEventDefinition.GlobalObjectTypeID)
                        .WithSqlParam("TenantID", DbType.Int32, alarmEventDefinition.TenantID)
                        .WithSqlParam("EventSourceID", DbType.Int32, alarmEventDefinition.EventSourceID)
                        .WithSqlParam("EventSourceObjectTypeID", DbType.Int32, (int)alarmEventDefinition.EventSourceObjectTypeID)
                        .WithSqlParam("IsAlarm", DbType.Boolean, alarmEventDefinition.IsAlarm)
                        .WithSqlParam("Name", DbType.String, alarmEventDefinition.Name)
                        .WithSqlParam("AlarmTriggerDelay", DbType.Int32, alarmEventDefinition.AlarmTriggerDelay)
                        .WithSqlParam("TimePeriodID", DbType.Int32, alarmEventDefinition.TimePeriodID)
                        .WithSqlParam("OutputID", DbType.Int32, alarmEventDefinition.OutputID)
                        .WithSqlParam("OutputObjectTypeID", DbType.Int32, (int)alarmEventDefinition.OutputObjectTypeID)
                        .WithSqlParam("OutputCommandID", DbType.Int32, (int)alarmEventDefinition.OutputCommandID)
                        .WithSqlParam("OutputTimePeriodID", DbType.Int32, alarmEventDefinition.OutputTimePeriodID)
                        .WithSqlParam("InputID", DbType.Int32, alarmEventDefinition.InputID)
                        .WithSqlParam("InputObjectTypeID", DbType.Int32, (int)alarmEventDefinition.InputObjectTypeID)
                        .WithSqlParam("InputCommandID", DbType.Int32, (int)alarmEventDefinition.InputCommandID)
                        .WithSqlParam("InputTimePeriodID", DbType.Int32, alarmEventDefinition.InputTimePeriodID)
                        .WithSqlParam("InputDurationTime", DbType.Int32, alarmEventDefinition.InputDurationTime)
                        .WithSqlParam("RoutingTemplateID", DbType.Int32, alarmEventDefinition.RoutingTemplateID)
                        .WithSqlParam("CameraID", DbType.Int32, alarmEventDefinition.CameraID)
                        .WithSqlParam("IntercomID", DbType.Int32, alarmEventDefinition.IntercomID)
                        .WithSqlParam("HotCommandID", DbType.Int32, alarmEventDefinition.HotCommandID)
                        .WithSqlParam("PlaySoundID", DbType.Int32, alarmEventDefinition.PlaySoundID)
                        .WithSqlParam("ShowPopUp", DbType.Boolean, alarmEventDefinition.ShowPopUp)
                        .WithSqlParam("IsDisplayedInEventsList", DbType.Boolean, alarmEventDefinition.IsDisplayedInEventsList)
                        .WithSqlParam("operatorID", DbType.Int32, operatorID);
                    alarmEventDefinition.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AlarmEventDefinitions_Add {alarmEventDefinition.ToJson()}, @operatorID={operatorID}");
                    return alarmEventDefinition;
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

        /// <summary>Runs AlarmEventDefinitions_Update.</summary>
        public void AlarmEventDefinitions_Update(AlarmEventDefinition alarmEventDefinition, int operatorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitions_Update")
                        .WithSqlParam("ID", DbType.Int32, alarmEventDefinition.ID)
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)alarmEventDefinition.EventCategoryID)
                        .WithSqlParam("EventTypeID", DbType.Int16, alarmEventDefinition.EventTypeID)
                        .WithSqlParam("ObjectID", DbType.Int32, alarmEventDefinition.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)alarmEventDefinition.ObjectTypeID)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int)alarmEventDefinition.GlobalObjectTypeID)
                        .WithSqlParam("TenantID", DbType.Int32, alarmEventDefinition.TenantID)
                        .WithSqlParam("EventSourceID", DbType.Int32, alarmEventDefinition.EventSourceID)
                        .WithSqlParam("EventSourceObjectTypeID", DbType.Int32, (int)alarmEventDefinition.EventSourceObjectTypeID)
                        .WithSqlParam("IsAlarm", DbType.Boolean, alarmEventDefinition.IsAlarm)
                        .WithSqlParam("Name", DbType.String, alarmEventDefinition.Name)
                        .WithSqlParam("AlarmTriggerDelay", DbType.Int32, alarmEventDefinition.AlarmTriggerDelay)
                        .WithSqlParam("TimePeriodID", DbType.Int32, alarmEventDefinition.TimePeriodID)
                        .WithSqlParam("OutputID", DbType.Int32, alarmEventDefinition.OutputID)
                        .WithSqlParam("OutputObjectTypeID", DbType.Int32, (int)alarmEventDefinition.OutputObjectTypeID)
                        .WithSqlParam("OutputCommandID", DbType.Int32, (int)alarmEventDefinition.OutputCommandID)
                        .WithSqlParam("OutputTimePeriodID", DbType.Int32, alarmEventDefinition.OutputTimePeriodID)
                        .WithSqlParam("InputID", DbType.Int32, alarmEventDefinition.InputID)
                        .WithSqlParam("InputObjectTypeID", DbType.Int32, (int)alarmEventDefinition.InputObjectTypeID)
                        .WithSqlParam("InputCommandID", DbType.Int32, (int)alarmEventDefinition.InputCommandID)
                        .WithSqlParam("InputTimePeriodID", DbType.Int32, alarmEventDefinition.InputTimePeriodID)
                        .WithSqlParam("InputDurationTime", DbType.Int32, alarmEventDefinition.InputDurationTime)
                        .WithSqlParam("RoutingTemplateID", DbType.Int32, alarmEventDefinition.RoutingTemplateID)
                        .WithSqlParam("CameraID", DbType.Int32, alarmEventDefinition.CameraID)
                        .WithSqlParam("IntercomID", DbType.Int32, alarmEventDefinition.IntercomID)
                        .WithSqlParam("HotCommandID", DbType.Int32, alarmEventDefinition.HotCommandID)
                        .WithSqlParam("PlaySoundID", DbType.Int32, alarmEventDefinition.PlaySoundID)
                        .WithSqlParam("ShowPopUp", DbType.Boolean, alarmEventDefinition.ShowPopUp)
                        .WithSqlParam("IsDisplayedInEventsList", DbType.Boolean, alarmEventDefinition.IsDisplayedInEventsList)
                        .WithSqlParam("operatorID", DbType.Int32, operatorID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AlarmEventDefinitions_Update {alarmEventDefinition.ToJson()}, @operatorID={operatorID}");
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

        /// <summary>Runs AlarmEventDefinitions_Delete.</summary>
        public async Task AlarmEventDefinitions_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitions_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmEventDefinitions_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmEventDefinitions_GetList.</summary>
        public async Task<IList<AlarmEventDefinition>> AlarmEventDefinitions_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AlarmEventDefinition>>(this, async () =>
                {
                    IList<AlarmEventDefinition>? result = null;
                    command ??= this.LoadStoredProc("AlarmEventDefinitions_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<AlarmEventDefinition>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmEventDefinitions_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AlarmEventDefinition>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmEventDefinitions_Add.</summary>
        public async Task<AlarmEventDefinition> AlarmEventDefinitions_AddAsync(AlarmEventDefinition alarmEventDefinition, int operatorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<AlarmEventDefinition>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitions_Add")
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)alarmEventDefinition.EventCategoryID)
                        .WithSqlParam("EventTypeID", DbType.Int16, alarmEventDefinition.EventTypeID)
                        .WithSqlParam("ObjectID", DbType.Int32, alarmEventDefinition.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)alarmEventDefinition.ObjectTypeID)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int)alarmEventDefinition.GlobalObjectTypeID)
                        .WithSqlParam("TenantID", DbType.Int32, alarmEventDefinition.TenantID)
                        .WithSqlParam("EventSourceID", DbType.Int32, alarmEventDefinition.EventSourceID)
                        .WithSqlParam("EventSourceObjectTypeID", DbType.Int32, (int)alarmEventDefinition.EventSourceObjectTypeID)
                        .WithSqlParam("IsAlarm", DbType.Boolean, alarmEventDefinition.IsAlarm)
                        .WithSqlParam("Name", DbType.String, alarmEventDefinition.Name)
                        .WithSqlParam("AlarmTriggerDelay", DbType.Int32, alarmEventDefinition.AlarmTriggerDelay)
                        .WithSqlParam("TimePeriodID", DbType.Int32, alarmEventDefinition.TimePeriodID)
                        .WithSqlParam("OutputID", DbType.Int32, alarmEventDefinition.OutputID)
                        .WithSqlParam("OutputObjectTypeID", DbType.Int32, (int)alarmEventDefinition.OutputObjectTypeID)
                        .WithSqlParam("OutputCommandID", DbType.Int32, (int)alarmEventDefinition.OutputCommandID)
                        .WithSqlParam("OutputTimePeriodID", DbType.Int32, alarmEventDefinition.OutputTimePeriodID)
                        .WithSqlParam("InputID", DbType.Int32, alarmEventDefinition.InputID)
                        .WithSqlParam("InputObjectTypeID", DbType.Int32, (int)alarmEventDefinition.InputObjectTypeID)
                        .WithSqlParam("InputCommandID", DbType.Int32, (int)alarmEventDefinition.InputCommandID)
                        .WithSqlParam("InputTimePeriodID", DbType.Int32, alarmEventDefinition.InputTimePeriodID)
                        .WithSqlParam("InputDurationTime", DbType.Int32, alarmEventDefinition.InputDurationTime)
                        .WithSqlParam("RoutingTemplateID", DbType.Int32, alarmEventDefinition.RoutingTemplateID)
                        .WithSqlParam("CameraID", DbType.Int32, alarmEventDefinition.CameraID)
                        .WithSqlParam("IntercomID", DbType.Int32, alarmEventDefinition.IntercomID)
                        .WithSqlParam("HotCommandID", DbType.Int32, alarmEventDefinition.HotCommandID)
                        .WithSqlParam("PlaySoundID", DbType.Int32, alarmEventDefinition.PlaySoundID)
                        .WithSqlParam("ShowPopUp", DbType.Boolean, alarmEventDefinition.ShowPopUp)
                        .WithSqlParam("IsDisplayedInEventsList", DbType.Boolean, alarmEventDefinition.IsDisplayedInEventsList)
                        .WithSqlParam("operatorID", DbType.Int32, operatorID);
                    alarmEventDefinition.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AlarmEventDefinitions_Add {alarmEventDefinition.ToJson()}, @operatorID={operatorID}");
                    return alarmEventDefinition;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmEventDefinitions_Update.</summary>
        public async Task AlarmEventDefinitions_UpdateAsync(AlarmEventDefinition alarmEventDefinition, int operatorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitions_Update")
                        .WithSqlParam("ID", DbType.Int32, alarmEventDefinition.ID)
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)alarmEventDefinition.EventCategoryID)
                        .WithSqlParam("EventTypeID", DbType.Int16, alarmEventDefinition.EventTypeID)
                        .WithSqlParam("ObjectID", DbType.Int32, alarmEventDefinition.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)alarmEventDefinition.ObjectTypeID)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int)alarmEventDefinition.GlobalObjectTypeID)
                        .WithSqlParam("TenantID", DbType.Int32, alarmEventDefinition.TenantID)
                        .WithSqlParam("EventSourceID", DbType.Int32, alarmEventDefinition.EventSourceID)
                        .WithSqlParam("EventSourceObjectTypeID", DbType.Int32, (int)alarmEventDefinition.EventSourceObjectTypeID)
                        .WithSqlParam("IsAlarm", DbType.Boolean, alarmEventDefinition.IsAlarm)
                        .WithSqlParam("Name", DbType.String, alarmEventDefinition.Name)
                        .WithSqlParam("AlarmTriggerDelay", DbType.Int32, alarmEventDefinition.AlarmTriggerDelay)
                        .WithSqlParam("TimePeriodID", DbType.Int32, alarmEventDefinition.TimePeriodID)
                        .WithSqlParam("OutputID", DbType.Int32, alarmEventDefinition.OutputID)
                        .WithSqlParam("OutputObjectTypeID", DbType.Int32, (int)alarmEventDefinition.OutputObjectTypeID)
                        .WithSqlParam("OutputCommandID", DbType.Int32, (int)alarmEventDefinition.OutputCommandID)
                        .WithSqlParam("OutputTimePeriodID", DbType.Int32, alarmEventDefinition.OutputTimePeriodID)
                        .WithSqlParam("InputID", DbType.Int32, alarmEventDefinition.InputID)
                        .WithSqlParam("InputObjectTypeID", DbType.Int32, (int)alarmEventDefinition.InputObjectTypeID)
                        .WithSqlParam("InputCommandID", DbType.Int32, (int)alarmEventDefinition.InputCommandID)
                        .WithSqlParam("InputTimePeriodID", DbType.Int32, alarmEventDefinition.InputTimePeriodID)
                        .WithSqlParam("InputDurationTime", DbType.Int32, alarmEventDefinition.InputDurationTime)
                        .WithSqlParam("RoutingTemplateID", DbType.Int32, alarmEventDefinition.RoutingTemplateID)
                        .WithSqlParam("CameraID", DbType.Int32, alarmEventDefinition.CameraID)
                        .WithSqlParam("IntercomID", DbType.Int32, alarmEventDefinition.IntercomID)
                        .WithSqlParam("HotCommandID", DbType.Int32, alarmEventDefinition.HotCommandID)
                        .WithSqlParam("PlaySoundID", DbType.Int32, alarmEventDefinition.PlaySoundID)
                        .WithSqlParam("ShowPopUp", DbType.Boolean, alarmEventDefinition.ShowPopUp)
                        .WithSqlParam("IsDisplayedInEventsList", DbType.Boolean, alarmEventDefinition.IsDisplayedInEventsList)
                        .WithSqlParam("operatorID", DbType.Int32, operatorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmEventDefinitions_Update {alarmEventDefinition.ToJson()}, @operatorID={operatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmSounds_Delete.</summary>
        public void AlarmSounds_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmSounds_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AlarmSounds_Delete @ID={ID}");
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

        /// <summary>Runs AlarmSounds_Add.</summary>
        public AlarmSound AlarmSounds_Add(AlarmSound alarmSound)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<AlarmSound>(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmSounds_Add")
                        .WithSqlParam("Name", DbType.String, alarmSound.Name)
                        .WithSqlParam("Revision", DbType.Int32, alarmSound.Revision);
                    alarmSound.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AlarmSounds_Add {alarmSound.ToJson()}");
                    return alarmSound;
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

        /// <summary>Runs AlarmSounds_Delete.</summary>
        public async Task AlarmSounds_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmSounds_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmSounds_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmSounds_Add.</summary>
        public async Task<AlarmSound> AlarmSounds_AddAsync(AlarmSound alarmSound, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<AlarmSound>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmSounds_Add")
                        .WithSqlParam("Name", DbType.String, alarmSound.Name)
                        .WithSqlParam("Revision", DbType.Int32, alarmSound.Revision);
                    alarmSound.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AlarmSounds_Add {alarmSound.ToJson()}");
                    return alarmSound;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyAccessLevel_GetList.</summary>
        public IList<AssaAbloyAccessLevel> AssaAbloyAccessLevel_GetList(int ControllerID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AssaAbloyAccessLevel>>(this, () =>
                {
                    IList<AssaAbloyAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyAccessLevel_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AssaAbloyAccessLevel>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AssaAbloyAccessLevel_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyAccessLevel>();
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

        /// <summary>Runs AssaAbloyAccessLevel_GetCards.</summary>
        public IList<AssaAbloyAccessLevelCard> AssaAbloyAccessLevel_GetCards(int ControllerID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AssaAbloyAccessLevelCard>>(this, () =>
                {
                    IList<AssaAbloyAccessLevelCard>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyAccessLevel_GetCards")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AssaAbloyAccessLevelCard>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AssaAbloyAccessLevel_GetCards @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyAccessLevelCard>();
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

        /// <summary>Runs AssaAbloyAccessLevel_GetList.</summary>
        public async Task<IList<AssaAbloyAccessLevel>> AssaAbloyAccessLevel_GetListAsync(int ControllerID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AssaAbloyAccessLevel>>(this, async () =>
                {
                    IList<AssaAbloyAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyAccessLevel_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<AssaAbloyAccessLevel>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyAccessLevel_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyAccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyCardFormats_Modify.</summary>
        public async Task AssaAbloyCardFormats_ModifyAsync(AssaAbloyCardFormat cardFormat, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyCardFormats_Modify")
                        .WithSqlParam("AssaAbloyCardFormatID", DbType.Int32, cardFormat.AssaAbloyCardFormatID)
                        .WithSqlParam("Name", DbType.String, cardFormat.Name);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyCardFormats_Modify {cardFormat.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyCardMap_GetCardholderID.</summary>
        public int AssaAbloyCardMap_GetCardholderID(int ControllerID, Guid Address)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<int>(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyCardMap_GetCardholderID")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Address", DbType.Guid, Address);
                    var scalar = command.ExecuteScalar();
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"AssaAbloyCardMap_GetCardholderID @ControllerID={ControllerID}, @Address={Address} {result}");
                    return result;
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

        /// <summary>Runs AssaAbloyCardMap_GetList.</summary>
        public IList<AssaAbloyCardMap> AssaAbloyCardMap_GetList(int ControllerID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AssaAbloyCardMap>>(this, () =>
                {
                    IList<AssaAbloyCardMap>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyCardMap_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AssaAbloyCardMap>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AssaAbloyCardMap_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyCardMap>();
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

        /// <summary>Runs AssaAbloyCardMap_Update.</summary>
        public void AssaAbloyCardMap_Update(AssaAbloyCardMap map)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyCardMap_Update")
                        .WithSqlParam("ID", DbType.Int32, map.ID)
                        .WithSqlParam("ControllerID", DbType.Int32, map.ControllerID)
                        .WithSqlParam("Address", DbType.Guid, map.Address);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AssaAbloyCardMap_Update {map.ToJson()}");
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

        /// <summary>Runs AssaAbloyCardMap_Delete.</summary>
        public void AssaAbloyCardMap_Delete(int ControllerID, Guid? Address)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyCardMap_Delete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Address", DbType.Guid, Address);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AssaAbloyCardMap_Delete @ControllerID={ControllerID}, @Address={Address}");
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

        /// <summary>Runs AssaAbloyCardMap_GetCardholderID.</summary>
        public async Task<int> AssaAbloyCardMap_GetCardholderIDAsync(int ControllerID, Guid Address, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<int>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyCardMap_GetCardholderID")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Address", DbType.Guid, Address);
                    var scalar = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"AssaAbloyCardMap_GetCardholderID @ControllerID={ControllerID}, @Address={Address} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyCardMap_GetList.</summary>
        public async Task<IList<AssaAbloyCardMap>> AssaAbloyCardMap_GetListAsync(int ControllerID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AssaAbloyCardMap>>(this, async () =>
                {
                    IList<AssaAbloyCardMap>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyCardMap_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<AssaAbloyCardMap>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyCardMap_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyCardMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyCardMap_Update.</summary>
        public async Task AssaAbloyCardMap_UpdateAsync(AssaAbloyCardMap map, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyCardMap_Update")
                        .WithSqlParam("ID", DbType.Int32, map.ID)
                        .WithSqlParam("ControllerID", DbType.Int32, map.ControllerID)
                        .WithSqlParam("Address", DbType.Guid, map.Address);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyCardMap_Update {map.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyCardMap_Delete.</summary>
        public async Task AssaAbloyCardMap_DeleteAsync(int ControllerID, Guid? Address, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyCardMap_Delete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Address", DbType.Guid, Address);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyCardMap_Delete @ControllerID={ControllerID}, @Address={Address}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyDoors_Delete.</summary>
        public void AssaAbloyDoors_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDoors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AssaAbloyDoors_Delete @ID={ID}");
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

        /// <summary>Runs AssaAbloyDoors_GetList.</summary>
        public IList<AssaAbloyDoor> AssaAbloyDoors_GetList(int? ID = default, int? OperatorID = default, int? ControllerID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AssaAbloyDoor>>(this, () =>
                {
                    IList<AssaAbloyDoor>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyDoors_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AssaAbloyDoor>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AssaAbloyDoors_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyDoor>();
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

        /// <summary>Runs AssaAbloyDoors_GetListForAccessLevel.</summary>
        public IList<ObjectForAccessLevel> AssaAbloyDoors_GetListForAccessLevel(int? OperatorID = default, int? AltTenantID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<ObjectForAccessLevel>>(this, () =>
                {
                    IList<ObjectForAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyDoors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<ObjectForAccessLevel>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AssaAbloyDoors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenantID={AltTenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ObjectForAccessLevel>();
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

        /// <summary>Runs AssaAbloyDoors_Update.</summary>
        public void AssaAbloyDoors_Update(AssaAbloyDoor door)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDoors_Update")
                        .WithSqlParam("ID", DbType.Int32, door.ID)
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("ReaderID", DbType.Int32, door.ReaderID)
                        .WithSqlParam("AccessMode", DbType.Int32, (int)door.AccessMode)
                        .WithSqlParam("AccessModeTimePeriodID", DbType.Int32, door.AccessModeTimePeriodID)
                        .WithSqlParam("AutoUnlockTimePeriodID", DbType.Int32, door.AutoUnlockTimePeriodID)
                        .WithSqlParam("FirstPersonActivateTimePeriodID", DbType.Int32, door.FirstPersonActivateTimePeriodID)
                        .WithSqlParam("SecuredRxHeld", DbType.Boolean, door.SecuredRxHeld)
                        .WithSqlParam("SecuredAjar", DbType.Boolean, door.SecuredAjar)
                        .WithSqlParam("SecuredForced", DbType.Boolean, door.SecuredForced)
                        .WithSqlParam("SecuredNormal", DbType.Boolean, door.SecuredNormal)
                        .WithSqlParam("SecuredAccessGranted", DbType.Boolean, door.SecuredAccessGranted)
                        .WithSqlParam("SecuredAccessDenied", DbType.Boolean, door.SecuredAccessDenied)
                        .WithSqlParam("PassageRxHeld", DbType.Boolean, door.PassageRxHeld)
                        .WithSqlParam("PassageAjar", DbType.Boolean, door.PassageAjar)
                        .WithSqlParam("PassageNormal", DbType.Boolean, door.PassageNormal)
                        .WithSqlParam("ShuntTime", DbType.Int32, door.ShuntTime)
                        .WithSqlParam("UnlockTime", DbType.Int32, door.UnlockTime)
                        .WithSqlParam("AlternateUnlockTime", DbType.Int32, door.AlternateUnlockTime)
                        .WithSqlParam("SecondCredentialTimeout", DbType.Int32, door.SecondCredentialTimeout)
                        .WithSqlParam("AntiTailgateDelay", DbType.Int32, door.AntiTailgateDelay)
                        .WithSqlParam("InvalideCredentialLockout", DbType.Int32, door.InvalideCredentialLockout)
                        .WithSqlParam("LockoutDuration", DbType.Int32, door.LockoutDuration)
                        .WithSqlParam("DateUpdate", DbType.DateTime, door.DateUpdate)
                        .WithSqlParam("UserId", DbType.Int32, door.UserId)
                        .WithSqlParam("Address", DbType.Int32, door.Address);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AssaAbloyDoors_Update {door.ToJson()}");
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

        /// <summary>Runs AssaAbloyDoors_ValidateName.</summary>
        public bool AssaAbloyDoors_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDoors_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AssaAbloyDoors_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs AssaAbloyDoors_Delete.</summary>
        public async Task AssaAbloyDoors_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDoors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyDoors_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyDoors_GetList.</summary>
        public async Task<IList<AssaAbloyDoor>> AssaAbloyDoors_GetListAsync(int? ID = default, int? OperatorID = default, int? ControllerID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AssaAbloyDoor>>(this, async () =>
                {
                    IList<AssaAbloyDoor>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyDoors_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<AssaAbloyDoor>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyDoors_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyDoor>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyDoors_GetListForAccessLevel.</summary>
        public async Task<IList<ObjectForAccessLevel>> AssaAbloyDoors_GetListForAccessLevelAsync(int? OperatorID = default, int? AltTenantID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ObjectForAccessLevel>>(this, async () =>
                {
                    IList<ObjectForAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyDoors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<ObjectForAccessLevel>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyDoors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenantID={AltTenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ObjectForAccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyDoors_Update.</summary>
        public async Task AssaAbloyDoors_UpdateAsync(AssaAbloyDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDoors_Update")
                        .WithSqlParam("ID", DbType.Int32, door.ID)
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("ReaderID", DbType.Int32, door.ReaderID)
                        .WithSqlParam("AccessMode", DbType.Int32, (int)door.AccessMode)
                        .WithSqlParam("AccessModeTimePeriodID", DbType.Int32, door.AccessModeTimePeriodID)
                        .WithSqlParam("AutoUnlockTimePeriodID", DbType.Int32, door.AutoUnlockTimePeriodID)
                        .WithSqlParam("FirstPersonActivateTimePeriodID", DbType.Int32, door.FirstPersonActivateTimePeriodID)
                        .WithSqlParam("SecuredRxHeld", DbType.Boolean, door.SecuredRxHeld)
                        .WithSqlParam("SecuredAjar", DbType.Boolean, door.SecuredAjar)
                        .WithSqlParam("SecuredForced", DbType.Boolean, door.SecuredForced)
                        .WithSqlParam("SecuredNormal", DbType.Boolean, door.SecuredNormal)
                        .WithSqlParam("SecuredAccessGranted", DbType.Boolean, door.SecuredAccessGranted)
                        .WithSqlParam("SecuredAccessDenied", DbType.Boolean, door.SecuredAccessDenied)
                        .WithSqlParam("PassageRxHeld", DbType.Boolean, door.PassageRxHeld)
                        .WithSqlParam("PassageAjar", DbType.Boolean, door.PassageAjar)
                        .WithSqlParam("PassageNormal", DbType.Boolean, door.PassageNormal)
                        .WithSqlParam("ShuntTime", DbType.Int32, door.ShuntTime)
                        .WithSqlParam("UnlockTime", DbType.Int32, door.UnlockTime)
                        .WithSqlParam("AlternateUnlockTime", DbType.Int32, door.AlternateUnlockTime)
                        .WithSqlParam("SecondCredentialTimeout", DbType.Int32, door.SecondCredentialTimeout)
                        .WithSqlParam("AntiTailgateDelay", DbType.Int32, door.AntiTailgateDelay)
                        .WithSqlParam("InvalideCredentialLockout", DbType.Int32, door.InvalideCredentialLockout)
                        .WithSqlParam("LockoutDuration", DbType.Int32, door.LockoutDuration)
                        .WithSqlParam("DateUpdate", DbType.DateTime, door.DateUpdate)
                        .WithSqlParam("UserId", DbType.Int32, door.UserId)
                        .WithSqlParam("Address", DbType.Int32, door.Address);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyDoors_Update {door.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyReaders_Add.</summary>
        public AssaAbloyReader AssaAbloyReaders_Add(AssaAbloyReader reader)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<AssaAbloyReader>(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyReaders_Add")
                        .WithSqlParam("Name", DbType.String, reader.Name)
                        .WithSqlParam("Description", DbType.String, reader.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, reader.ControllerID)
                        .WithSqlParam("Address", DbType.Guid, reader.Address)
                        .WithSqlParam("SerialNumber", DbType.String, reader.SerialNumber)
                        .WithSqlParam("AccessPointType", DbType.Int32, (int)reader.AccessPointType)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)reader.ReaderType)
                        .WithSqlParam("FirmwareVersion", DbType.String, reader.FirmwareVersion)
                        .WithSqlParam("FirmwareTampered", DbType.Boolean, reader.FirmwareTampered)
                        .WithSqlParam("Confirmed", DbType.Boolean, reader.Confirmed)
                        .WithSqlParam("OnLine", DbType.Boolean, reader.OnLine)
                        .WithSqlParam("MagCardFieldID", DbType.Int32, reader.MagCardFieldID)
                        .WithSqlParam("ScheduleID", DbType.Int32, reader.ScheduleID)
                        .WithSqlParam("AESEncryptionKey", DbType.String, reader.AESEncryptionKey)
                        .WithSqlParam("AwakeTime", DbType.Int32, reader.AwakeTime)
                        .WithSqlParam("AudibleFeedback", DbType.Boolean, reader.AudibleFeedback)
                        .WithSqlParam("AudibleIndicator", DbType.Boolean, reader.AudibleIndicator)
                        .WithSqlParam("VisibleFeedback", DbType.Boolean, reader.VisibleFeedback)
                        .WithSqlParam("VisibleIndicator", DbType.Boolean, reader.VisibleIndicator)
                        .WithSqlParam("DateUpdated", DbType.DateTime, reader.DateUpdated);
                    reader.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AssaAbloyReaders_Add {reader.ToJson()}");
                    return reader;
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

        /// <summary>Runs AssaAbloyReaders_GetList.</summary>
        public IList<AssaAbloyReader> AssaAbloyReaders_GetList(int? ID = default, int? OperatorID = default, int? ControllerID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AssaAbloyReader>>(this, () =>
                {
                    IList<AssaAbloyReader>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyReaders_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AssaAbloyReader>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AssaAbloyReaders_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyReader>();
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

        /// <summary>Runs AssaAbloyReaders_Update.</summary>
        public void AssaAbloyReaders_Update(AssaAbloyReader reader)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyReaders_Update")
                        .WithSqlParam("ID", DbType.Int32, reader.ID)
                        .WithSqlParam("Name", DbType.String, reader.Name)
                        .WithSqlParam("Description", DbType.String, reader.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, reader.ControllerID)
                        .WithSqlParam("Address", DbType.Guid, reader.Address)
                        .WithSqlParam("SerialNumber", DbType.String, reader.SerialNumber)
                        .WithSqlParam("AccessPointType", DbType.Int32, (int)reader.AccessPointType)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)reader.ReaderType)
                        .WithSqlParam("FirmwareVersion", DbType.String, reader.FirmwareVersion)
                        .WithSqlParam("FirmwareTampered", DbType.Boolean, reader.FirmwareTampered)
                        .WithSqlParam("Confirmed", DbType.Boolean, reader.Confirmed)
                        .WithSqlParam("OnLine", DbType.Boolean, reader.OnLine)
                        .WithSqlParam("MagCardFieldID", DbType.Int32, reader.MagCardFieldID)
                        .WithSqlParam("ScheduleID", DbType.Int32, reader.ScheduleID)
                        .WithSqlParam("AESEncryptionKey", DbType.String, reader.AESEncryptionKey)
                        .WithSqlParam("AwakeTime", DbType.Int32, reader.AwakeTime)
                        .WithSqlParam("AudibleFeedback", DbType.Boolean, reader.AudibleFeedback)
                        .WithSqlParam("AudibleIndicator", DbType.Boolean, reader.AudibleIndicator)
                        .WithSqlParam("VisibleFeedback", DbType.Boolean, reader.VisibleFeedback)
                        .WithSqlParam("VisibleIndicator", DbType.Boolean, reader.VisibleIndicator)
                        .WithSqlParam("DateUpdated", DbType.DateTime, reader.DateUpdated);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AssaAbloyReaders_Update {reader.ToJson()}");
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

        /// <summary>Runs AssaAbloyReaders_Update.</summary>
        public void AssaAbloyReaders_Update(int ID, Guid? Address = default, bool? Confirmed = default, bool? Online = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyReaders_Update")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Address", DbType.Guid, Address)
                        .WithSqlParam("Confirmed", DbType.Boolean, Confirmed)
                        .WithSqlParam("Online", DbType.Boolean, Online);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AssaAbloyReaders_Update @ID={ID}, @Address={Address}, @Confirmed={Confirmed}, @Online={Online}");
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

        /// <summary>Runs AssaAbloyReaders_ValidateName.</summary>
        public bool AssaAbloyReaders_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyReaders_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AssaAbloyReaders_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs AssaAbloyReaders_Add.</summary>
        public async Task<AssaAbloyReader> AssaAbloyReaders_AddAsync(AssaAbloyReader reader, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<AssaAbloyReader>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyReaders_Add")
                        .WithSqlParam("Name", DbType.String, reader.Name)
                        .WithSqlParam("Description", DbType.String, reader.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, reader.ControllerID)
                        .WithSqlParam("Address", DbType.Guid, reader.Address)
                        .WithSqlParam("SerialNumber", DbType.String, reader.SerialNumber)
                        .WithSqlParam("AccessPointType", DbType.Int32, (int)reader.AccessPointType)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)reader.ReaderType)
                        .WithSqlParam("FirmwareVersion", DbType.String, reader.FirmwareVersion)
                        .WithSqlParam("FirmwareTampered", DbType.Boolean, reader.FirmwareTampered)
                        .WithSqlParam("Confirmed", DbType.Boolean, reader.Confirmed)
                        .WithSqlParam("OnLine", DbType.Boolean, reader.OnLine)
                        .WithSqlParam("MagCardFieldID", DbType.Int32, reader.MagCardFieldID)
                        .WithSqlParam("ScheduleID", DbType.Int32, reader.ScheduleID)
                        .WithSqlParam("AESEncryptionKey", DbType.String, reader.AESEncryptionKey)
                        .WithSqlParam("AwakeTime", DbType.Int32, reader.AwakeTime)
                        .WithSqlParam("AudibleFeedback", DbType.Boolean, reader.AudibleFeedback)
                        .WithSqlParam("AudibleIndicator", DbType.Boolean, reader.AudibleIndicator)
                        .WithSqlParam("VisibleFeedback", DbType.Boolean, reader.VisibleFeedback)
                        .WithSqlParam("VisibleIndicator", DbType.Boolean, reader.VisibleIndicator)
                        .WithSqlParam("DateUpdated", DbType.DateTime, reader.DateUpdated);
                    reader.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AssaAbloyReaders_Add {reader.ToJson()}");
                    return reader;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyReaders_GetList.</summary>
        public async Task<IList<AssaAbloyReader>> AssaAbloyReaders_GetListAsync(int? ID = default, int? OperatorID = default, int? ControllerID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AssaAbloyReader>>(this, async () =>
                {
                    IList<AssaAbloyReader>? result = null;
                    command ??= this.LoadStoredProc("AssaAbloyReaders_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<AssaAbloyReader>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyReaders_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyReader>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyReaders_Update.</summary>
        public async Task AssaAbloyReaders_UpdateAsync(AssaAbloyReader reader, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyReaders_Update")
                        .WithSqlParam("ID", DbType.Int32, reader.ID)
                        .WithSqlParam("Name", DbType.String, reader.Name)
                        .WithSqlParam("Description", DbType.String, reader.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, reader.ControllerID)
                        .WithSqlParam("Address", DbType.Guid, reader.Address)
                        .WithSqlParam("SerialNumber", DbType.String, reader.SerialNumber)
                        .WithSqlParam("AccessPointType", DbType.Int32, (int)reader.AccessPointType)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)reader.ReaderType)
                        .WithSqlParam("FirmwareVersion", DbType.String, reader.FirmwareVersion)
                        .WithSqlParam("FirmwareTampered", DbType.Boolean, reader.FirmwareTampered)
                        .WithSqlParam("Confirmed", DbType.Boolean, reader.Confirmed)
                        .WithSqlParam("OnLine", DbType.Boolean, reader.OnLine)
                        .WithSqlParam("MagCardFieldID", DbType.Int32, reader.MagCardFieldID)
                        .WithSqlParam("ScheduleID", DbType.Int32, reader.ScheduleID)
                        .WithSqlParam("AESEncryptionKey", DbType.String, reader.AESEncryptionKey)
                        .WithSqlParam("AwakeTime", DbType.Int32, reader.AwakeTime)
                        .WithSqlParam("AudibleFeedback", DbType.Boolean, reader.AudibleFeedback)
                        .WithSqlParam("AudibleIndicator", DbType.Boolean, reader.AudibleIndicator)
                        .WithSqlParam("VisibleFeedback", DbType.Boolean, reader.VisibleFeedback)
                        .WithSqlParam("VisibleIndicator", DbType.Boolean, reader.VisibleIndicator)
                        .WithSqlParam("DateUpdated", DbType.DateTime, reader.DateUpdated);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyReaders_Update {reader.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyReaders_Update.</summary>
        public async Task AssaAbloyReaders_UpdateAsync(int ID, Guid? Address = default, bool? Confirmed = default, bool? Online = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyReaders_Update")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Address", DbType.Guid, Address)
                        .WithSqlParam("Confirmed", DbType.Boolean, Confirmed)
                        .WithSqlParam("Online", DbType.Boolean, Online);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AssaAbloyReaders_Update @ID={ID}, @Address={Address}, @Confirmed={Confirmed}, @Online={Online}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloyReaders_ValidateName.</summary>
        public async Task<bool> AssaAbloyReaders_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyReaders_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AssaAbloyReaders_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AssaAbloySchedules_Add.</summary>
        public AssaAbloySchedule AssaAbloySchedules_Add(AssaAbloySchedule schedule)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<AssaAbloySchedule>(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloySchedules_Add")
                        .WithSqlParam("ControllerID", DbType.Int32, schedule.ControllerID)
                        .WithSqlParam("Name", DbType.String, schedule.Name)
                        .WithSqlParam("UserName", DbType.String, schedule.UserName)
                        .WithSqlParam("Description", DbType.String, schedule.Description)
                        .WithSqlParam("DeviceNumber", DbType.Int32, schedule.DeviceNumber)
                        .WithSqlParam("Enabled", DbType.Boolean, schedule.Enabled)
                        .WithSqlParam("OperatorID", DbType.Int32, schedule.OperatorID)
                        .WithSqlParam("Priority", DbType.Int32, schedule.Priority)
                        .WithSqlParam("EnableAssaAbloyAdvanceSM1", DbType.Boolean, schedule.EnableAssaAbloyAdvanceSM1)
                        .WithSqlParam("EnableAssaAbloyAdvanceSM2", DbType.Boolean, schedule.EnableAssaAbloyAdvanceSM2)
                        .WithSqlParam("EnableAssaAbloyAdvanceSM3", DbType.Boolean, schedule.EnableAssaAbloyAdvanceSM3)
                        .WithSqlParam("EnableAssaAbloyAdvanceSM4", DbType.Boolean, schedule.EnableAssaAbloyAdvanceSM4)
                        .WithSqlParam("ScheduleType", DbType.Int32, (int)schedule.ScheduleType)
                        .WithSqlParam("SleepPeriod", DbType.Int32, schedule.SleepPeriod)
                        .WithSqlParam("Sunday", DbType.Boolean, schedule.Sunday)
                        .WithSqlParam("Monday", DbType.Boolean, schedule.Monday)
                        .WithSqlParam("Tuesday", DbType.Boolean, schedule.Tuesday)
                        .WithSqlParam("Wednesday", DbType.Boolean, schedule.Wednesday)
                        .WithSqlParam("Thursday", DbType.Boolean, schedule.Thursday)
                        .WithSqlParam("Friday", DbType.Boolean, schedule.Friday)
                        .WithSqlParam("Saturday", DbType.Boolean, schedule.Saturday)
                        .WithSqlParam("ContactTime1", DbType.DateTime, schedule.ContactTime1)
                        .WithSqlParam("ContactTime2", DbType.DateTime, schedule.ContactTime2)
                        .WithSqlParam("ContactTime3", DbType.DateTime, schedule.ContactTime3)
                        .WithSqlParam("ContactTime4", DbType.DateTime, schedule.ContactTime4)
                        .WithSqlParam("ContactTime1Enabled", DbType.Boolean, schedule.ContactTime1Enabled)
                        .WithSqlParam("ContactTime2Enabled", DbType.Boolean, schedule.ContactTime2Enabled)
                        .WithSqlParam("ContactTime3Enabled", DbType.Boolean, schedule.ContactTime3Enabled)
                        .WithSqlParam("ContactTime4Enabled", DbType.Boolean, schedule.ContactTime4Enabled);
                    schedule.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AssaAbloySchedules_Add {schedule.ToJson()}");
                    return schedule;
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

        /// <summary>Runs BioEntryReaderStatus_GetUpdatedCards.</summary>
        public IList<BioEntryReaderStatusUpdatedCard> BioEntryReaderStatus_GetUpdatedCards()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<BioEntryReaderStatusUpdatedCard>>(this, () =>
                {
                    IList<BioEntryReaderStatusUpdatedCard>? result = null;
                    command ??= this.LoadStoredProc("BioEntryReaderStatus_GetUpdatedCards");
                    command.ExecuteStoredProc(h => result = h.ReadToList<BioEntryReaderStatusUpdatedCard>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"BioEntryReaderStatus_GetUpdatedCards{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<BioEntryReaderStatusUpdatedCard>();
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

        /// <summary>Runs BioEntryReaderStatus_GetUpdatedCards.</summary>
        public async Task<IList<BioEntryReaderStatusUpdatedCard>> BioEntryReaderStatus_GetUpdatedCardsAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<BioEntryReaderStatusUpdatedCard>>(this, async () =>
                {
                    IList<BioEntryReaderStatusUpdatedCard>? result = null;
                    command ??= this.LoadStoredProc("BioEntryReaderStatus_GetUpdatedCards");
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<BioEntryReaderStatusUpdatedCard>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"BioEntryReaderStatus_GetUpdatedCards{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<BioEntryReaderStatusUpdatedCard>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs BioEntryReaderStatus_Update.</summary>
        public void BioEntryReaderStatus_Update(BioEntryReaderStatus status)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("BioEntryReaderStatus_Update")
                        .WithSqlParam("CardID", DbType.Int32, status.CardID)
                        .WithSqlParam("ReaderID", DbType.Int32, status.ReaderID)
                        .WithSqlParam("Status", DbType.Byte, status.Status)
                        .WithSqlParam("CardNumber", DbType.Int64, status.CardNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, status.FacilityCode);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"BioEntryReaderStatus_Update {status.ToJson()}");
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

        /// <summary>Runs BioEntryReaderStatus_Update.</summary>
        public async Task BioEntryReaderStatus_UpdateAsync(BioEntryReaderStatus status, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("BioEntryReaderStatus_Update")
                        .WithSqlParam("CardID", DbType.Int32, status.CardID)
                        .WithSqlParam("ReaderID", DbType.Int32, status.ReaderID)
                        .WithSqlParam("Status", DbType.Byte, status.Status)
                        .WithSqlParam("CardNumber", DbType.Int64, status.CardNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, status.FacilityCode);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"BioEntryReaderStatus_Update {status.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs BioEntryReaderTemplates_Add.</summary>
        public void BioEntryReaderTemplates_Add(BioEntryReaderTemplate template)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_Add");
                    command.ExecuteNonQuery();
                    logger.LogDebug($"BioEntryReaderTemplates_Add {template.ToJson()}");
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

        /// <summary>Runs BioEntryReaderTemplates_Add.</summary>
        public async Task BioEntryReaderTemplates_AddAsync(BioEntryReaderTemplate template, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_Add");
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"BioEntryReaderTemplates_Add {template.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs BioEntryReaderTemplates_Delete.</summary>
        public void BioEntryReaderTemplates_Delete(int CardID, int TemplateID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_Delete")
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("TemplateID", DbType.Int32, TemplateID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"BioEntryReaderTemplates_Delete @CardID={CardID}, @TemplateID={TemplateID}");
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

        /// <summary>Runs BioEntryReaderTemplates_Delete.</summary>
        public async Task BioEntryReaderTemplates_DeleteAsync(int CardID, int TemplateID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_Delete")
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("TemplateID", DbType.Int32, TemplateID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"BioEntryReaderTemplates_Delete @CardID={CardID}, @TemplateID={TemplateID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs BioEntryReaderTemplates_GeStatus.</summary>
        public IList<BioEntryReaderTemplateStatus> BioEntryReaderTemplates_GeStatus(int CardID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<BioEntryReaderTemplateStatus>>(this, () =>
                {
                    IList<BioEntryReaderTemplateStatus>? result = null;
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_GeStatus")
                        .WithSqlParam("CardID", DbType.Int32, CardID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<BioEntryReaderTemplateStatus>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"BioEntryReaderTemplates_GeStatus @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<BioEntryReaderTemplateStatus>();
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

        /// <summary>Runs BioEntryReaderTemplates_GeStatus.</summary>
        public async Task<IList<BioEntryReaderTemplateStatus>> BioEntryReaderTemplates_GeStatusAsync(int CardID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<BioEntryReaderTemplateStatus>>(this, async () =>
                {
                    IList<BioEntryReaderTemplateStatus>? result = null;
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_GeStatus")
                        .WithSqlParam("CardID", DbType.Int32, CardID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<BioEntryReaderTemplateStatus>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"BioEntryReaderTemplates_GeStatus @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<BioEntryReaderTemplateStatus>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs BioEntryReaderTemplates_GetList.</summary>
        public IList<BioEntryReaderTemplate> BioEntryReaderTemplates_GetList(int CardID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<BioEntryReaderTemplate>>(this, () =>
                {
                    IList<BioEntryReaderTemplate>? result = null;
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_GetList")
                        .WithSqlParam("CardID", DbType.Int32, CardID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<BioEntryReaderTemplate>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"BioEntryReaderTemplates_GetList @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<BioEntryReaderTemplate>();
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

        /// <summary>Runs BioEntryReaderTemplates_GetList.</summary>
        public async Task<IList<BioEntryReaderTemplate>> BioEntryReaderTemplates_GetListAsync(int CardID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<BioEntryReaderTemplate>>(this, async () =>
                {
                    IList<BioEntryReaderTemplate>? result = null;
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_GetList")
                        .WithSqlParam("CardID", DbType.Int32, CardID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<BioEntryReaderTemplate>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"BioEntryReaderTemplates_GetList @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<BioEntryReaderTemplate>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs BioEntryReaderTemplates_GetListToDelete.</summary>
        public IList<BioEntryReaderTemplate> BioEntryReaderTemplates_GetListToDelete()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<BioEntryReaderTemplate>>(this, () =>
                {
                    IList<BioEntryReaderTemplate>? result = null;
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_GetListToDelete");
                    command.ExecuteStoredProc(h => result = h.ReadToList<BioEntryReaderTemplate>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"BioEntryReaderTemplates_GetListToDelete{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<BioEntryReaderTemplate>();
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

        /// <summary>Runs BioEntryReaderTemplates_GetListToDelete.</summary>
        public async Task<IList<BioEntryReaderTemplate>> BioEntryReaderTemplates_GetListToDeleteAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<BioEntryReaderTemplate>>(this, async () =>
                {
                    IList<BioEntryReaderTemplate>? result = null;
                    command ??= this.LoadStoredProc("BioEntryReaderTemplates_GetListToDelete");
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<BioEntryReaderTemplate>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"BioEntryReaderTemplates_GetListToDelete{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<BioEntryReaderTemplate>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardAccessLevels_AddUpdate.</summary>
        public void CardAccessLevels_AddUpdate(CardAccessLevel accessLevel)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardAccessLevels_AddUpdate")
                        .WithSqlParam("CardID", DbType.Int32, accessLevel.CardID)
                        .WithSqlParam("AccessLevelID", DbType.Int32, accessLevel.AccessLevelID)
                        .WithSqlParam("AccessLevelNameID", DbType.Int32, accessLevel.AccessLevelNameID)
                        .WithSqlParam("TenantID", DbType.Int32, accessLevel.TenantID)
                        .WithSqlParam("ActivationTime", DbType.DateTime, accessLevel.ActivationTime)
                        .WithSqlParam("ExpirationTime", DbType.DateTime, accessLevel.ExpirationTime);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardAccessLevels_AddUpdate {accessLevel.ToJson()}");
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

        /// <summary>Runs CardAccessLevels_AddUpdate.</summary>
        public async Task CardAccessLevels_AddUpdateAsync(CardAccessLevel accessLevel, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardAccessLevels_AddUpdate")
                        .WithSqlParam("CardID", DbType.Int32, accessLevel.CardID)
                        .WithSqlParam("AccessLevelID", DbType.Int32, accessLevel.AccessLevelID)
                        .WithSqlParam("AccessLevelNameID", DbType.Int32, accessLevel.AccessLevelNameID)
                        .WithSqlParam("TenantID", DbType.Int32, accessLevel.TenantID)
                        .WithSqlParam("ActivationTime", DbType.DateTime, accessLevel.ActivationTime)
                        .WithSqlParam("ExpirationTime", DbType.DateTime, accessLevel.ExpirationTime);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardAccessLevels_AddUpdate {accessLevel.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardAccessLevels_Delete.</summary>
        public void CardAccessLevels_Delete(CardAccessLevel accessLevel)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardAccessLevels_Delete")
                        .WithSqlParam("CardID", DbType.Int32, accessLevel.CardID)
                        .WithSqlParam("AccessLevelID", DbType.Int32, accessLevel.AccessLevelID)
                        .WithSqlParam("AccessLevelNameID", DbType.Int32, accessLevel.AccessLevelNameID)
                        .WithSqlParam("TenantID", DbType.Int32, accessLevel.TenantID)
                        .WithSqlParam("ActivationTime", DbType.DateTime, accessLevel.ActivationTime)
                        .WithSqlParam("ExpirationTime", DbType.DateTime, accessLevel.ExpirationTime);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardAccessLevels_Delete {accessLevel.ToJson()}");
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

        /// <summary>Runs CardAccessLevels_Delete.</summary>
        public async Task CardAccessLevels_DeleteAsync(CardAccessLevel accessLevel, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardAccessLevels_Delete")
                        .WithSqlParam("CardID", DbType.Int32, accessLevel.CardID)
                        .WithSqlParam("AccessLevelID", DbType.Int32, accessLevel.AccessLevelID)
                        .WithSqlParam("AccessLevelNameID", DbType.Int32, accessLevel.AccessLevelNameID)
                        .WithSqlParam("TenantID", DbType.Int32, accessLevel.TenantID)
                        .WithSqlParam("ActivationTime", DbType.DateTime, accessLevel.ActivationTime)
                        .WithSqlParam("ExpirationTime", DbType.DateTime, accessLevel.ExpirationTime);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardAccessLevels_Delete {accessLevel.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardAccessLevels_GetList.</summary>
        public IList<CardAccessLevel> CardAccessLevels_GetList(int? CardID = default, int? CardholderID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardAccessLevel>>(this, () =>
                {
                    IList<CardAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("CardAccessLevels_GetList")
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardAccessLevel>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardAccessLevels_GetList @CardID={CardID}, @CardholderID={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardAccessLevel>();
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

        /// <summary>Runs CardAccessLevels_GetList.</summary>
        public async Task<IList<CardAccessLevel>> CardAccessLevels_GetListAsync(int? CardID = default, int? CardholderID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardAccessLevel>>(this, async () =>
                {
                    IList<CardAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("CardAccessLevels_GetList")
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardAccessLevel>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardAccessLevels_GetList @CardID={CardID}, @CardholderID={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardAccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardFormats_Add.</summary>
        public CardFormat CardFormats_Add(CardFormat cardFormat)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<CardFormat>(this, () =>
                {
                    command ??= this.LoadStoredProc("CardFormats_Add")
                        .WithSqlParam("Name", DbType.String, cardFormat.Name)
                        .WithSqlParam("CardTypeID", DbType.Int16, (short)cardFormat.CardTypeID);
                    cardFormat.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"CardFormats_Add {cardFormat.ToJson()}");
                    return cardFormat;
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

        /// <summary>Runs CardFormats_Add.</summary>
        public async Task<CardFormat> CardFormats_AddAsync(CardFormat cardFormat, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<CardFormat>(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardFormats_Add")
                        .WithSqlParam("Name", DbType.String, cardFormat.Name)
                        .WithSqlParam("CardTypeID", DbType.Int16, (short)cardFormat.CardTypeID);
                    cardFormat.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"CardFormats_Add {cardFormat.ToJson()}");
                    return cardFormat;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardFormats_CheckDelete.</summary>
        public IList<string> CardFormats_CheckDelete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("CardFormats_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"CardFormats_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs CardFormats_CheckDelete.</summary>
        public async Task<IList<string>> CardFormats_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("CardFormats_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardFormats_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardFormats_Delete.</summary>
        public void CardFormats_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardFormats_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardFormats_Delete @ID={ID}");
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

        /// <summary>Runs CardFormats_Delete.</summary>
        public async Task CardFormats_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardFormats_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardFormats_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardFormats_GetList.</summary>
        public IList<CardFormat> CardFormats_GetList(int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardFormat>>(this, () =>
                {
                    IList<CardFormat>? result = null;
                    command ??= this.LoadStoredProc("CardFormats_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardFormat>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardFormats_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardFormat>();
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

        /// <summary>Runs CardFormats_GetList.</summary>
        public async Task<IList<CardFormat>> CardFormats_GetListAsync(int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardFormat>>(this, async () =>
                {
                    IList<CardFormat>? result = null;
                    command ??= this.LoadStoredProc("CardFormats_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardFormat>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardFormats_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardFormat>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardFormats_Update.</summary>
        public void CardFormats_Update(CardFormat cardFormat)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardFormats_Update")
                        .WithSqlParam("ID", DbType.Int32, cardFormat.ID)
                        .WithSqlParam("Name", DbType.String, cardFormat.Name)
                        .WithSqlParam("CardTypeID", DbType.Int16, (short)cardFormat.CardTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardFormats_Update {cardFormat.ToJson()}");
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

        /// <summary>Runs CardFormats_Update.</summary>
        public async Task CardFormats_UpdateAsync(CardFormat cardFormat, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardFormats_Update")
                        .WithSqlParam("ID", DbType.Int32, cardFormat.ID)
                        .WithSqlParam("Name", DbType.String, cardFormat.Name)
                        .WithSqlParam("CardTypeID", DbType.Int16, (short)cardFormat.CardTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardFormats_Update {cardFormat.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardFormats_ValidateName.</summary>
        public bool CardFormats_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("CardFormats_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"CardFormats_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs CardFormats_ValidateName.</summary>
        public async Task<bool> CardFormats_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardFormats_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"CardFormats_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderCustomFields_Add.</summary>
        public CardholderCustomField CardholderCustomFields_Add(CardholderCustomField customField)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<CardholderCustomField>(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderCustomFields_Add")
                        .WithSqlParam("Name", DbType.String, customField.Name)
                        .WithSqlParam("Description", DbType.String, customField.Description);
                    customField.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"CardholderCustomFields_Add {customField.ToJson()}");
                    return customField;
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

        /// <summary>Runs CardholderCustomFields_Add.</summary>
        public async Task<CardholderCustomField> CardholderCustomFields_AddAsync(CardholderCustomField customField, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<CardholderCustomField>(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderCustomFields_Add")
                        .WithSqlParam("Name", DbType.String, customField.Name)
                        .WithSqlParam("Description", DbType.String, customField.Description);
                    customField.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"CardholderCustomFields_Add {customField.ToJson()}");
                    return customField;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderCustomFields_CheckDelete.</summary>
        public IList<string> CardholderCustomFields_CheckDelete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("CardholderCustomFields_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"CardholderCustomFields_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs CardholderCustomFields_CheckDelete.</summary>
        public async Task<IList<string>> CardholderCustomFields_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("CardholderCustomFields_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderCustomFields_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderCustomFields_Delete.</summary>
        public void CardholderCustomFields_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderCustomFields_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderCustomFields_Delete @ID={ID}");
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

        /// <summary>Runs CardholderCustomFields_Delete.</summary>
        public async Task CardholderCustomFields_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderCustomFields_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderCustomFields_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderCustomFields_GetList.</summary>
        public IList<CardholderCustomField> CardholderCustomFields_GetList()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardholderCustomField>>(this, () =>
                {
                    IList<CardholderCustomField>? result = null;
                    command ??= this.LoadStoredProc("CardholderCustomFields_GetList");
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardholderCustomField>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardholderCustomFields_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardholderCustomField>();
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

        /// <summary>Runs CardholderCustomFields_GetList.</summary>
        public async Task<IList<CardholderCustomField>> CardholderCustomFields_GetListAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardholderCustomField>>(this, async () =>
                {
                    IList<CardholderCustomField>? result = null;
                    command ??= this.LoadStoredProc("CardholderCustomFields_GetList");
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardholderCustomField>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderCustomFields_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardholderCustomField>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderCustomFields_Update.</summary>
        public void CardholderCustomFields_Update(CardholderCustomField customField)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderCustomFields_Update")
                        .WithSqlParam("ID", DbType.Int32, customField.ID)
                        .WithSqlParam("Name", DbType.String, customField.Name)
                        .WithSqlParam("Description", DbType.String, customField.Description);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderCustomFields_Update {customField.ToJson()}");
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

        /// <summary>Runs CardholderCustomFields_Update.</summary>
        public async Task CardholderCustomFields_UpdateAsync(CardholderCustomField customField, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderCustomFields_Update")
                        .WithSqlParam("ID", DbType.Int32, customField.ID)
                        .WithSqlParam("Name", DbType.String, customField.Name)
                        .WithSqlParam("Description", DbType.String, customField.Description);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderCustomFields_Update {customField.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderCustomFields_ValidateName.</summary>
        public bool CardholderCustomFields_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderCustomFields_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"CardholderCustomFields_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs CardholderCustomFields_ValidateName.</summary>
        public async Task<bool> CardholderCustomFields_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderCustomFields_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"CardholderCustomFields_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderDropDownEntities_Add.</summary>
        public CardholderDropDownEntity CardholderDropDownEntities_Add(CardholderDropDownEntity dropDownEntity)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<CardholderDropDownEntity>(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderDropDownEntities_Add")
                        .WithSqlParam("Name", DbType.String, dropDownEntity.Name)
                        .WithSqlParam("FieldID", DbType.Int32, (int)dropDownEntity.FieldID);
                    dropDownEntity.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"CardholderDropDownEntities_Add {dropDownEntity.ToJson()}");
                    return dropDownEntity;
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

        /// <summary>Runs CardholderDropDownEntities_Add.</summary>
        public async Task<CardholderDropDownEntity> CardholderDropDownEntities_AddAsync(CardholderDropDownEntity dropDownEntity, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<CardholderDropDownEntity>(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderDropDownEntities_Add")
                        .WithSqlParam("Name", DbType.String, dropDownEntity.Name)
                        .WithSqlParam("FieldID", DbType.Int32, (int)dropDownEntity.FieldID);
                    dropDownEntity.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"CardholderDropDownEntities_Add {dropDownEntity.ToJson()}");
                    return dropDownEntity;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderDropDownEntities_Delete.</summary>
        public void CardholderDropDownEntities_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderDropDownEntities_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderDropDownEntities_Delete @ID={ID}");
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

        /// <summary>Runs CardholderDropDownEntities_Delete.</summary>
        public async Task CardholderDropDownEntities_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderDropDownEntities_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderDropDownEntities_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderDropDownEntities_GetList.</summary>
        public IList<CardholderDropDownEntity> CardholderDropDownEntities_GetList()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardholderDropDownEntity>>(this, () =>
                {
                    IList<CardholderDropDownEntity>? result = null;
                    command ??= this.LoadStoredProc("CardholderDropDownEntities_GetList");
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardholderDropDownEntity>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardholderDropDownEntities_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardholderDropDownEntity>();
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

        /// <summary>Runs CardholderDropDownEntities_GetList.</summary>
        public async Task<IList<CardholderDropDownEntity>> CardholderDropDownEntities_GetListAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardholderDropDownEntity>>(this, async () =>
                {
                    IList<CardholderDropDownEntity>? result = null;
                    command ??= this.LoadStoredProc("CardholderDropDownEntities_GetList");
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardholderDropDownEntity>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderDropDownEntities_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardholderDropDownEntity>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderDropDownEntities_Update.</summary>
        public void CardholderDropDownEntities_Update(CardholderDropDownEntity dropDownEntity)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderDropDownEntities_Update")
                        .WithSqlParam("ID", DbType.Int32, dropDownEntity.ID)
                        .WithSqlParam("Name", DbType.String, dropDownEntity.Name)
                        .WithSqlParam("FieldID", DbType.Int32, (int)dropDownEntity.FieldID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderDropDownEntities_Update {dropDownEntity.ToJson()}");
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

        /// <summary>Runs CardholderDropDownEntities_Update.</summary>
        public async Task CardholderDropDownEntities_UpdateAsync(CardholderDropDownEntity dropDownEntity, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderDropDownEntities_Update")
                        .WithSqlParam("ID", DbType.Int32, dropDownEntity.ID)
                        .WithSqlParam("Name", DbType.String, dropDownEntity.Name)
                        .WithSqlParam("FieldID", DbType.Int32, (int)dropDownEntity.FieldID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderDropDownEntities_Update {dropDownEntity.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderFieldNames_GetList.</summary>
        public IList<CardholderFieldName> CardholderFieldNames_GetList()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardholderFieldName>>(this, () =>
                {
                    IList<CardholderFieldName>? result = null;
                    command ??= this.LoadStoredProc("CardholderFieldNames_GetList");
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardholderFieldName>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardholderFieldNames_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardholderFieldName>();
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

        /// <summary>Runs CardholderFieldNames_GetList.</summary>
        public async Task<IList<CardholderFieldName>> CardholderFieldNames_GetListAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardholderFieldName>>(this, async () =>
                {
                    IList<CardholderFieldName>? result = null;
                    command ??= this.LoadStoredProc("CardholderFieldNames_GetList");
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardholderFieldName>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderFieldNames_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardholderFieldName>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderFieldNames_Update.</summary>
        public void CardholderFieldNames_Update(int ID, string DisplayFieldName, bool? Visibility = default, bool? VisitorVisibility = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderFieldNames_Update")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("DisplayFieldName", DbType.String, DisplayFieldName)
                        .WithSqlParam("Visibility", DbType.Boolean, Visibility)
                        .WithSqlParam("VisitorVisibility", DbType.Boolean, VisitorVisibility);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderFieldNames_Update @ID={ID}, @DisplayFieldName={DisplayFieldName}, @Visibility={Visibility}, @VisitorVisibility={VisitorVisibility}");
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

        /// <summary>Runs CardholderFieldNames_Update.</summary>
        public async Task CardholderFieldNames_UpdateAsync(int ID, string DisplayFieldName, bool? Visibility = default, bool? VisitorVisibility = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderFieldNames_Update")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("DisplayFieldName", DbType.String, DisplayFieldName)
                        .WithSqlParam("Visibility", DbType.Boolean, Visibility)
                        .WithSqlParam("VisitorVisibility", DbType.Boolean, VisitorVisibility);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderFieldNames_Update @ID={ID}, @DisplayFieldName={DisplayFieldName}, @Visibility={Visibility}, @VisitorVisibility={VisitorVisibility}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderImages_Add.</summary>
        public void CardholderImages_Add(CardholderImage cardholderImage)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderImages_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, cardholderImage.CardholderID)
                        .WithSqlParam("ImageTypeID", DbType.Int32, (int)cardholderImage.ImageTypeID)
                        .WithSqlParam("FileName", DbType.String, cardholderImage.FileName);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderImages_Add {cardholderImage.ToJson()}");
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

        /// <summary>Runs CardholderImages_Add.</summary>
        public async Task CardholderImages_AddAsync(CardholderImage cardholderImage, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderImages_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, cardholderImage.CardholderID)
                        .WithSqlParam("ImageTypeID", DbType.Int32, (int)cardholderImage.ImageTypeID)
                        .WithSqlParam("FileName", DbType.String, cardholderImage.FileName);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderImages_Add {cardholderImage.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderImages_Delete.</summary>
        public void CardholderImages_Delete(int CardholderID, GalleLin.Common.ImageType? imageTypeID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderImages_Delete")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("imageTypeID", DbType.Int32, (int?)imageTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderImages_Delete @CardholderID={CardholderID}, @imageTypeID={imageTypeID}");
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

        /// <summary>Runs CardholderTemplates_Update.</summary>
        public async Task CardholderTemplates_UpdateAsync(CardholderTemplate CardholderTemplate, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderTemplates_Update")
                        .WithSqlParam("ID", DbType.Int32, CardholderTemplate.ID)
                        .WithSqlParam("Name", DbType.String, CardholderTemplate.Name)
                        .WithSqlParam("Description", DbType.String, CardholderTemplate.Description)
                        .WithSqlParam("Definition", DbType.String, CardholderTemplate.Definition);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderTemplates_Update {CardholderTemplate.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderTemplates_ValidateName.</summary>
        public bool CardholderTemplates_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderTemplates_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"CardholderTemplates_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs CardholderTemplates_ValidateName.</summary>
        public async Task<bool> CardholderTemplates_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderTemplates_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"CardholderTemplates_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderTenants_Add.</summary>
        public void CardholderTenants_Add(CardholderTenant cardholderTenant)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderTenants_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, cardholderTenant.CardholderID)
                        .WithSqlParam("TenantID", DbType.Int32, cardholderTenant.TenantID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderTenants_Add {cardholderTenant.ToJson()}");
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

        /// <summary>Runs CardholderTenants_Add.</summary>
        public async Task CardholderTenants_AddAsync(CardholderTenant cardholderTenant, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderTenants_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, cardholderTenant.CardholderID)
                        .WithSqlParam("TenantID", DbType.Int32, cardholderTenant.TenantID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderTenants_Add {cardholderTenant.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderTenants_Delete.</summary>
        public void CardholderTenants_Delete(CardholderTenant cardholderTenant)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderTenants_Delete")
                        .WithSqlParam("CardholderID", DbType.Int32, cardholderTenant.CardholderID)
                        .WithSqlParam("TenantID", DbType.Int32, cardholderTenant.TenantID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderTenants_Delete {cardholderTenant.ToJson()}");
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

        /// <summary>Runs CardholderTenants_Delete.</summary>
        public async Task CardholderTenants_DeleteAsync(CardholderTenant cardholderTenant, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderTenants_Delete")
                        .WithSqlParam("CardholderID", DbType.Int32, cardholderTenant.CardholderID)
                        .WithSqlParam("TenantID", DbType.Int32, cardholderTenant.TenantID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderTenants_Delete {cardholderTenant.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderTenants_GetList.</summary>
        public IList<CardholderTenant> CardholderTenants_GetList(int ID, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardholderTenant>>(this, () =>
                {
                    IList<CardholderTenant>? result = null;
                    command ??= this.LoadStoredProc("CardholderTenants_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardholderTenant>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardholderTenants_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardholderTenant>();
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

        /// <summary>Runs CardholderTenants_GetList.</summary>
        public async Task<IList<CardholderTenant>> CardholderTenants_GetListAsync(int ID, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardholderTenant>>(this, async () =>
                {
                    IList<CardholderTenant>? result = null;
                    command ??= this.LoadStoredProc("CardholderTenants_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardholderTenant>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderTenants_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardholderTenant>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Cards_Add.</summary>
        public Card Cards_Add(Card card)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<Card>(this, () =>
                {
                    command ??= this.LoadStoredProc("Cards_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, card.CardholderID)
                        .WithSqlParam("CardNumber", DbType.Byte, card.CardNumber)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, card.EncodedCardNumber)
                        .WithSqlParam("PrintedNumber", DbType.String, card.PrintedNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, card.FacilityCode)
                        .WithSqlParam("CardFormat", DbType.Int32, card.CardFormat)
                        .WithSqlParam("Active", DbType.Boolean, card.Active)
                        .WithSqlParam("ActivationDate", DbType.DateTime, card.ActivationDate)
                        .WithSqlParam("ExpirationDate", DbType.DateTime, card.ExpirationDate)
                        .WithSqlParam("BadgeType", DbType.Int32, card.BadgeType)
                        .WithSqlParam("CardClass", DbType.Int32, card.CardClass)
                        .WithSqlParam("PINCode", DbType.Int32, card.PINCode)
                        .WithSqlParam("IssueCode", DbType.Int32, card.IssueCode)
                        .WithSqlParam("AssaAbloyUserFlag", DbType.Int32, (int)card.AssaAbloyUserFlag);
                    card.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Cards_Add {card.ToJson()}");
                    return card;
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

        /// <summary>Runs Cards_Add.</summary>
        public async Task<Card> Cards_AddAsync(Card Card, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<Card>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Cards_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, Card.CardholderID)
                        .WithSqlParam("CardNumber", DbType.Byte, Card.CardNumber)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, Card.EncodedCardNumber)
                        .WithSqlParam("PrintedNumber", DbType.String, Card.PrintedNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, Card.FacilityCode)
                        .WithSqlParam("CardFormat", DbType.Int32, Card.CardFormat)
                        .WithSqlParam("Active", DbType.Boolean, Card.Active)
                        .WithSqlParam("ActivationDate", DbType.DateTime, Card.ActivationDate)
                        .WithSqlParam("ExpirationDate", DbType.DateTime, Card.ExpirationDate)
                        .WithSqlParam("BadgeType", DbType.Int32, Card.BadgeType)
                        .WithSqlParam("CardClass", DbType.Int32, Card.CardClass)
                        .WithSqlParam("PINCode", DbType.Int32, Card.PINCode)
                        .WithSqlParam("IssueCode", DbType.Int32, Card.IssueCode)
                        .WithSqlParam("AssaAbloyUserFlag", DbType.Int32, (int)Card.AssaAbloyUserFlag);
                    Card.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Cards_Add {Card.ToJson()}");
                    return Card;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Cards_CheckCardAging.</summary>
        public int Cards_CheckCardAging()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<int>(this, () =>
                {
                    command ??= this.LoadStoredProc("Cards_CheckCardAging");
                    var scalar = command.ExecuteScalar();
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"Cards_CheckCardAging {result}");
                    return result;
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

        /// <summary>Runs Cards_CheckCardAging.</summary>
        public async Task<int> Cards_CheckCardAgingAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<int>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Cards_CheckCardAging");
                    var scalar = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"Cards_CheckCardAging {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Cards_CheckExpiration.</summary>
        public bool Cards_CheckExpiration(long EncodedCardNumber, short FacilityCode)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("Cards_CheckExpiration")
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, FacilityCode);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Cards_CheckExpiration @EncodedCardNumber={EncodedCardNumber}, @FacilityCode={FacilityCode} {result}");
                    return result;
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

        /// <summary>Runs Cards_CheckExpiration.</summary>
        public async Task<bool> Cards_CheckExpirationAsync(long EncodedCardNumber, short FacilityCode, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Cards_CheckExpiration")
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, FacilityCode);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Cards_CheckExpiration @EncodedCardNumber={EncodedCardNumber}, @FacilityCode={FacilityCode} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Cards_Delete.</summary>
        public int Cards_Delete(int? ID = default, int? CardholderID = default, int? CardNumber = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<int>(this, () =>
                {
                    command ??= this.LoadStoredProc("Cards_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("CardNumber", DbType.Int32, CardNumber);
                    var scalar = command.ExecuteScalar();
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"Cards_Delete @ID={ID}, @CardholderID={CardholderID}, @CardNumber={CardNumber} {result}");
                    return result;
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

        /// <summary>Runs Cards_Delete.</summary>
        public async Task<int> Cards_DeleteAsync(int? ID = default, int? CardholderID = default, int? CardNumber = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<int>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Cards_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("CardNumber", DbType.Int32, CardNumber);
                    var scalar = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"Cards_Delete @ID={ID}, @CardholderID={CardholderID}, @CardNumber={CardNumber} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Cards_GetList.</summary>
        public IList<Card> Cards_GetList(int? CardholderID = default, int? CardFormat = default, short? FacilityCode = default, long? EncodedCardNumber = default, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<Card>>(this, () =>
                {
                    IList<Card>? result = null;
                    command ??= this.LoadStoredProc("Cards_GetList")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("CardFormat", DbType.Int32, CardFormat)
                        .WithSqlParam("FacilityCode", DbType.Int16, FacilityCode)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<Card>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"Cards_GetList @CardholderID={CardholderID}, @CardFormat={CardFormat}, @FacilityCode={FacilityCode}, @EncodedCardNumber={EncodedCardNumber}, @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Card>();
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

        /// <summary>Runs Cards_GetList.</summary>
        public async Task<IList<Card>> Cards_GetListAsync(int? CardholderID = default, int? CardFormat = default, short? FacilityCode = default, long? EncodedCardNumber = default, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<Card>>(this, async () =>
                {
                    IList<Card>? result = null;
                    command ??= this.LoadStoredProc("Cards_GetList")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("CardFormat", DbType.Int32, CardFormat)
                        .WithSqlParam("FacilityCode", DbType.Int16, FacilityCode)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Card>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Cards_GetList @CardholderID={CardholderID}, @CardFormat={CardFormat}, @FacilityCode={FacilityCode}, @EncodedCardNumber={EncodedCardNumber}, @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Card>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Cards_GetRefreshTime.</summary>
        public CardsGetRefreshTime Cards_GetRefreshTime(DateTime dateNow, int? ControllerID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<CardsGetRefreshTime>(this, () =>
                {
                    IList<CardsGetRefreshTime>? result = null;
                    command ??= this.LoadStoredProc("Cards_GetRefreshTime")
                        .WithSqlParam("dateNow", DbType.DateTime, dateNow)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardsGetRefreshTime>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"Cards_GetRefreshTime @dateNow={dateNow}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result?.FirstOrDefault();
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

        /// <summary>Runs Cards_GetRefreshTime.</summary>
        public async Task<CardsGetRefreshTime> Cards_GetRefreshTimeAsync(DateTime dateNow, int? ControllerID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<CardsGetRefreshTime>(this, async () =>
                {
                    IList<CardsGetRefreshTime>? result = null;
                    command ??= this.LoadStoredProc("Cards_GetRefreshTime")
                        .WithSqlParam("dateNow", DbType.DateTime, dateNow)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardsGetRefreshTime>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Cards_GetRefreshTime @dateNow={dateNow}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result?.FirstOrDefault();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Cards_Update.</summary>
        public void Cards_Update(Card card)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Cards_Update")
                        .WithSqlParam("ID", DbType.Int32, card.ID)
                        .WithSqlParam("CardholderID", DbType.Int32, card.CardholderID)
                        .WithSqlParam("CardNumber", DbType.Byte, card.CardNumber)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, card.EncodedCardNumber)
                        .WithSqlParam("PrintedNumber", DbType.String, card.PrintedNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, card.FacilityCode)
                        .WithSqlParam("CardFormat", DbType.Int32, card.CardFormat)
                        .WithSqlParam("Active", DbType.Boolean, card.Active)
                        .WithSqlParam("ActivationDate", DbType.DateTime, card.ActivationDate)
                        .WithSqlParam("ExpirationDate", DbType.DateTime, card.ExpirationDate)
                        .WithSqlParam("BadgeType", DbType.Int32, card.BadgeType)
                        .WithSqlParam("CardClass", DbType.Int32, card.CardClass)
                        .WithSqlParam("PINCode", DbType.Int32, card.PINCode)
                        .WithSqlParam("IssueCode", DbType.Int32, card.IssueCode)
                        .WithSqlParam("AssaAbloyUserFlag", DbType.Int32, (int)card.AssaAbloyUserFlag);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Cards_Update {card.ToJson()}");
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

        /// <summary>Runs Cards_Update.</summary>
        public async Task Cards_UpdateAsync(Card Card, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Cards_Update")
                        .WithSqlParam("ID", DbType.Int32, Card.ID)
                        .WithSqlParam("CardholderID", DbType.Int32, Card.CardholderID)
                        .WithSqlParam("CardNumber", DbType.Byte, Card.CardNumber)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, Card.EncodedCardNumber)
                        .WithSqlParam("PrintedNumber", DbType.String, Card.PrintedNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, Card.FacilityCode)
                        .WithSqlParam("CardFormat", DbType.Int32, Card.CardFormat)
                        .WithSqlParam("Active", DbType.Boolean, Card.Active)
                        .WithSqlParam("ActivationDate", DbType.DateTime, Card.ActivationDate)
                        .WithSqlParam("ExpirationDate", DbType.DateTime, Card.ExpirationDate)
                        .WithSqlParam("BadgeType", DbType.Int32, Card.BadgeType)
                        .WithSqlParam("CardClass", DbType.Int32, Card.CardClass)
                        .WithSqlParam("PINCode", DbType.Int32, Card.PINCode)
                        .WithSqlParam("IssueCode", DbType.Int32, Card.IssueCode)
                        .WithSqlParam("AssaAbloyUserFlag", DbType.Int32, (int)Card.AssaAbloyUserFlag);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Cards_Update {Card.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Cards_ValidateEncodedCardNumber.</summary>
        public bool Cards_ValidateEncodedCardNumber(long EncodedCardNumber, short? FacilityCode = default, int? CardFormat = default, int? CardID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("Cards_ValidateEncodedCardNumber")
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, FacilityCode)
                        .WithSqlParam("CardFormat", DbType.Int32, CardFormat)
                        .WithSqlParam("CardID", DbType.Int32, CardID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Cards_ValidateEncodedCardNumber @EncodedCardNumber={EncodedCardNumber}, @FacilityCode={FacilityCode}, @CardFormat={CardFormat}, @CardID={CardID} {result}");
                    return result;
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

        /// <summary>Runs CardEventExpirations_Add.</summary>
        public void CardEventExpirations_Add(CardEventExpiration cardEventExpiration)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardEventExpirations_Add")
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)cardEventExpiration.EventCategoryID)
                        .WithSqlParam("EventTypeID", DbType.Int16, cardEventExpiration.EventTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardEventExpirations_Add {cardEventExpiration.ToJson()}");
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

        /// <summary>Runs CardEventExpirations_Add.</summary>
        public async Task CardEventExpirations_AddAsync(CardEventExpiration cardEventExpiration, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardEventExpirations_Add")
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)cardEventExpiration.EventCategoryID)
                        .WithSqlParam("EventTypeID", DbType.Int16, cardEventExpiration.EventTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardEventExpirations_Add {cardEventExpiration.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardEventExpirations_Delete.</summary>
        public void CardEventExpirations_Delete(CardEventExpiration cardEventExpiration)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardEventExpirations_Delete")
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)cardEventExpiration.EventCategoryID)
                        .WithSqlParam("EventTypeID", DbType.Int16, cardEventExpiration.EventTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardEventExpirations_Delete {cardEventExpiration.ToJson()}");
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

        /// <summary>Runs CardEventExpirations_Delete.</summary>
        public async Task CardEventExpirations_DeleteAsync(CardEventExpiration cardEventExpiration, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardEventExpirations_Delete")
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)cardEventExpiration.EventCategoryID)
                        .WithSqlParam("EventTypeID", DbType.Int16, cardEventExpiration.EventTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardEventExpirations_Delete {cardEventExpiration.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardEventExpirations_GetList.</summary>
        public IList<CardEventExpiration> CardEventExpirations_GetList()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardEventExpiration>>(this, () =>
                {
                    IList<CardEventExpiration>? result = null;
                    command ??= this.LoadStoredProc("CardEventExpirations_GetList");
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardEventExpiration>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardEventExpirations_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardEventExpiration>();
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

        /// <summary>Runs CardEventExpirations_GetList.</summary>
        public async Task<IList<CardEventExpiration>> CardEventExpirations_GetListAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardEventExpiration>>(this, async () =>
                {
                    IList<CardEventExpiration>? result = null;
                    command ??= this.LoadStoredProc("CardEventExpirations_GetList");
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardEventExpiration>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardEventExpirations_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardEventExpiration>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardsViewConfig_GetList.</summary>
        public IList<CardsViewConfig> CardsViewConfig_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardsViewConfig>>(this, () =>
                {
                    IList<CardsViewConfig>? result = null;
                    command ??= this.LoadStoredProc("CardsViewConfig_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardsViewConfig>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardsViewConfig_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardsViewConfig>();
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

        /// <summary>Runs CardsViewConfig_GetList.</summary>
        public async Task<IList<CardsViewConfig>> CardsViewConfig_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardsViewConfig>>(this, async () =>
                {
                    IList<CardsViewConfig>? result = null;
                    command ??= this.LoadStoredProc("CardsViewConfig_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardsViewConfig>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardsViewConfig_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardsViewConfig>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardsViewConfig_Update.</summary>
        public void CardsViewConfig_Update(CardsViewConfig config)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardsViewConfig_Update")
                        .WithSqlParam("ID", DbType.Int32, config.ID)
                        .WithSqlParam("Name", DbType.String, config.Name)
                        .WithSqlParam("Description", DbType.String, config.Description)
                        .WithSqlParam("TenantID", DbType.Int32, config.TenantID)
                        .WithSqlParam("ViewName", DbType.String, config.ViewName)
                        .WithSqlParam("CardNumbers", DbType.String, config.CardNumbers)
                        .WithSqlParam("AccessLevels", DbType.String, config.AccessLevels);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardsViewConfig_Update {config.ToJson()}");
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

        /// <summary>Runs CardsViewConfig_Update.</summary>
        public async Task CardsViewConfig_UpdateAsync(CardsViewConfig CardsViewConfig, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardsViewConfig_Update")
                        .WithSqlParam("ID", DbType.Int32, CardsViewConfig.ID)
                        .WithSqlParam("Name", DbType.String, CardsViewConfig.Name)
                        .WithSqlParam("Description", DbType.String, CardsViewConfig.Description)
                        .WithSqlParam("TenantID", DbType.Int32, CardsViewConfig.TenantID)
                        .WithSqlParam("ViewName", DbType.String, CardsViewConfig.ViewName)
                        .WithSqlParam("CardNumbers", DbType.String, CardsViewConfig.CardNumbers)
                        .WithSqlParam("AccessLevels", DbType.String, CardsViewConfig.AccessLevels);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardsViewConfig_Update {CardsViewConfig.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardsViewConfig_ValidateName.</summary>
        public bool CardsViewConfig_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("CardsViewConfig_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"CardsViewConfig_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs CardsViewConfig_ValidateName.</summary>
        public async Task<bool> CardsViewConfig_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardsViewConfig_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"CardsViewConfig_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardsViewConfig_ValidateViewName.</summary>
        public bool CardsViewConfig_ValidateViewName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("CardsViewConfig_ValidateViewName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"CardsViewConfig_ValidateViewName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs CardsViewConfig_ValidateViewName.</summary>
        public async Task<bool> CardsViewConfig_ValidateViewNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardsViewConfig_ValidateViewName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"CardsViewConfig_ValidateViewName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardsViewCustomFields_Add.</summary>
        public void CardsViewCustomFields_Add(CardsViewCustomField customField)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardsViewCustomFields_Add")
                        .WithSqlParam("CardsViewID", DbType.Int32, customField.CardsViewID)
                        .WithSqlParam("CustomFieldID", DbType.Int32, customField.CustomFieldID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardsViewCustomFields_Add {customField.ToJson()}");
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

        /// <summary>Runs CardsViewCustomFields_Add.</summary>
        public async Task CardsViewCustomFields_AddAsync(CardsViewCustomField customField, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardsViewCustomFields_Add")
                        .WithSqlParam("CardsViewID", DbType.Int32, customField.CardsViewID)
                        .WithSqlParam("CustomFieldID", DbType.Int32, customField.CustomFieldID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardsViewCustomFields_Add {customField.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardsViewCustomFields_Delete.</summary>
        public void CardsViewCustomFields_Delete(int CardsViewID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardsViewCustomFields_Delete")
                        .WithSqlParam("CardsViewID", DbType.Int32, CardsViewID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardsViewCustomFields_Delete @CardsViewID={CardsViewID}");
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

        /// <summary>Runs CardsViewCustomFields_Delete.</summary>
        public async Task CardsViewCustomFields_DeleteAsync(int CardsViewID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardsViewCustomFields_Delete")
                        .WithSqlParam("CardsViewID", DbType.Int32, CardsViewID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardsViewCustomFields_Delete @CardsViewID={CardsViewID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardsViewCustomFields_GetList.</summary>
        public IList<CardsViewCustomField> CardsViewCustomFields_GetList(int? CardsViewID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<CardsViewCustomField>>(this, () =>
                {
                    IList<CardsViewCustomField>? result = null;
                    command ??= this.LoadStoredProc("CardsViewCustomFields_GetList")
                        .WithSqlParam("CardsViewID", DbType.Int32, CardsViewID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<CardsViewCustomField>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardsViewCustomFields_GetList @CardsViewID={CardsViewID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardsViewCustomField>();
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

        /// <summary>Runs CardsViewCustomFields_GetList.</summary>
        public async Task<IList<CardsViewCustomField>> CardsViewCustomFields_GetListAsync(int? CardsViewID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardsViewCustomField>>(this, async () =>
                {
                    IList<CardsViewCustomField>? result = null;
                    command ??= this.LoadStoredProc("CardsViewCustomFields_GetList")
                        .WithSqlParam("CardsViewID", DbType.Int32, CardsViewID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<CardsViewCustomField>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardsViewCustomFields_GetList @CardsViewID={CardsViewID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<CardsViewCustomField>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardsViewLog_Add.</summary>
        public void CardsViewLog_Add(CardsViewLog log)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardsViewLog_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, log.CardholderID)
                        .WithSqlParam("FirstName", DbType.String, log.FirstName)
                        .WithSqlParam("LastName", DbType.String, log.LastName)
                        .WithSqlParam("MiddleName", DbType.String, log.MiddleName)
                        .WithSqlParam("TenantsString", DbType.String, log.TenantsString)
                        .WithSqlParam("CommandID", DbType.Int32, (int)log.CommandID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardsViewLog_Add {log.ToJson()}");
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

        /// <summary>Runs DCDDeviceMap_GetList.</summary>
        public IList<DCDDeviceMap> DCDDeviceMap_GetList(GalleLin.Common.ObjectType? ObjectTypeID = default, int? ControllerID = default, int? ObjectID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDDeviceMap>>(this, () =>
                {
                    IList<DCDDeviceMap>? result = null;
                    command ??= this.LoadStoredProc("DCDDeviceMap_GetList")
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDDeviceMap>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDeviceMap_GetList @ObjectTypeID={ObjectTypeID}, @ControllerID={ControllerID}, @ObjectID={ObjectID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDeviceMap>();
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

        /// <summary>Runs DCDDeviceMap_GetList.</summary>
        public async Task<IList<DCDDeviceMap>> DCDDeviceMap_GetListAsync(GalleLin.Common.ObjectType? ObjectTypeID = default, int? ControllerID = default, int? ObjectID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDDeviceMap>>(this, async () =>
                {
                    IList<DCDDeviceMap>? result = null;
                    command ??= this.LoadStoredProc("DCDDeviceMap_GetList")
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDDeviceMap>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDeviceMap_GetList @ObjectTypeID={ObjectTypeID}, @ControllerID={ControllerID}, @ObjectID={ObjectID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDeviceMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDeviceMap_Update.</summary>
        public void DCDDeviceMap_Update(int ControllerID, GalleLin.Common.ObjectType TypeID, int? ObjectID = default, GalleLin.Common.ObjectType? OwnerTypeID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDeviceMap_Update")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("TypeID", DbType.Int32, (int)TypeID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("OwnerTypeID", DbType.Int32, (int?)OwnerTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDeviceMap_Update @ControllerID={ControllerID}, @TypeID={TypeID}, @ObjectID={ObjectID}, @OwnerTypeID={OwnerTypeID}");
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

        /// <summary>Runs DCDDeviceMap_Update.</summary>
        public async Task DCDDeviceMap_UpdateAsync(int ControllerID, GalleLin.Common.ObjectType TypeID, int? ObjectID = default, GalleLin.Common.ObjectType? OwnerTypeID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDeviceMap_Update")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("TypeID", DbType.Int32, (int)TypeID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("OwnerTypeID", DbType.Int32, (int?)OwnerTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDeviceMap_Update @ControllerID={ControllerID}, @TypeID={TypeID}, @ObjectID={ObjectID}, @OwnerTypeID={OwnerTypeID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorAlarms_Add.</summary>
        public DCDDoorAlarm DCDDoorAlarms_Add(DCDDoorAlarm alarm)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<DCDDoorAlarm>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_Add")
                        .WithSqlParam("Name", DbType.String, alarm.Name)
                        .WithSqlParam("Description", DbType.String, alarm.Description)
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("Number", DbType.Byte, alarm.Number)
                        .WithSqlParam("IgnoreTimePeriodID", DbType.Int32, alarm.IgnoreTimePeriodID)
                        .WithSqlParam("IgnoreTimePeriodName", DbType.String, alarm.IgnoreTimePeriodName)
                        .WithSqlParam("ShuntDelay", DbType.Byte, alarm.ShuntDelay)
                        .WithSqlParam("AlarmPointMode", DbType.Int32, (int)alarm.AlarmPointMode)
                        .WithSqlParam("AjarTime", DbType.Int16, alarm.AjarTime)
                        .WithSqlParam("Priority", DbType.Byte, alarm.Priority)
                        .WithSqlParam("TenantID", DbType.Int32, alarm.TenantID)
                        .WithSqlParam("DoorName", DbType.String, alarm.DoorName)
                        .WithSqlParam("ControllerID", DbType.Int32, alarm.ControllerID)
                        .WithSqlParam("OldID", DbType.Int32, alarm.OldID)
                        .WithSqlParam("IsActive", DbType.Boolean, alarm.IsActive);
                    alarm.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDDoorAlarms_Add {alarm.ToJson()}");
                    return alarm;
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

        /// <summary>Runs DCDDoorAlarms_Add.</summary>
        public async Task<DCDDoorAlarm> DCDDoorAlarms_AddAsync(DCDDoorAlarm alarm, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DCDDoorAlarm>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_Add")
                        .WithSqlParam("Name", DbType.String, alarm.Name)
                        .WithSqlParam("Description", DbType.String, alarm.Description)
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("Number", DbType.Byte, alarm.Number)
                        .WithSqlParam("IgnoreTimePeriodID", DbType.Int32, alarm.IgnoreTimePeriodID)
                        .WithSqlParam("IgnoreTimePeriodName", DbType.String, alarm.IgnoreTimePeriodName)
                        .WithSqlParam("ShuntDelay", DbType.Byte, alarm.ShuntDelay)
                        .WithSqlParam("AlarmPointMode", DbType.Int32, (int)alarm.AlarmPointMode)
                        .WithSqlParam("AjarTime", DbType.Int16, alarm.AjarTime)
                        .WithSqlParam("Priority", DbType.Byte, alarm.Priority)
                        .WithSqlParam("TenantID", DbType.Int32, alarm.TenantID)
                        .WithSqlParam("DoorName", DbType.String, alarm.DoorName)
                        .WithSqlParam("ControllerID", DbType.Int32, alarm.ControllerID)
                        .WithSqlParam("OldID", DbType.Int32, alarm.OldID)
                        .WithSqlParam("IsActive", DbType.Boolean, alarm.IsActive);
                    alarm.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDDoorAlarms_Add {alarm.ToJson()}");
                    return alarm;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorAlarms_Delete.</summary>
        public void DCDDoorAlarms_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDoorAlarms_Delete @ID={ID}");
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

        /// <summary>Runs DCDDoorAlarms_Delete.</summary>
        public async Task DCDDoorAlarms_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorAlarms_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorAlarms_GetList.</summary>
        public IList<DCDDoorAlarm> DCDDoorAlarms_GetList(int? ID = default, int? OperatorID = default, int? DoorID = default, int? ControllerID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDDoorAlarm>>(this, () =>
                {
                    IList<DCDDoorAlarm>? result = null;
                    command ??= this.LoadStoredProc("DCDDoorAlarms_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("DoorID", DbType.Int32, DoorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDDoorAlarm>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoorAlarms_GetList @ID={ID}, @OperatorID={OperatorID}, @DoorID={DoorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoorAlarm>();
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

        /// <summary>Runs DCDDoorAlarms_GetList.</summary>
        public async Task<IList<DCDDoorAlarm>> DCDDoorAlarms_GetListAsync(int? ID = default, int? OperatorID = default, int? DoorID = default, int? ControllerID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDDoorAlarm>>(this, async () =>
                {
                    IList<DCDDoorAlarm>? result = null;
                    command ??= this.LoadStoredProc("DCDDoorAlarms_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("DoorID", DbType.Int32, DoorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDDoorAlarm>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorAlarms_GetList @ID={ID}, @OperatorID={OperatorID}, @DoorID={DoorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoorAlarm>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorAlarms_Update.</summary>
        public void DCDDoorAlarms_Update(DCDDoorAlarm alarm)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_Update")
                        .WithSqlParam("ID", DbType.Int32, alarm.ID)
                        .WithSqlParam("Name", DbType.String, alarm.Name)
                        .WithSqlParam("Description", DbType.String, alarm.Description)
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("Number", DbType.Byte, alarm.Number)
                        .WithSqlParam("IgnoreTimePeriodID", DbType.Int32, alarm.IgnoreTimePeriodID)
                        .WithSqlParam("IgnoreTimePeriodName", DbType.String, alarm.IgnoreTimePeriodName)
                        .WithSqlParam("ShuntDelay", DbType.Byte, alarm.ShuntDelay)
                        .WithSqlParam("AlarmPointMode", DbType.Int32, (int)alarm.AlarmPointMode)
                        .WithSqlParam("AjarTime", DbType.Int16, alarm.AjarTime)
                        .WithSqlParam("Priority", DbType.Byte, alarm.Priority)
                        .WithSqlParam("TenantID", DbType.Int32, alarm.TenantID)
                        .WithSqlParam("DoorName", DbType.String, alarm.DoorName)
                        .WithSqlParam("ControllerID", DbType.Int32, alarm.ControllerID)
                        .WithSqlParam("OldID", DbType.Int32, alarm.OldID)
                        .WithSqlParam("IsActive", DbType.Boolean, alarm.IsActive);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDoorAlarms_Update {alarm.ToJson()}");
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

        /// <summary>Runs DCDDoorAlarms_Update.</summary>
        public async Task DCDDoorAlarms_UpdateAsync(DCDDoorAlarm alarm, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_Update")
                        .WithSqlParam("ID", DbType.Int32, alarm.ID)
                        .WithSqlParam("Name", DbType.String, alarm.Name)
                        .WithSqlParam("Description", DbType.String, alarm.Description)
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("Number", DbType.Byte, alarm.Number)
                        .WithSqlParam("IgnoreTimePeriodID", DbType.Int32, alarm.IgnoreTimePeriodID)
                        .WithSqlParam("IgnoreTimePeriodName", DbType.String, alarm.IgnoreTimePeriodName)
                        .WithSqlParam("ShuntDelay", DbType.Byte, alarm.ShuntDelay)
                        .WithSqlParam("AlarmPointMode", DbType.Int32, (int)alarm.AlarmPointMode)
                        .WithSqlParam("AjarTime", DbType.Int16, alarm.AjarTime)
                        .WithSqlParam("Priority", DbType.Byte, alarm.Priority)
                        .WithSqlParam("TenantID", DbType.Int32, alarm.TenantID)
                        .WithSqlParam("DoorName", DbType.String, alarm.DoorName)
                        .WithSqlParam("ControllerID", DbType.Int32, alarm.ControllerID)
                        .WithSqlParam("OldID", DbType.Int32, alarm.OldID)
                        .WithSqlParam("IsActive", DbType.Boolean, alarm.IsActive);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorAlarms_Update {alarm.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorAlarms_ValidateName.</summary>
        public bool DCDDoorAlarms_ValidateName(string Name, int DoorID, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("DoorID", DbType.Int32, DoorID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDDoorAlarms_ValidateName @Name={Name}, @DoorID={DoorID}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs DCDDoorAlarms_ValidateName.</summary>
        public async Task<bool> DCDDoorAlarms_ValidateNameAsync(string Name, int DoorID, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("DoorID", DbType.Int32, DoorID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDDoorAlarms_ValidateName @Name={Name}, @DoorID={DoorID}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorAlarms_ValidateAddress.</summary>
        public bool DCDDoorAlarms_ValidateAddress(byte Number, int? ID = default, int? DoorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_ValidateAddress")
                        .WithSqlParam("Number", DbType.Byte, Number)
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDDoorAlarms_ValidateAddress @Number={Number}, @ID={ID}, @DoorID={DoorID} {result}");
                    return result;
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

        /// <summary>Runs DCDDoorAlarms_ValidateAddress.</summary>
        public async Task<bool> DCDDoorAlarms_ValidateAddressAsync(byte Number, int? ID = default, int? DoorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorAlarms_ValidateAddress")
                        .WithSqlParam("Number", DbType.Byte, Number)
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDDoorAlarms_ValidateAddress @Number={Number}, @ID={ID}, @DoorID={DoorID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorRelayActiveAlarms_Delete.</summary>
        public async Task DCDDoorRelayActiveAlarms_DeleteAsync(DCDDoorRelayActiveAlarm alarm, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarms_Delete")
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("AlarmID", DbType.Int32, alarm.AlarmID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorRelayActiveAlarms_Delete {alarm.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorRelayActiveAlarms_GetList.</summary>
        public IList<DCDDoorRelayActiveAlarm> DCDDoorRelayActiveAlarms_GetList(int? DoorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDDoorRelayActiveAlarm>>(this, () =>
                {
                    IList<DCDDoorRelayActiveAlarm>? result = null;
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarms_GetList")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDDoorRelayActiveAlarm>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoorRelayActiveAlarms_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoorRelayActiveAlarm>();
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

        /// <summary>Runs DCDDoorRelayActiveAlarms_GetList.</summary>
        public async Task<IList<DCDDoorRelayActiveAlarm>> DCDDoorRelayActiveAlarms_GetListAsync(int? DoorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDDoorRelayActiveAlarm>>(this, async () =>
                {
                    IList<DCDDoorRelayActiveAlarm>? result = null;
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarms_GetList")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDDoorRelayActiveAlarm>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorRelayActiveAlarms_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoorRelayActiveAlarm>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorRelayActiveAlarmsEmergency_GetList.</summary>
        public IList<DCDDoorRelayActiveAlarm> DCDDoorRelayActiveAlarmsEmergency_GetList(int DoorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDDoorRelayActiveAlarm>>(this, () =>
                {
                    IList<DCDDoorRelayActiveAlarm>? result = null;
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarmsEmergency_GetList")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDDoorRelayActiveAlarm>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoorRelayActiveAlarmsEmergency_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoorRelayActiveAlarm>();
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

        /// <summary>Runs DCDDoorRelayActiveAlarmsEmergency_GetList.</summary>
        public async Task<IList<DCDDoorRelayActiveAlarm>> DCDDoorRelayActiveAlarmsEmergency_GetListAsync(int DoorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDDoorRelayActiveAlarm>>(this, async () =>
                {
                    IList<DCDDoorRelayActiveAlarm>? result = null;
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarmsEmergency_GetList")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDDoorRelayActiveAlarm>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorRelayActiveAlarmsEmergency_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoorRelayActiveAlarm>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorRelayActiveAlarmsEmergency_Delete.</summary>
        public void DCDDoorRelayActiveAlarmsEmergency_Delete(DCDDoorRelayActiveAlarm alarm)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarmsEmergency_Delete")
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("AlarmID", DbType.Int32, alarm.AlarmID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDoorRelayActiveAlarmsEmergency_Delete {alarm.ToJson()}");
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

        /// <summary>Runs DCDDoorRelayActiveAlarmsEmergency_Delete.</summary>
        public async Task DCDDoorRelayActiveAlarmsEmergency_DeleteAsync(DCDDoorRelayActiveAlarm alarm, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarmsEmergency_Delete")
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("AlarmID", DbType.Int32, alarm.AlarmID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorRelayActiveAlarmsEmergency_Delete {alarm.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorRelayActiveAlarmsEmergency_Add.</summary>
        public void DCDDoorRelayActiveAlarmsEmergency_Add(DCDDoorRelayActiveAlarm alarm)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarmsEmergency_Add")
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("AlarmID", DbType.Int32, alarm.AlarmID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDoorRelayActiveAlarmsEmergency_Add {alarm.ToJson()}");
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

        /// <summary>Runs DCDDoorRelayActiveAlarmsEmergency_Add.</summary>
        public async Task DCDDoorRelayActiveAlarmsEmergency_AddAsync(DCDDoorRelayActiveAlarm alarm, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorRelayActiveAlarmsEmergency_Add")
                        .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                        .WithSqlParam("AlarmID", DbType.Int32, alarm.AlarmID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorRelayActiveAlarmsEmergency_Add {alarm.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoors_Add.</summary>
        public DCDDoor DCDDoors_Add(DCDDoor door)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<DCDDoor>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoors_Add")
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                        .WithSqlParam("Address", DbType.Byte, door.Address)
                        .WithSqlParam("LockDeviceType", DbType.Int32, (int)door.LockDeviceType)
                        .WithSqlParam("AlarmMode", DbType.Int32, (int)door.AlarmMode)
                        .WithSqlParam("AntiPassbackMode", DbType.Int32, (int)door.AntiPassbackMode)
                        .WithSqlParam("ExitDoor", DbType.Int32, door.ExitDoor)
                        .WithSqlParam("ExitDoorMinutes", DbType.Byte, door.ExitDoorMinutes)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)door.ReaderType)
                        .WithSqlParam("WeigandMode", DbType.Int32, (int)door.WeigandMode)
                        .WithSqlParam("ABAMode", DbType.Int32, (int)door.ABAMode)
                        .WithSqlParam("KeyPadEnabled", DbType.Boolean, door.KeyPadEnabled)
                        .WithSqlParam("DoorPin", DbType.Int32, door.DoorPin)
                        .WithSqlParam("PinOnlyTimePeriod", DbType.Int32, door.PinOnlyTimePeriod)
                        .WithSqlParam("CardOnlyTimePeriod", DbType.Int32, door.CardOnlyTimePeriod)
                        .WithSqlParam("FirstRelayMode", DbType.Int32, (int)door.FirstRelayMode)
                        .WithSqlParam("FirstRelayActivationTimePeriod", DbType.Int32, door.FirstRelayActivationTimePeriod)
                        .WithSqlParam("FirstRelayActiveSeconds", DbType.Byte, door.FirstRelayActiveSeconds)
                        .WithSqlParam("RexActiveFirstRelay", DbType.Boolean, door.RexActiveFirstRelay)
                        .WithSqlParam("ShuntType", DbType.Int32, (int)door.ShuntType)
                        .WithSqlParam("SecondRelayMode", DbType.Int32, (int)door.SecondRelayMode)
                        .WithSqlParam("SecondRelayActivationTimePeriod", DbType.Int32, door.SecondRelayActivationTimePeriod)
                        .WithSqlParam("SecondRelayActiveSeconds", DbType.Byte, door.SecondRelayActiveSeconds)
                        .WithSqlParam("SendRequestToExit", DbType.Boolean, door.SendRequestToExit)
                        .WithSqlParam("SendRequestToExitTimePeriod", DbType.Int32, door.SendRequestToExitTimePeriod)
                        .WithSqlParam("ToggleMode", DbType.Boolean, door.ToggleMode)
                        .WithSqlParam("ToggleTimePeriod", DbType.Int32, door.ToggleTimePeriod)
                        .WithSqlParam("ReaderToggleMode", DbType.Boolean, door.ReaderToggleMode)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("AllowSecondRelay", DbType.Boolean, door.AllowSecondRelay)
                        .WithSqlParam("Comments", DbType.String, door.Comments);
                    door.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDDoors_Add {door.ToJson()}");
                    return door;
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

        /// <summary>Runs DCDDoors_Add.</summary>
        public async Task<DCDDoor> DCDDoors_AddAsync(DCDDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DCDDoor>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoors_Add")
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                        .WithSqlParam("Address", DbType.Byte, door.Address)
                        .WithSqlParam("LockDeviceType", DbType.Int32, (int)door.LockDeviceType)
                        .WithSqlParam("AlarmMode", DbType.Int32, (int)door.AlarmMode)
                        .WithSqlParam("AntiPassbackMode", DbType.Int32, (int)door.AntiPassbackMode)
                        .WithSqlParam("ExitDoor", DbType.Int32, door.ExitDoor)
                        .WithSqlParam("ExitDoorMinutes", DbType.Byte, door.ExitDoorMinutes)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)door.ReaderType)
                        .WithSqlParam("WeigandMode", DbType.Int32, (int)door.WeigandMode)
                        .WithSqlParam("ABAMode", DbType.Int32, (int)door.ABAMode)
                        .WithSqlParam("KeyPadEnabled", DbType.Boolean, door.KeyPadEnabled)
                        .WithSqlParam("DoorPin", DbType.Int32, door.DoorPin)
                        .WithSqlParam("PinOnlyTimePeriod", DbType.Int32, door.PinOnlyTimePeriod)
                        .WithSqlParam("CardOnlyTimePeriod", DbType.Int32, door.CardOnlyTimePeriod)
                        .WithSqlParam("FirstRelayMode", DbType.Int32, (int)door.FirstRelayMode)
                        .WithSqlParam("FirstRelayActivationTimePeriod", DbType.Int32, door.FirstRelayActivationTimePeriod)
                        .WithSqlParam("FirstRelayActiveSeconds", DbType.Byte, door.FirstRelayActiveSeconds)
                        .WithSqlParam("RexActiveFirstRelay", DbType.Boolean, door.RexActiveFirstRelay)
                        .WithSqlParam("ShuntType", DbType.Int32, (int)door.ShuntType)
                        .WithSqlParam("SecondRelayMode", DbType.Int32, (int)door.SecondRelayMode)
                        .WithSqlParam("SecondRelayActivationTimePeriod", DbType.Int32, door.SecondRelayActivationTimePeriod)
                        .WithSqlParam("SecondRelayActiveSeconds", DbType.Byte, door.SecondRelayActiveSeconds)
                        .WithSqlParam("SendRequestToExit", DbType.Boolean, door.SendRequestToExit)
                        .WithSqlParam("SendRequestToExitTimePeriod", DbType.Int32, door.SendRequestToExitTimePeriod)
                        .WithSqlParam("ToggleMode", DbType.Boolean, door.ToggleMode)
                        .WithSqlParam("ToggleTimePeriod", DbType.Int32, door.ToggleTimePeriod)
                        .WithSqlParam("ReaderToggleMode", DbType.Boolean, door.ReaderToggleMode)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("AllowSecondRelay", DbType.Boolean, door.AllowSecondRelay)
                        .WithSqlParam("Comments", DbType.String, door.Comments);
                    door.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDDoors_Add {door.ToJson()}");
                    return door;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoors_Delete.</summary>
        public void DCDDoors_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDoors_Delete @ID={ID}");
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

        /// <summary>Runs DCDDoors_Delete.</summary>
        public async Task DCDDoors_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoors_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoors_GetList.</summary>
        public IList<DCDDoor> DCDDoors_GetList(int? ID = default, int? OperatorID = default, int? ControllerID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDDoor>>(this, () =>
                {
                    IList<DCDDoor>? result = null;
                    command ??= this.LoadStoredProc("DCDDoors_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDDoor>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoors_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoor>();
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

        /// <summary>Runs DCDDoors_GetList.</summary>
        public async Task<IList<DCDDoor>> DCDDoors_GetListAsync(int? ID = default, int? OperatorID = default, int? ControllerID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDDoor>>(this, async () =>
                {
                    IList<DCDDoor>? result = null;
                    command ??= this.LoadStoredProc("DCDDoors_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDDoor>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoors_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoor>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoors_GetListForAccessLevel.</summary>
        public IList<ObjectForAccessLevel> DCDDoors_GetListForAccessLevel(int? OperatorID = default, int? AltTenantID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<ObjectForAccessLevel>>(this, () =>
                {
                    IList<ObjectForAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("DCDDoors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<ObjectForAccessLevel>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenantID={AltTenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ObjectForAccessLevel>();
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

        /// <summary>Runs DCDDoors_GetListForAccessLevel.</summary>
        public async Task<IList<ObjectForAccessLevel>> DCDDoors_GetListForAccessLevelAsync(int? OperatorID = default, int? AltTenantID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ObjectForAccessLevel>>(this, async () =>
                {
                    IList<ObjectForAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("DCDDoors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<ObjectForAccessLevel>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenantID={AltTenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ObjectForAccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoors_Update.</summary>
        public IList<DoorUpdated> DCDDoors_Update(DCDDoor door)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DoorUpdated>>(this, () =>
                {
                    IList<DoorUpdated>? result = null;
                    command ??= this.LoadStoredProc("DCDDoors_Update")
                        .WithSqlParam("ID", DbType.Int32, door.ID)
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                        .WithSqlParam("Address", DbType.Byte, door.Address)
                        .WithSqlParam("LockDeviceType", DbType.Int32, (int)door.LockDeviceType)
                        .WithSqlParam("AlarmMode", DbType.Int32, (int)door.AlarmMode)
                        .WithSqlParam("AntiPassbackMode", DbType.Int32, (int)door.AntiPassbackMode)
                        .WithSqlParam("ExitDoor", DbType.Int32, door.ExitDoor)
                        .WithSqlParam("ExitDoorMinutes", DbType.Byte, door.ExitDoorMinutes)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)door.ReaderType)
                        .WithSqlParam("WeigandMode", DbType.Int32, (int)door.WeigandMode)
                        .WithSqlParam("ABAMode", DbType.Int32, (int)door.ABAMode)
                        .WithSqlParam("KeyPadEnabled", DbType.Boolean, door.KeyPadEnabled)
                        .WithSqlParam("DoorPin", DbType.Int32, door.DoorPin)
                        .WithSqlParam("PinOnlyTimePeriod", DbType.Int32, door.PinOnlyTimePeriod)
                        .WithSqlParam("CardOnlyTimePeriod", DbType.Int32, door.CardOnlyTimePeriod)
                        .WithSqlParam("FirstRelayMode", DbType.Int32, (int)door.FirstRelayMode)
                        .WithSqlParam("FirstRelayActivationTimePeriod", DbType.Int32, door.FirstRelayActivationTimePeriod)
                        .WithSqlParam("FirstRelayActiveSeconds", DbType.Byte, door.FirstRelayActiveSeconds)
                        .WithSqlParam("RexActiveFirstRelay", DbType.Boolean, door.RexActiveFirstRelay)
                        .WithSqlParam("ShuntType", DbType.Int32, (int)door.ShuntType)
                        .WithSqlParam("SecondRelayMode", DbType.Int32, (int)door.SecondRelayMode)
                        .WithSqlParam("SecondRelayActivationTimePeriod", DbType.Int32, door.SecondRelayActivationTimePeriod)
                        .WithSqlParam("SecondRelayActiveSeconds", DbType.Byte, door.SecondRelayActiveSeconds)
                        .WithSqlParam("SendRequestToExit", DbType.Boolean, door.SendRequestToExit)
                        .WithSqlParam("SendRequestToExitTimePeriod", DbType.Int32, door.SendRequestToExitTimePeriod)
                        .WithSqlParam("ToggleMode", DbType.Boolean, door.ToggleMode)
                        .WithSqlParam("ToggleTimePeriod", DbType.Int32, door.ToggleTimePeriod)
                        .WithSqlParam("ReaderToggleMode", DbType.Boolean, door.ReaderToggleMode)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("AllowSecondRelay", DbType.Boolean, door.AllowSecondRelay)
                        .WithSqlParam("Comments", DbType.String, door.Comments);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DoorUpdated>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoors_Update {door.ToJson()}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DoorUpdated>();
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

        /// <summary>Runs DCDDoors_Update.</summary>
        public async Task<IList<DoorUpdated>> DCDDoors_UpdateAsync(DCDDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DoorUpdated>>(this, async () =>
                {
                    IList<DoorUpdated>? result = null;
                    command ??= this.LoadStoredProc("DCDDoors_Update")
                        .WithSqlParam("ID", DbType.Int32, door.ID)
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                        .WithSqlParam("Address", DbType.Byte, door.Address)
                        .WithSqlParam("LockDeviceType", DbType.Int32, (int)door.LockDeviceType)
                        .WithSqlParam("AlarmMode", DbType.Int32, (int)door.AlarmMode)
                        .WithSqlParam("AntiPassbackMode", DbType.Int32, (int)door.AntiPassbackMode)
                        .WithSqlParam("ExitDoor", DbType.Int32, door.ExitDoor)
                        .WithSqlParam("ExitDoorMinutes", DbType.Byte, door.ExitDoorMinutes)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)door.ReaderType)
                        .WithSqlParam("WeigandMode", DbType.Int32, (int)door.WeigandMode)
                        .WithSqlParam("ABAMode", DbType.Int32, (int)door.ABAMode)
                        .WithSqlParam("KeyPadEnabled", DbType.Boolean, door.KeyPadEnabled)
                        .WithSqlParam("DoorPin", DbType.Int32, door.DoorPin)
                        .WithSqlParam("PinOnlyTimePeriod", DbType.Int32, door.PinOnlyTimePeriod)
                        .WithSqlParam("CardOnlyTimePeriod", DbType.Int32, door.CardOnlyTimePeriod)
                        .WithSqlParam("FirstRelayMode", DbType.Int32, (int)door.FirstRelayMode)
                        .WithSqlParam("FirstRelayActivationTimePeriod", DbType.Int32, door.FirstRelayActivationTimePeriod)
                        .WithSqlParam("FirstRelayActiveSeconds", DbType.Byte, door.FirstRelayActiveSeconds)
                        .WithSqlParam("RexActiveFirstRelay", DbType.Boolean, door.RexActiveFirstRelay)
                        .WithSqlParam("ShuntType", DbType.Int32, (int)door.ShuntType)
                        .WithSqlParam("SecondRelayMode", DbType.Int32, (int)door.SecondRelayMode)
                        .WithSqlParam("SecondRelayActivationTimePeriod", DbType.Int32, door.SecondRelayActivationTimePeriod)
                        .WithSqlParam("SecondRelayActiveSeconds", DbType.Byte, door.SecondRelayActiveSeconds)
                        .WithSqlParam("SendRequestToExit", DbType.Boolean, door.SendRequestToExit)
                        .WithSqlParam("SendRequestToExitTimePeriod", DbType.Int32, door.SendRequestToExitTimePeriod)
                        .WithSqlParam("ToggleMode", DbType.Boolean, door.ToggleMode)
                        .WithSqlParam("ToggleTimePeriod", DbType.Int32, door.ToggleTimePeriod)
                        .WithSqlParam("ReaderToggleMode", DbType.Boolean, door.ReaderToggleMode)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("AllowSecondRelay", DbType.Boolean, door.AllowSecondRelay)
                        .WithSqlParam("Comments", DbType.String, door.Comments);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DoorUpdated>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoors_Update {door.ToJson()}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DoorUpdated>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoors_ValidateAddress.</summary>
        public bool DCDDoors_ValidateAddress(byte Address, int ControllerID, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoors_ValidateAddress")
                        .WithSqlParam("Address", DbType.Byte, Address)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDDoors_ValidateAddress @Address={Address}, @ControllerID={ControllerID}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs DCDDoors_ValidateAddress.</summary>
        public async Task<bool> DCDDoors_ValidateAddressAsync(byte Address, int ControllerID, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoors_ValidateAddress")
                        .WithSqlParam("Address", DbType.Byte, Address)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDDoors_ValidateAddress @Address={Address}, @ControllerID={ControllerID}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoors_GetToggleStatus.</summary>
        public IList<DCDDoorToggleStatus> DCDDoors_GetToggleStatus(int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDDoorToggleStatus>>(this, () =>
                {
                    IList<DCDDoorToggleStatus>? result = null;
                    command ??= this.LoadStoredProc("DCDDoors_GetToggleStatus")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDDoorToggleStatus>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoors_GetToggleStatus @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoorToggleStatus>();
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

        /// <summary>Runs DCDDoors_GetToggleStatus.</summary>
        public async Task<IList<DCDDoorToggleStatus>> DCDDoors_GetToggleStatusAsync(int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDDoorToggleStatus>>(this, async () =>
                {
                    IList<DCDDoorToggleStatus>? result = null;
                    command ??= this.LoadStoredProc("DCDDoors_GetToggleStatus")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDDoorToggleStatus>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoors_GetToggleStatus @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDDoorToggleStatus>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoors_ValidateName.</summary>
        public bool DCDDoors_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoors_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDDoors_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs DCDDoors_ValidateName.</summary>
        public async Task<bool> DCDDoors_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoors_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDDoors_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorsEmergency_Get.</summary>
        public DCDDoor? DCDDoorsEmergency_Get(int DoorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<DCDDoor?>(this, () =>
                {
                    IList<DCDDoor>? result = null;
                    command ??= this.LoadStoredProc("DCDDoorsEmergency_Get")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDDoor>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoorsEmergency_Get @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result?.FirstOrDefault();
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

        /// <summary>Runs DCDDoorsEmergency_Get.</summary>
        public async Task<DCDDoor?> DCDDoorsEmergency_GetAsync(int DoorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DCDDoor?>(this, async () =>
                {
                    IList<DCDDoor>? result = null;
                    command ??= this.LoadStoredProc("DCDDoorsEmergency_Get")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDDoor>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorsEmergency_Get @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result?.FirstOrDefault();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorsEmergency_Delete.</summary>
        public void DCDDoorsEmergency_Delete(int DoorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorsEmergency_Delete")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDoorsEmergency_Delete @DoorID={DoorID}");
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

        /// <summary>Runs DCDDoorsEmergency_Delete.</summary>
        public async Task DCDDoorsEmergency_DeleteAsync(int DoorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorsEmergency_Delete")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorsEmergency_Delete @DoorID={DoorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorsEmergency_Update.</summary>
        public void DCDDoorsEmergency_Update(DCDDoor door)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorsEmergency_Update")
                        .WithSqlParam("ID", DbType.Int32, door.ID)
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                        .WithSqlParam("Address", DbType.Byte, door.Address)
                        .WithSqlParam("LockDeviceType", DbType.Int32, (int)door.LockDeviceType)
                        .WithSqlParam("AlarmMode", DbType.Int32, (int)door.AlarmMode)
                        .WithSqlParam("AntiPassbackMode", DbType.Int32, (int)door.AntiPassbackMode)
                        .WithSqlParam("ExitDoor", DbType.Int32, door.ExitDoor)
                        .WithSqlParam("ExitDoorMinutes", DbType.Byte, door.ExitDoorMinutes)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)door.ReaderType)
                        .WithSqlParam("WeigandMode", DbType.Int32, (int)door.WeigandMode)
                        .WithSqlParam("ABAMode", DbType.Int32, (int)door.ABAMode)
                        .WithSqlParam("KeyPadEnabled", DbType.Boolean, door.KeyPadEnabled)
                        .WithSqlParam("DoorPin", DbType.Int32, door.DoorPin)
                        .WithSqlParam("PinOnlyTimePeriod", DbType.Int32, door.PinOnlyTimePeriod)
                        .WithSqlParam("CardOnlyTimePeriod", DbType.Int32, door.CardOnlyTimePeriod)
                        .WithSqlParam("FirstRelayMode", DbType.Int32, (int)door.FirstRelayMode)
                        .WithSqlParam("FirstRelayActivationTimePeriod", DbType.Int32, door.FirstRelayActivationTimePeriod)
                        .WithSqlParam("FirstRelayActiveSeconds", DbType.Byte, door.FirstRelayActiveSeconds)
                        .WithSqlParam("RexActiveFirstRelay", DbType.Boolean, door.RexActiveFirstRelay)
                        .WithSqlParam("ShuntType", DbType.Int32, (int)door.ShuntType)
                        .WithSqlParam("SecondRelayMode", DbType.Int32, (int)door.SecondRelayMode)
                        .WithSqlParam("SecondRelayActivationTimePeriod", DbType.Int32, door.SecondRelayActivationTimePeriod)
                        .WithSqlParam("SecondRelayActiveSeconds", DbType.Byte, door.SecondRelayActiveSeconds)
                        .WithSqlParam("SendRequestToExit", DbType.Boolean, door.SendRequestToExit)
                        .WithSqlParam("SendRequestToExitTimePeriod", DbType.Int32, door.SendRequestToExitTimePeriod)
                        .WithSqlParam("ToggleMode", DbType.Boolean, door.ToggleMode)
                        .WithSqlParam("ToggleTimePeriod", DbType.Int32, door.ToggleTimePeriod)
                        .WithSqlParam("ReaderToggleMode", DbType.Boolean, door.ReaderToggleMode)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("AllowSecondRelay", DbType.Boolean, door.AllowSecondRelay)
                        .WithSqlParam("Comments", DbType.String, door.Comments);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDoorsEmergency_Update {door.ToJson()}");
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

        /// <summary>Runs DCDDoorsEmergency_Update.</summary>
        public async Task DCDDoorsEmergency_UpdateAsync(DCDDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorsEmergency_Update")
                        .WithSqlParam("ID", DbType.Int32, door.ID)
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                        .WithSqlParam("Address", DbType.Byte, door.Address)
                        .WithSqlParam("LockDeviceType", DbType.Int32, (int)door.LockDeviceType)
                        .WithSqlParam("AlarmMode", DbType.Int32, (int)door.AlarmMode)
                        .WithSqlParam("AntiPassbackMode", DbType.Int32, (int)door.AntiPassbackMode)
                        .WithSqlParam("ExitDoor", DbType.Int32, door.ExitDoor)
                        .WithSqlParam("ExitDoorMinutes", DbType.Byte, door.ExitDoorMinutes)
                        .WithSqlParam("ReaderType", DbType.Int32, (int)door.ReaderType)
                        .WithSqlParam("WeigandMode", DbType.Int32, (int)door.WeigandMode)
                        .WithSqlParam("ABAMode", DbType.Int32, (int)door.ABAMode)
                        .WithSqlParam("KeyPadEnabled", DbType.Boolean, door.KeyPadEnabled)
                        .WithSqlParam("DoorPin", DbType.Int32, door.DoorPin)
                        .WithSqlParam("PinOnlyTimePeriod", DbType.Int32, door.PinOnlyTimePeriod)
                        .WithSqlParam("CardOnlyTimePeriod", DbType.Int32, door.CardOnlyTimePeriod)
                        .WithSqlParam("FirstRelayMode", DbType.Int32, (int)door.FirstRelayMode)
                        .WithSqlParam("FirstRelayActivationTimePeriod", DbType.Int32, door.FirstRelayActivationTimePeriod)
                        .WithSqlParam("FirstRelayActiveSeconds", DbType.Byte, door.FirstRelayActiveSeconds)
                        .WithSqlParam("RexActiveFirstRelay", DbType.Boolean, door.RexActiveFirstRelay)
                        .WithSqlParam("ShuntType", DbType.Int32, (int)door.ShuntType)
                        .WithSqlParam("SecondRelayMode", DbType.Int32, (int)door.SecondRelayMode)
                        .WithSqlParam("SecondRelayActivationTimePeriod", DbType.Int32, door.SecondRelayActivationTimePeriod)
                        .WithSqlParam("SecondRelayActiveSeconds", DbType.Byte, door.SecondRelayActiveSeconds)
                        .WithSqlParam("SendRequestToExit", DbType.Boolean, door.SendRequestToExit)
                        .WithSqlParam("SendRequestToExitTimePeriod", DbType.Int32, door.SendRequestToExitTimePeriod)
                        .WithSqlParam("ToggleMode", DbType.Boolean, door.ToggleMode)
                        .WithSqlParam("ToggleTimePeriod", DbType.Int32, door.ToggleTimePeriod)
                        .WithSqlParam("ReaderToggleMode", DbType.Boolean, door.ReaderToggleMode)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("AllowSecondRelay", DbType.Boolean, door.AllowSecondRelay)
                        .WithSqlParam("Comments", DbType.String, door.Comments);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorsEmergency_Update {door.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDDoorsEmergency_SetMode.</summary>
        public void DCDDoorsEmergency_SetMode(int DoorID, bool EnableEmergency)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorsEmergency_SetMode")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID)
                        .WithSqlParam("EnableEmergency", DbType.Boolean, EnableEmergency);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDDoorsEmergency_SetMode @DoorID={DoorID}, @EnableEmergency={EnableEmergency}");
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

        /// <summary>Runs DCDDoorsEmergency_SetMode.</summary>
        public async Task DCDDoorsEmergency_SetModeAsync(int DoorID, bool EnableEmergency, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDDoorsEmergency_SetMode")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID)
                        .WithSqlParam("EnableEmergency", DbType.Boolean, EnableEmergency);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDDoorsEmergency_SetMode @DoorID={DoorID}, @EnableEmergency={EnableEmergency}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDElevatorCars_ValidateName.</summary>
        public async Task<bool> DCDElevatorCars_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDElevatorCars_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDElevatorCars_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDElevatorCars_ValidateAddress.</summary>
        public bool DCDElevatorCars_ValidateAddress(byte Address, int ControllerID, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDElevatorCars_ValidateAddress")
                        .WithSqlParam("Address", DbType.Byte, Address)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDElevatorCars_ValidateAddress @Address={Address}, @ControllerID={ControllerID}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs DCDElevatorCars_ValidateAddress.</summary>
        public async Task<bool> DCDElevatorCars_ValidateAddressAsync(byte Address, int ControllerID, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDElevatorCars_ValidateAddress")
                        .WithSqlParam("Address", DbType.Byte, Address)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDElevatorCars_ValidateAddress @Address={Address}, @ControllerID={ControllerID}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDElevatorEvents_Add.</summary>
        public void DCDElevatorEvents_Add(DCDElevatorEvent elevatorEvent)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDElevatorEvents_Add")
                        .WithSqlParam("AlarmID", DbType.Int32, elevatorEvent.AlarmID)
                        .WithSqlParam("ElevatorID", DbType.Int32, elevatorEvent.ElevatorID)
                        .WithSqlParam("Name", DbType.String, elevatorEvent.Name)
                        .WithSqlParam("IsPredefined", DbType.Boolean, elevatorEvent.IsPredefined)
                        .WithSqlParam("EventID", DbType.Int32, elevatorEvent.EventID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDElevatorEvents_Add {elevatorEvent.ToJson()}");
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

        /// <summary>Runs DCDElevatorEvents_Add.</summary>
        public async Task DCDElevatorEvents_AddAsync(DCDElevatorEvent elevatorEvent, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDElevatorEvents_Add")
                        .WithSqlParam("AlarmID", DbType.Int32, elevatorEvent.AlarmID)
                        .WithSqlParam("ElevatorID", DbType.Int32, elevatorEvent.ElevatorID)
                        .WithSqlParam("Name", DbType.String, elevatorEvent.Name)
                        .WithSqlParam("IsPredefined", DbType.Boolean, elevatorEvent.IsPredefined)
                        .WithSqlParam("EventID", DbType.Int32, elevatorEvent.EventID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDElevatorEvents_Add {elevatorEvent.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDElevatorEvents_Delete.</summary>
        public void DCDElevatorEvents_Delete(DCDElevatorEvent elevatorEvent)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDElevatorEvents_Delete")
                        .WithSqlParam("AlarmID", DbType.Int32, elevatorEvent.AlarmID)
                        .WithSqlParam("ElevatorID", DbType.Int32, elevatorEvent.ElevatorID)
                        .WithSqlParam("Name", DbType.String, elevatorEvent.Name)
                        .WithSqlParam("IsPredefined", DbType.Boolean, elevatorEvent.IsPredefined)
                        .WithSqlParam("EventID", DbType.Int32, elevatorEvent.EventID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDElevatorEvents_Delete {elevatorEvent.ToJson()}");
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

        /// <summary>Runs DCDElevatorEvents_Delete.</summary>
        public async Task DCDElevatorEvents_DeleteAsync(DCDElevatorEvent elevatorEvent, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDElevatorEvents_Delete")
                        .WithSqlParam("AlarmID", DbType.Int32, elevatorEvent.AlarmID)
                        .WithSqlParam("ElevatorID", DbType.Int32, elevatorEvent.ElevatorID)
                        .WithSqlParam("Name", DbType.String, elevatorEvent.Name)
                        .WithSqlParam("IsPredefined", DbType.Boolean, elevatorEvent.IsPredefined)
                        .WithSqlParam("EventID", DbType.Int32, elevatorEvent.EventID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDElevatorEvents_Delete {elevatorEvent.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDElevatorEvents_GetList.</summary>
        public IList<DCDElevatorEvent> DCDElevatorEvents_GetList(int? DoorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDElevatorEvent>>(this, () =>
                {
                    IList<DCDElevatorEvent>? result = null;
                    command ??= this.LoadStoredProc("DCDElevatorEvents_GetList")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDElevatorEvent>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDElevatorEvents_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDElevatorEvent>();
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

        /// <summary>Runs DCDElevatorEvents_GetList.</summary>
        public async Task<IList<DCDElevatorEvent>> DCDElevatorEvents_GetListAsync(int? DoorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDElevatorEvent>>(this, async () =>
                {
                    IList<DCDElevatorEvent>? result = null;
                    command ??= this.LoadStoredProc("DCDElevatorEvents_GetList")
                        .WithSqlParam("DoorID", DbType.Int32, DoorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDElevatorEvent>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDElevatorEvents_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDElevatorEvent>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDElevators_Add.</summary>
        public DCDElevator DCDElevators_Add(DCDElevator elevator)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<DCDElevator>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDElevators_Add")
                        .WithSqlParam("Name", DbType.String, elevator.Name)
                        .WithSqlParam("Description", DbType.String, elevator.Description)
                        .WithSqlParam("TenantID", DbType.Int32, elevator.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, elevator.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, elevator.OnLine)
                        .WithSqlParam("Address", DbType.Byte, elevator.Address)
                        .WithSqlParam("KeyPadEnabled", DbType.Boolean, elevator.KeyPadEnabled)
                        .WithSqlParam("Pin", DbType.Int32, elevator.Pin)
                        .WithSqlParam("PinOnlyTimePeriod", DbType.Int32, elevator.PinOnlyTimePeriod)
                        .WithSqlParam("CardOnlyTimePeriod", DbType.Int32, elevator.CardOnlyTimePeriod)
                        .WithSqlParam("ToggleMode", DbType.Boolean, elevator.ToggleMode)
                        .WithSqlParam("SlotType", DbType.Int32, elevator.SlotType)
                        .WithSqlParam("TripleSlotsAsCassette", DbType.Boolean, elevator.TripleSlotsAsCassette)
                        .WithSqlParam("EnableRemoteReportCards", DbType.Boolean, elevator.EnableRemoteReportCards)
                        .WithSqlParam("RemoteReportCardsEachAlarmCount", DbType.Int32, elevator.RemoteReportCardsEachAlarmCount)
                        .WithSqlParam("EnableCarCallAction", DbType.Boolean, elevator.EnableCarCallAction)
                        .WithSqlParam("EnableRemoteArm", DbType.Boolean, elevator.EnableRemoteArm)
                        .WithSqlParam("BiDirection", DbType.Boolean, elevator.BiDirection)
                        .WithSqlParam("ReadCardDisablesArm", DbType.Boolean, elevator.ReadCardDisablesArm)
                        .WithSqlParam("TimePeriodID", DbType.Int32, elevator.TimePeriodID)
                        .WithSqlParam("Rs485Reader", DbType.Boolean, elevator.Rs485Reader);
                    elevator.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDElevators_Add {elevator.ToJson()}");
                    return elevator;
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

        /// <summary>Runs DCDElevators_Add.</summary>
        public async Task<DCDElevator> DCDElevators_AddAsync(DCDElevator elevator, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DCDElevator>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDElevators_Add")
                        .WithSqlParam("Name", DbType.String, elevator.Name)
                        .WithSqlParam("Description", DbType.String, elevator.Description)
                        .WithSqlParam("TenantID", DbType.Int32, elevator.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, elevator.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, elevator.OnLine)
                        .WithSqlParam("Address", DbType.Byte, elevator.Address)
                        .WithSqlParam("KeyPadEnabled", DbType.Boolean, elevator.KeyPadEnabled)
                        .WithSqlParam("Pin", DbType.Int32, elevator.Pin)
                        .WithSqlParam("PinOnlyTimePeriod", DbType.Int32, elevator.PinOnlyTimePeriod)
                        .WithSqlParam("CardOnlyTimePeriod", DbType.Int32, elevator.CardOnlyTimePeriod)
                        .WithSqlParam("ToggleMode", DbType.Boolean, elevator.ToggleMode)
                        .WithSqlParam("SlotType", DbType.Int32, elevator.SlotType)
                        .WithSqlParam("TripleSlotsAsCassette", DbType.Boolean, elevator.TripleSlotsAsCassette)
                        .WithSqlParam("EnableRemoteReportCards", DbType.Boolean, elevator.EnableRemoteReportCards)
                        .WithSqlParam("RemoteReportCardsEachAlarmCount", DbType.Int32, elevator.RemoteReportCardsEachAlarmCount)
                        .WithSqlParam("EnableCarCallAction", DbType.Boolean, elevator.EnableCarCallAction)
                        .WithSqlParam("EnableRemoteArm", DbType.Boolean, elevator.EnableRemoteArm)
                        .WithSqlParam("BiDirection", DbType.Boolean, elevator.BiDirection)
                        .WithSqlParam("ReadCardDisablesArm", DbType.Boolean, elevator.ReadCardDisablesArm)
                        .WithSqlParam("TimePeriodID", DbType.Int32, elevator.TimePeriodID)
                        .WithSqlParam("Rs485Reader", DbType.Boolean, elevator.Rs485Reader);
                    elevator.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDElevators_Add {elevator.ToJson()}");
                    return elevator;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDFloors_GetListForAccessLevel.</summary>
        public IList<ObjectForAccessLevel> DCDFloors_GetListForAccessLevel(int? OperatorID = default, int? AltTenantID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<ObjectForAccessLevel>>(this, () =>
                {
                    IList<ObjectForAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("DCDFloors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<ObjectForAccessLevel>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDFloors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenantID={AltTenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ObjectForAccessLevel>();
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

        /// <summary>Runs DCDFloors_GetListForAccessLevel.</summary>
        public async Task<IList<ObjectForAccessLevel>> DCDFloors_GetListForAccessLevelAsync(int? OperatorID = default, int? AltTenantID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ObjectForAccessLevel>>(this, async () =>
                {
                    IList<ObjectForAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("DCDFloors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<ObjectForAccessLevel>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDFloors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenantID={AltTenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ObjectForAccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDFloors_Update.</summary>
        public void DCDFloors_Update(DCDFloor Floor)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDFloors_Update")
                        .WithSqlParam("ID", DbType.Int32, Floor.ID)
                        .WithSqlParam("Name", DbType.String, Floor.Name)
                        .WithSqlParam("Description", DbType.String, Floor.Description)
                        .WithSqlParam("TenantID", DbType.Int32, Floor.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, Floor.ControllerID)
                        .WithSqlParam("Address", DbType.Byte, Floor.Address)
                        .WithSqlParam("ElevatorID", DbType.Int32, Floor.ElevatorID)
                        .WithSqlParam("ActiveTimePeriodID", DbType.Int32, Floor.ActiveTimePeriodID)
                        .WithSqlParam("SecondsActive", DbType.Byte, Floor.SecondsActive)
                        .WithSqlParam("AltTenantID", DbType.Int32, Floor.AltTenantID)
                        .WithSqlParam("Number", DbType.Int32, Floor.Number)
                        .WithSqlParam("FireLevel", DbType.Boolean, Floor.FireLevel)
                        .WithSqlParam("UseFloorPlan", DbType.Boolean, Floor.UseFloorPlan)
                        .WithSqlParam("FloorLevel", DbType.Int32, Floor.FloorLevel)
                        .WithSqlParam("MapName", DbType.String, Floor.MapName);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDFloors_Update {Floor.ToJson()}");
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

        /// <summary>Runs DCDFloors_Update.</summary>
        public async Task DCDFloors_UpdateAsync(DCDFloor Floor, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDFloors_Update")
                        .WithSqlParam("ID", DbType.Int32, Floor.ID)
                        .WithSqlParam("Name", DbType.String, Floor.Name)
                        .WithSqlParam("Description", DbType.String, Floor.Description)
                        .WithSqlParam("TenantID", DbType.Int32, Floor.TenantID)
                        .WithSqlParam("ControllerID", DbType.Int32, Floor.ControllerID)
                        .WithSqlParam("Address", DbType.Byte, Floor.Address)
                        .WithSqlParam("ElevatorID", DbType.Int32, Floor.ElevatorID)
                        .WithSqlParam("ActiveTimePeriodID", DbType.Int32, Floor.ActiveTimePeriodID)
                        .WithSqlParam("SecondsActive", DbType.Byte, Floor.SecondsActive)
                        .WithSqlParam("AltTenantID", DbType.Int32, Floor.AltTenantID)
                        .WithSqlParam("Number", DbType.Int32, Floor.Number)
                        .WithSqlParam("FireLevel", DbType.Boolean, Floor.FireLevel)
                        .WithSqlParam("UseFloorPlan", DbType.Boolean, Floor.UseFloorPlan)
                        .WithSqlParam("FloorLevel", DbType.Int32, Floor.FloorLevel)
                        .WithSqlParam("MapName", DbType.String, Floor.MapName);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDFloors_Update {Floor.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDFloors_ValidateName.</summary>
        public bool DCDFloors_ValidateName(string Name, int ElevatorID, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDFloors_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDFloors_ValidateName @Name={Name}, @ElevatorID={ElevatorID}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs DCDFloors_ValidateName.</summary>
        public async Task<bool> DCDFloors_ValidateNameAsync(string Name, int ElevatorID, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDFloors_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDFloors_ValidateName @Name={Name}, @ElevatorID={ElevatorID}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDFloors_ValidateAddress.</summary>
        public bool DCDFloors_ValidateAddress(byte Address, int ElevatorID, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDFloors_ValidateAddress")
                        .WithSqlParam("Address", DbType.Byte, Address)
                        .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DCDFloors_ValidateAddress @Address={Address}, @ElevatorID={ElevatorID}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs DCDFloors_ValidateAddress.</summary>
        public async Task<bool> DCDFloors_ValidateAddressAsync(byte Address, int ElevatorID, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDFloors_ValidateAddress")
                        .WithSqlParam("Address", DbType.Byte, Address)
                        .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DCDFloors_ValidateAddress @Address={Address}, @ElevatorID={ElevatorID}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDTimePeriodsMap_Update.</summary>
        public void DCDTimePeriodsMap_Update(int SiteID, int TimePeriodID, byte HardwareID, DateTime DateDownload)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDTimePeriodsMap_Update")
                        .WithSqlParam("SiteID", DbType.Int32, SiteID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID)
                        .WithSqlParam("HardwareID", DbType.Byte, HardwareID)
                        .WithSqlParam("DateDownload", DbType.DateTime, DateDownload);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDTimePeriodsMap_Update @SiteID={SiteID}, @TimePeriodID={TimePeriodID}, @HardwareID={HardwareID}, @DateDownload={DateDownload}");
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

        /// <summary>Runs DCDTimePeriodsMap_Update.</summary>
        public async Task DCDTimePeriodsMap_UpdateAsync(int SiteID, int TimePeriodID, byte HardwareID, DateTime DateDownload, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDTimePeriodsMap_Update")
                        .WithSqlParam("SiteID", DbType.Int32, SiteID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID)
                        .WithSqlParam("HardwareID", DbType.Byte, HardwareID)
                        .WithSqlParam("DateDownload", DbType.DateTime, DateDownload);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDTimePeriodsMap_Update @SiteID={SiteID}, @TimePeriodID={TimePeriodID}, @HardwareID={HardwareID}, @DateDownload={DateDownload}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDTimePeriodVacations_Add.</summary>
        public void DCDTimePeriodVacations_Add(DCDTimePeriodVacation timePeriodVacation)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDTimePeriodVacations_Add")
                        .WithSqlParam("HolidayID", DbType.Int32, timePeriodVacation.HolidayID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, timePeriodVacation.TimePeriodID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDTimePeriodVacations_Add {timePeriodVacation.ToJson()}");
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

        /// <summary>Runs DCDTimePeriodVacations_Add.</summary>
        public async Task DCDTimePeriodVacations_AddAsync(DCDTimePeriodVacation timePeriodVacation, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDTimePeriodVacations_Add")
                        .WithSqlParam("HolidayID", DbType.Int32, timePeriodVacation.HolidayID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, timePeriodVacation.TimePeriodID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDTimePeriodVacations_Add {timePeriodVacation.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDTimePeriodVacations_Delete.</summary>
        public void DCDTimePeriodVacations_Delete(int TimePeriodID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDTimePeriodVacations_Delete")
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDTimePeriodVacations_Delete @TimePeriodID={TimePeriodID}");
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

        /// <summary>Runs DCDTimePeriodVacations_Delete.</summary>
        public async Task DCDTimePeriodVacations_DeleteAsync(int TimePeriodID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDTimePeriodVacations_Delete")
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDTimePeriodVacations_Delete @TimePeriodID={TimePeriodID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DCDTimePeriodVacations_GetList.</summary>
        public IList<DCDTimePeriodVacation> DCDTimePeriodVacations_GetList(int? TimePeriodID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DCDTimePeriodVacation>>(this, () =>
                {
                    IList<DCDTimePeriodVacation>? result = null;
                    command ??= this.LoadStoredProc("DCDTimePeriodVacations_GetList")
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDTimePeriodVacation>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDTimePeriodVacations_GetList @TimePeriodID={TimePeriodID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDTimePeriodVacation>();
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

        /// <summary>Runs DCDTimePeriodVacations_GetList.</summary>
        public async Task<IList<DCDTimePeriodVacation>> DCDTimePeriodVacations_GetListAsync(int? TimePeriodID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDTimePeriodVacation>>(this, async () =>
                {
                    IList<DCDTimePeriodVacation>? result = null;
                    command ??= this.LoadStoredProc("DCDTimePeriodVacations_GetList")
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DCDTimePeriodVacation>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDTimePeriodVacations_GetList @TimePeriodID={TimePeriodID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDTimePeriodVacation>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPAreaReaders_Add.</summary>
        public void DMPAreaReaders_Add(DMPAreaReader areaReader, bool NoCheck = false)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPAreaReaders_Add")
                        .WithSqlParam("ReaderID", DbType.Int32, areaReader.ReaderID)
                        .WithSqlParam("AreaID", DbType.Int32, areaReader.AreaID)
                        .WithSqlParam("TimeOut", DbType.Int16, areaReader.TimeOut)
                        .WithSqlParam("IsEntryReader", DbType.Boolean, areaReader.IsEntryReader)
                        .WithSqlParam("NoCheck", DbType.Boolean, NoCheck);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPAreaReaders_Add {areaReader.ToJson()}, @NoCheck={NoCheck}");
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

        /// <summary>Runs DMPAreaReaders_Add.</summary>
        public async Task DMPAreaReaders_AddAsync(DMPAreaReader areaReader, bool NoCheck = false, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPAreaReaders_Add")
                        .WithSqlParam("ReaderID", DbType.Int32, areaReader.ReaderID)
                        .WithSqlParam("AreaID", DbType.Int32, areaReader.AreaID)
                        .WithSqlParam("TimeOut", DbType.Int16, areaReader.TimeOut)
                        .WithSqlParam("IsEntryReader", DbType.Boolean, areaReader.IsEntryReader)
                        .WithSqlParam("NoCheck", DbType.Boolean, NoCheck);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPAreaReaders_Add {areaReader.ToJson()}, @NoCheck={NoCheck}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPAreaReaders_Delete.</summary>
        public void DMPAreaReaders_Delete(int? ReaderID = default, int? AreaID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPAreaReaders_Delete")
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID)
                        .WithSqlParam("AreaID", DbType.Int32, AreaID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPAreaReaders_Delete @ReaderID={ReaderID}, @AreaID={AreaID}");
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

        /// <summary>Runs DMPAreaReaders_Delete.</summary>
        public async Task DMPAreaReaders_DeleteAsync(int? ReaderID = default, int? AreaID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPAreaReaders_Delete")
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID)
                        .WithSqlParam("AreaID", DbType.Int32, AreaID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPAreaReaders_Delete @ReaderID={ReaderID}, @AreaID={AreaID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPAreaReaders_GetList.</summary>
        public IList<DMPAreaReader> DMPAreaReaders_GetList(int? ReaderID = default, int? AreaID = default, GalleLin.Common.ObjectType? ObjectTypeID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DMPAreaReader>>(this, () =>
                {
                    IList<DMPAreaReader>? result = null;
                    command ??= this.LoadStoredProc("DMPAreaReaders_GetList")
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID)
                        .WithSqlParam("AreaID", DbType.Int32, AreaID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DMPAreaReader>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DMPAreaReaders_GetList @ReaderID={ReaderID}, @AreaID={AreaID}, @ObjectTypeID={ObjectTypeID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPAreaReader>();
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

        /// <summary>Runs DMPAreaReaders_GetList.</summary>
        public async Task<IList<DMPAreaReader>> DMPAreaReaders_GetListAsync(int? ReaderID = default, int? AreaID = default, GalleLin.Common.ObjectType? ObjectTypeID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DMPAreaReader>>(this, async () =>
                {
                    IList<DMPAreaReader>? result = null;
                    command ??= this.LoadStoredProc("DMPAreaReaders_GetList")
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID)
                        .WithSqlParam("AreaID", DbType.Int32, AreaID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DMPAreaReader>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPAreaReaders_GetList @ReaderID={ReaderID}, @AreaID={AreaID}, @ObjectTypeID={ObjectTypeID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPAreaReader>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPAreaReaders_Update.</summary>
        public void DMPAreaReaders_Update(DMPAreaReader areaReader, bool NoCheck = false)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPAreaReaders_Update")
                        .WithSqlParam("ReaderID", DbType.Int32, areaReader.ReaderID)
                        .WithSqlParam("AreaID", DbType.Int32, areaReader.AreaID)
                        .WithSqlParam("TimeOut", DbType.Int16, areaReader.TimeOut)
                        .WithSqlParam("IsEntryReader", DbType.Boolean, areaReader.IsEntryReader)
                        .WithSqlParam("NoCheck", DbType.Boolean, NoCheck);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPAreaReaders_Update {areaReader.ToJson()}, @NoCheck={NoCheck}");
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

        /// <summary>Runs DMPAreaReaders_Update.</summary>
        public async Task DMPAreaReaders_UpdateAsync(DMPAreaReader areaReader, bool NoCheck = false, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPAreaReaders_Update")
                        .WithSqlParam("ReaderID", DbType.Int32, areaReader.ReaderID)
                        .WithSqlParam("AreaID", DbType.Int32, areaReader.AreaID)
                        .WithSqlParam("TimeOut", DbType.Int16, areaReader.TimeOut)
                        .WithSqlParam("IsEntryReader", DbType.Boolean, areaReader.IsEntryReader)
                        .WithSqlParam("NoCheck", DbType.Boolean, NoCheck);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPAreaReaders_Update {areaReader.ToJson()}, @NoCheck={NoCheck}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPAreas_Add.</summary>
        public DMPArea DMPAreas_Add(DMPArea area)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<DMPArea>(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPAreas_Add")
                        .WithSqlParam("Name", DbType.String, area.Name)
                        .WithSqlParam("DMPPanelID", DbType.Int32, area.DMPPanelID)
                        .WithSqlParam("Address", DbType.Int32, area.Address)
                        .WithSqlParam("ActiveTimePeriodID", DbType.Int32, area.ActiveTimePeriodID)
                        .WithSqlParam("CardholderGroupID", DbType.Int32, area.CardholderGroupID)
                        .WithSqlParam("CardholderExitGroupID", DbType.Int32, area.CardholderExitGroupID)
                        .WithSqlParam("TenantID", DbType.Int32, area.TenantID);
                    area.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DMPAreas_Add {area.ToJson()}");
                    return area;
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

        /// <summary>Runs DMPAreas_Add.</summary>
        public async Task<DMPArea> DMPAreas_AddAsync(DMPArea area, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DMPArea>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPAreas_Add")
                        .WithSqlParam("Name", DbType.String, area.Name)
                        .WithSqlParam("DMPPanelID", DbType.Int32, area.DMPPanelID)
                        .WithSqlParam("Address", DbType.Int32, area.Address)
                        .WithSqlParam("ActiveTimePeriodID", DbType.Int32, area.ActiveTimePeriodID)
                        .WithSqlParam("CardholderGroupID", DbType.Int32, area.CardholderGroupID)
                        .WithSqlParam("CardholderExitGroupID", DbType.Int32, area.CardholderExitGroupID)
                        .WithSqlParam("TenantID", DbType.Int32, area.TenantID);
                    area.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DMPAreas_Add {area.ToJson()}");
                    return area;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPAreas_Delete.</summary>
        public void DMPAreas_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPAreas_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPAreas_Delete @ID={ID}");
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

        /// <summary>Runs DMPAreas_Delete.</summary>
        public async Task DMPAreas_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPAreas_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPAreas_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPAreas_GetList.</summary>
        public IList<DMPArea> DMPAreas_GetList(int? ID = default, int? DMPPanelID = default, int? OperatorID = default, int? TenantID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DMPArea>>(this, () =>
                {
                    IList<DMPArea>? result = null;
                    command ??= this.LoadStoredProc("DMPAreas_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("DMPPanelID", DbType.Int32, DMPPanelID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DMPArea>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DMPAreas_GetList @ID={ID}, @DMPPanelID={DMPPanelID}, @OperatorID={OperatorID}, @TenantID={TenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPArea>();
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

        /// <summary>Runs DMPAreas_GetList.</summary>
        public async Task<IList<DMPArea>> DMPAreas_GetListAsync(int? ID = default, int? DMPPanelID = default, int? OperatorID = default, int? TenantID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DMPArea>>(this, async () =>
                {
                    IList<DMPArea>? result = null;
                    command ??= this.LoadStoredProc("DMPAreas_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("DMPPanelID", DbType.Int32, DMPPanelID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DMPArea>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPAreas_GetList @ID={ID}, @DMPPanelID={DMPPanelID}, @OperatorID={OperatorID}, @TenantID={TenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPArea>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPAreas_Update.</summary>
        public void DMPAreas_Update(DMPArea area, bool NoCheck = false)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPAreas_Update")
                        .WithSqlParam("ID", DbType.Int32, area.ID)
                        .WithSqlParam("Name", DbType.String, area.Name)
                        .WithSqlParam("DMPPanelID", DbType.Int32, area.DMPPanelID)
                        .WithSqlParam("Address", DbType.Int32, area.Address)
                        .WithSqlParam("ActiveTimePeriodID", DbType.Int32, area.ActiveTimePeriodID)
                        .WithSqlParam("CardholderGroupID", DbType.Int32, area.CardholderGroupID)
                        .WithSqlParam("CardholderExitGroupID", DbType.Int32, area.CardholderExitGroupID)
                        .WithSqlParam("TenantID", DbType.Int32, area.TenantID)
                        .WithSqlParam("NoCheck", DbType.Boolean, NoCheck);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPAreas_Update {area.ToJson()}, @NoCheck={NoCheck}");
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

        /// <summary>Runs DMPAreas_Update.</summary>
        public async Task DMPAreas_UpdateAsync(DMPArea area, bool NoCheck = false, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPAreas_Update")
                        .WithSqlParam("ID", DbType.Int32, area.ID)
                        .WithSqlParam("Name", DbType.String, area.Name)
                        .WithSqlParam("DMPPanelID", DbType.Int32, area.DMPPanelID)
                        .WithSqlParam("Address", DbType.Int32, area.Address)
                        .WithSqlParam("ActiveTimePeriodID", DbType.Int32, area.ActiveTimePeriodID)
                        .WithSqlParam("CardholderGroupID", DbType.Int32, area.CardholderGroupID)
                        .WithSqlParam("CardholderExitGroupID", DbType.Int32, area.CardholderExitGroupID)
                        .WithSqlParam("TenantID", DbType.Int32, area.TenantID)
                        .WithSqlParam("NoCheck", DbType.Boolean, NoCheck);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPAreas_Update {area.ToJson()}, @NoCheck={NoCheck}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DmpDeviceMap_Downloaded.</summary>
        public void DmpDeviceMap_Downloaded(DMPDeviceMap map)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DmpDeviceMap_Downloaded")
                        .WithSqlParam("ControllerID", DbType.Int32, map.ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, map.PanelID)
                        .WithSqlParam("Account", DbType.Int32, map.Account)
                        .WithSqlParam("ID", DbType.Int32, map.ID)
                        .WithSqlParam("Address", DbType.Int32, map.Address)
                        .WithSqlParam("AlreadyDownloaded", DbType.Boolean, map.AlreadyDownloaded);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DmpDeviceMap_Downloaded {map.ToJson()}");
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

        /// <summary>Runs DmpDeviceMap_Downloaded.</summary>
        public async Task DmpDeviceMap_DownloadedAsync(DMPDeviceMap map, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DmpDeviceMap_Downloaded")
                        .WithSqlParam("ControllerID", DbType.Int32, map.ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, map.PanelID)
                        .WithSqlParam("Account", DbType.Int32, map.Account)
                        .WithSqlParam("ID", DbType.Int32, map.ID)
                        .WithSqlParam("Address", DbType.Int32, map.Address)
                        .WithSqlParam("AlreadyDownloaded", DbType.Boolean, map.AlreadyDownloaded);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DmpDeviceMap_Downloaded {map.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPDeviceMap_GetToDelete.</summary>
        public IList<DMPDeviceMapAction> DMPDeviceMap_GetToDelete(int ControllerID, int PanelID, GalleLin.Common.ObjectType Type)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DMPDeviceMapAction>>(this, () =>
                {
                    IList<DMPDeviceMapAction>? result = null;
                    command ??= this.LoadStoredProc("DMPDeviceMap_GetToDelete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, PanelID)
                        .WithSqlParam("Type", DbType.Int32, (int)Type);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DMPDeviceMapAction>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DMPDeviceMap_GetToDelete @ControllerID={ControllerID}, @PanelID={PanelID}, @Type={Type}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPDeviceMapAction>();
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

        /// <summary>Runs DMPDeviceMap_GetToDelete.</summary>
        public async Task<IList<DMPDeviceMapAction>> DMPDeviceMap_GetToDeleteAsync(int ControllerID, int PanelID, GalleLin.Common.ObjectType Type, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DMPDeviceMapAction>>(this, async () =>
                {
                    IList<DMPDeviceMapAction>? result = null;
                    command ??= this.LoadStoredProc("DMPDeviceMap_GetToDelete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, PanelID)
                        .WithSqlParam("Type", DbType.Int32, (int)Type);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DMPDeviceMapAction>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPDeviceMap_GetToDelete @ControllerID={ControllerID}, @PanelID={PanelID}, @Type={Type}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPDeviceMapAction>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPDeviceMap_GetToDownload.</summary>
        public IList<DMPDeviceMapAction> DMPDeviceMap_GetToDownload(int ControllerID, int PanelID, GalleLin.Common.ObjectType Type, bool FullDownload)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DMPDeviceMapAction>>(this, () =>
                {
                    IList<DMPDeviceMapAction>? result = null;
                    command ??= this.LoadStoredProc("DMPDeviceMap_GetToDownload")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, PanelID)
                        .WithSqlParam("Type", DbType.Int32, (int)Type)
                        .WithSqlParam("FullDownload", DbType.Boolean, FullDownload);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DMPDeviceMapAction>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DMPDeviceMap_GetToDownload @ControllerID={ControllerID}, @PanelID={PanelID}, @Type={Type}, @FullDownload={FullDownload}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPDeviceMapAction>();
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

        /// <summary>Runs DMPDeviceMap_GetToDownload.</summary>
        public async Task<IList<DMPDeviceMapAction>> DMPDeviceMap_GetToDownloadAsync(int ControllerID, int PanelID, GalleLin.Common.ObjectType Type, bool FullDownload, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DMPDeviceMapAction>>(this, async () =>
                {
                    IList<DMPDeviceMapAction>? result = null;
                    command ??= this.LoadStoredProc("DMPDeviceMap_GetToDownload")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, PanelID)
                        .WithSqlParam("Type", DbType.Int32, (int)Type)
                        .WithSqlParam("FullDownload", DbType.Boolean, FullDownload);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DMPDeviceMapAction>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPDeviceMap_GetToDownload @ControllerID={ControllerID}, @PanelID={PanelID}, @Type={Type}, @FullDownload={FullDownload}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPDeviceMapAction>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPDeviceMap_Remove.</summary>
        public void DMPDeviceMap_Remove(DMPDeviceMap map)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPDeviceMap_Remove")
                        .WithSqlParam("ControllerID", DbType.Int32, map.ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, map.PanelID)
                        .WithSqlParam("Account", DbType.Int32, map.Account)
                        .WithSqlParam("ID", DbType.Int32, map.ID)
                        .WithSqlParam("Address", DbType.Int32, map.Address)
                        .WithSqlParam("AlreadyDownloaded", DbType.Boolean, map.AlreadyDownloaded);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPDeviceMap_Remove {map.ToJson()}");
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

        /// <summary>Runs DMPDeviceMap_Remove.</summary>
        public async Task DMPDeviceMap_RemoveAsync(DMPDeviceMap map, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPDeviceMap_Remove")
                        .WithSqlParam("ControllerID", DbType.Int32, map.ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, map.PanelID)
                        .WithSqlParam("Account", DbType.Int32, map.Account)
                        .WithSqlParam("ID", DbType.Int32, map.ID)
                        .WithSqlParam("Address", DbType.Int32, map.Address)
                        .WithSqlParam("AlreadyDownloaded", DbType.Boolean, map.AlreadyDownloaded);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPDeviceMap_Remove {map.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPDeviceMap_GetList.</summary>
        public IList<DMPDeviceMap> DMPDeviceMap_GetList(int ControllerID, int PanelID, GalleLin.Common.ObjectType Type, int ObjectID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DMPDeviceMap>>(this, () =>
                {
                    IList<DMPDeviceMap>? result = null;
                    command ??= this.LoadStoredProc("DMPDeviceMap_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, PanelID)
                        .WithSqlParam("Type", DbType.Int32, (int)Type)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DMPDeviceMap>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DMPDeviceMap_GetList @ControllerID={ControllerID}, @PanelID={PanelID}, @Type={Type}, @ObjectID={ObjectID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPDeviceMap>();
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

        /// <summary>Runs DMPDeviceMap_GetList.</summary>
        public async Task<IList<DMPDeviceMap>> DMPDeviceMap_GetListAsync(int ControllerID, int PanelID, GalleLin.Common.ObjectType Type, int ObjectID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DMPDeviceMap>>(this, async () =>
                {
                    IList<DMPDeviceMap>? result = null;
                    command ??= this.LoadStoredProc("DMPDeviceMap_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("PanelID", DbType.Int32, PanelID)
                        .WithSqlParam("Type", DbType.Int32, (int)Type)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DMPDeviceMap>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPDeviceMap_GetList @ControllerID={ControllerID}, @PanelID={PanelID}, @Type={Type}, @ObjectID={ObjectID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPDeviceMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPPanels_Add.</summary>
        public DMPPanel DMPPanels_Add(DMPPanel panel)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<DMPPanel>(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_Add")
                        .WithSqlParam("Name", DbType.String, panel.Name)
                        .WithSqlParam("TenantID", DbType.Int32, panel.TenantID)
                        .WithSqlParam("Status", DbType.Boolean, panel.Status)
                        .WithSqlParam("Location", DbType.String, panel.Location)
                        .WithSqlParam("IPAddress", DbType.String, panel.IPAddress)
                        .WithSqlParam("Port", DbType.Int16, panel.Port)
                        .WithSqlParam("AccountNumber", DbType.Int32, panel.AccountNumber);
                    panel.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DMPPanels_Add {panel.ToJson()}");
                    return panel;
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

        /// <summary>Runs DMPPanels_Add.</summary>
        public async Task<DMPPanel> DMPPanels_AddAsync(DMPPanel panel, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DMPPanel>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_Add")
                        .WithSqlParam("Name", DbType.String, panel.Name)
                        .WithSqlParam("TenantID", DbType.Int32, panel.TenantID)
                        .WithSqlParam("Status", DbType.Boolean, panel.Status)
                        .WithSqlParam("Location", DbType.String, panel.Location)
                        .WithSqlParam("IPAddress", DbType.String, panel.IPAddress)
                        .WithSqlParam("Port", DbType.Int16, panel.Port)
                        .WithSqlParam("AccountNumber", DbType.Int32, panel.AccountNumber);
                    panel.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DMPPanels_Add {panel.ToJson()}");
                    return panel;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPPanels_Delete.</summary>
        public void DMPPanels_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPPanels_Delete @ID={ID}");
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

        /// <summary>Runs DMPPanels_Delete.</summary>
        public async Task DMPPanels_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPPanels_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPPanels_GetList.</summary>
        public IList<DMPPanel> DMPPanels_GetList(int? ID = default, int? OperatorID = default, int? TenantID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DMPPanel>>(this, () =>
                {
                    IList<DMPPanel>? result = null;
                    command ??= this.LoadStoredProc("DMPPanels_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DMPPanel>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DMPPanels_GetList @ID={ID}, @OperatorID={OperatorID}, @TenantID={TenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPPanel>();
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

        /// <summary>Runs DMPPanels_GetList.</summary>
        public async Task<IList<DMPPanel>> DMPPanels_GetListAsync(int? ID = default, int? OperatorID = default, int? TenantID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DMPPanel>>(this, async () =>
                {
                    IList<DMPPanel>? result = null;
                    command ??= this.LoadStoredProc("DMPPanels_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DMPPanel>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPPanels_GetList @ID={ID}, @OperatorID={OperatorID}, @TenantID={TenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DMPPanel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPPanels_Update.</summary>
        public void DMPPanels_Update(DMPPanel panel)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_Update")
                        .WithSqlParam("ID", DbType.Int32, panel.ID)
                        .WithSqlParam("Name", DbType.String, panel.Name)
                        .WithSqlParam("TenantID", DbType.Int32, panel.TenantID)
                        .WithSqlParam("Status", DbType.Boolean, panel.Status)
                        .WithSqlParam("Location", DbType.String, panel.Location)
                        .WithSqlParam("IPAddress", DbType.String, panel.IPAddress)
                        .WithSqlParam("Port", DbType.Int16, panel.Port)
                        .WithSqlParam("AccountNumber", DbType.Int32, panel.AccountNumber);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPPanels_Update {panel.ToJson()}");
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

        /// <summary>Runs DMPPanels_Update.</summary>
        public async Task DMPPanels_UpdateAsync(DMPPanel panel, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_Update")
                        .WithSqlParam("ID", DbType.Int32, panel.ID)
                        .WithSqlParam("Name", DbType.String, panel.Name)
                        .WithSqlParam("TenantID", DbType.Int32, panel.TenantID)
                        .WithSqlParam("Status", DbType.Boolean, panel.Status)
                        .WithSqlParam("Location", DbType.String, panel.Location)
                        .WithSqlParam("IPAddress", DbType.String, panel.IPAddress)
                        .WithSqlParam("Port", DbType.Int16, panel.Port)
                        .WithSqlParam("AccountNumber", DbType.Int32, panel.AccountNumber);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPPanels_Update {panel.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPPanels_ValidateName.</summary>
        public bool DMPPanels_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DMPPanels_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs DMPPanels_ValidateName.</summary>
        public async Task<bool> DMPPanels_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DMPPanels_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPPanels_ValidateAddress.</summary>
        public bool DMPPanels_ValidateAddress(string IPAddress, short Port, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_ValidateAddress")
                        .WithSqlParam("IPAddress", DbType.String, IPAddress)
                        .WithSqlParam("Port", DbType.Int16, Port)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DMPPanels_ValidateAddress @IPAddress={IPAddress}, @Port={Port}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs DMPPanels_ValidateAddress.</summary>
        public async Task<bool> DMPPanels_ValidateAddressAsync(string IPAddress, short Port, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_ValidateAddress")
                        .WithSqlParam("IPAddress", DbType.String, IPAddress)
                        .WithSqlParam("Port", DbType.Int16, Port)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DMPPanels_ValidateAddress @IPAddress={IPAddress}, @Port={Port}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPPanels_GetCount.</summary>
        public int DMPPanels_GetCount()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<int>(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_GetCount");
                    var scalar = command.ExecuteScalar();
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"DMPPanels_GetCount {result}");
                    return result;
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

        /// <summary>Runs DMPPanels_GetCount.</summary>
        public async Task<int> DMPPanels_GetCountAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<int>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPPanels_GetCount");
                    var scalar = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"DMPPanels_GetCount {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPZones_Add.</summary>
        public DMPZone DMPZones_Add(DMPZone zone)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<DMPZone>(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPZones_Add")
                        .WithSqlParam("Name", DbType.String, zone.Name)
                        .WithSqlParam("DMPPanelID", DbType.Int32, zone.DMPPanelID)
                        .WithSqlParam("DMPAreaID", DbType.Int32, zone.DMPAreaID)
                        .WithSqlParam("AreaName", DbType.String, zone.AreaName)
                        .WithSqlParam("Address", DbType.Int16, zone.Address)
                        .WithSqlParam("TenantID", DbType.Int32, zone.TenantID);
                    zone.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"DMPZones_Add {zone.ToJson()}");
                    return zone;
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

        /// <summary>Runs DMPZones_Add.</summary>
        public async Task<DMPZone> DMPZones_AddAsync(DMPZone zone, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DMPZone>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPZones_Add")
                        .WithSqlParam("Name", DbType.String, zone.Name)
                        .WithSqlParam("DMPPanelID", DbType.Int32, zone.DMPPanelID)
                        .WithSqlParam("DMPAreaID", DbType.Int32, zone.DMPAreaID)
                        .WithSqlParam("AreaName", DbType.String, zone.AreaName)
                        .WithSqlParam("Address", DbType.Int16, zone.Address)
                        .WithSqlParam("TenantID", DbType.Int32, zone.TenantID);
                    zone.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DMPZones_Add {zone.ToJson()}");
                    return zone;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DMPZones_Delete.</summary>
        public void DMPZones_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DMPZones_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DMPZones_Delete @ID={ID}");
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

        /// <summary>Runs DMPZones_Delete.</summary>
        public async Task DMPZones_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DMPZones_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DMPZones_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs EventTypes_GetList.</summary>
        public IList<EventType> EventTypes_GetList()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<EventType>>(this, () =>
                {
                    IList<EventType>? result = null;
                    command ??= this.LoadStoredProc("EventTypes_GetList");
                    command.ExecuteStoredProc(h => result = h.ReadToList<EventType>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"EventTypes_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<EventType>();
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

        /// <summary>Runs EventTypes_GetList.</summary>
        public async Task<IList<EventType>> EventTypes_GetListAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<EventType>>(this, async () =>
                {
                    IList<EventType>? result = null;
                    command ??= this.LoadStoredProc("EventTypes_GetList");
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<EventType>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"EventTypes_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<EventType>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs EventTypes_Add.</summary>
        public void EventTypes_Add(EventType eventType)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("EventTypes_Add")
                        .WithSqlParam("EventTypeID", DbType.Int16, eventType.EventTypeID)
                        .WithSqlParam("EventText", DbType.String, eventType.EventText)
                        .WithSqlParam("BackgroundColor", DbType.Int32, eventType.BackgroundColor)
                        .WithSqlParam("ForegroundColor", DbType.Int32, eventType.ForegroundColor)
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)eventType.EventCategoryID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"EventTypes_Add {eventType.ToJson()}");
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

        /// <summary>Runs EventTypes_Add.</summary>
        public async Task EventTypes_AddAsync(EventType eventType, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("EventTypes_Add")
                        .WithSqlParam("EventTypeID", DbType.Int16, eventType.EventTypeID)
                        .WithSqlParam("EventText", DbType.String, eventType.EventText)
                        .WithSqlParam("BackgroundColor", DbType.Int32, eventType.BackgroundColor)
                        .WithSqlParam("ForegroundColor", DbType.Int32, eventType.ForegroundColor)
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)eventType.EventCategoryID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"EventTypes_Add {eventType.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs EventTypes_Update.</summary>
        public void EventTypes_Update(EventType eventType)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("EventTypes_Update")
                        .WithSqlParam("EventTypeID", DbType.Int16, eventType.EventTypeID)
                        .WithSqlParam("EventText", DbType.String, eventType.EventText)
                        .WithSqlParam("BackgroundColor", DbType.Int32, eventType.BackgroundColor)
                        .WithSqlParam("ForegroundColor", DbType.Int32, eventType.ForegroundColor);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"EventTypes_Update {eventType.ToJson()}");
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

        /// <summary>Runs EventTypes_Update.</summary>
        public async Task EventTypes_UpdateAsync(EventType eventType, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("EventTypes_Update")
                        .WithSqlParam("EventTypeID", DbType.Int16, eventType.EventTypeID)
                        .WithSqlParam("EventText", DbType.String, eventType.EventText)
                        .WithSqlParam("BackgroundColor", DbType.Int32, eventType.BackgroundColor)
                        .WithSqlParam("ForegroundColor", DbType.Int32, eventType.ForegroundColor);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"EventTypes_Update {eventType.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ExTasks_GetList.</summary>
        public IList<ExTask> ExTasks_GetList()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<ExTask>>(this, () =>
                {
                    IList<ExTask>? result = null;
                    command ??= this.LoadStoredProc("ExTasks_GetList");
                    command.ExecuteStoredProc(h => result = h.ReadToList<ExTask>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"ExTasks_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ExTask>();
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

        /// <summary>Runs ExTasks_GetList.</summary>
        public async Task<IList<ExTask>> ExTasks_GetListAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ExTask>>(this, async () =>
                {
                    IList<ExTask>? result = null;
                    command ??= this.LoadStoredProc("ExTasks_GetList");
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<ExTask>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"ExTasks_GetList{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ExTask>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FavoriteDevices_GetList.</summary>
        public IList<FavoriteDevice> FavoriteDevices_GetList(int OperatorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<FavoriteDevice>>(this, () =>
                {
                    IList<FavoriteDevice>? result = null;
                    command ??= this.LoadStoredProc("FavoriteDevices_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<FavoriteDevice>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"FavoriteDevices_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FavoriteDevice>();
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

        /// <summary>Runs FavoriteDevices_GetList.</summary>
        public async Task<IList<FavoriteDevice>> FavoriteDevices_GetListAsync(int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<FavoriteDevice>>(this, async () =>
                {
                    IList<FavoriteDevice>? result = null;
                    command ??= this.LoadStoredProc("FavoriteDevices_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<FavoriteDevice>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"FavoriteDevices_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FavoriteDevice>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FavoriteDevices_Add.</summary>
        public void FavoriteDevices_Add(FavoriteDevice device, int OperatorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FavoriteDevices_Add")
                        .WithSqlParam("ObjectID", DbType.Int32, device.ObjectID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FavoriteDevices_Add {device.ToJson()}, @OperatorID={OperatorID}");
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

        /// <summary>Runs FavoriteDevices_Add.</summary>
        public async Task FavoriteDevices_AddAsync(FavoriteDevice device, int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FavoriteDevices_Add")
                        .WithSqlParam("ObjectID", DbType.Int32, device.ObjectID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FavoriteDevices_Add {device.ToJson()}, @OperatorID={OperatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FavoriteDevices_Delete.</summary>
        public void FavoriteDevices_Delete(FavoriteDevice device, int OperatorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FavoriteDevices_Delete")
                        .WithSqlParam("ObjectID", DbType.Int32, device.ObjectID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FavoriteDevices_Delete {device.ToJson()}, @OperatorID={OperatorID}");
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

        /// <summary>Runs FavoriteDevices_Delete.</summary>
        public async Task FavoriteDevices_DeleteAsync(FavoriteDevice device, int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FavoriteDevices_Delete")
                        .WithSqlParam("ObjectID", DbType.Int32, device.ObjectID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FavoriteDevices_Delete {device.ToJson()}, @OperatorID={OperatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItemImages_Add.</summary>
        public FloorMapItemImage FloorMapItemImages_Add(FloorMapItemImage image)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<FloorMapItemImage>(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItemImages_Add")
                        .WithSqlParam("ImageTypeID", DbType.Int32, (int)image.ImageTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMapItemImages_Add {image.ToJson()}");
                    return image;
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

        /// <summary>Runs FloorMapItemImages_Add.</summary>
        public async Task<FloorMapItemImage> FloorMapItemImages_AddAsync(FloorMapItemImage image, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<FloorMapItemImage>(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItemImages_Add")
                        .WithSqlParam("ImageTypeID", DbType.Int32, (int)image.ImageTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItemImages_Add {image.ToJson()}");
                    return image;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItemImages_Delete.</summary>
        public void FloorMapItemImages_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItemImages_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMapItemImages_Delete @ID={ID}");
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

        /// <summary>Runs FloorMapItemImages_Delete.</summary>
        public async Task FloorMapItemImages_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItemImages_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItemImages_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItemImages_GetList.</summary>
        public IList<FloorMapItemImage> FloorMapItemImages_GetList(int? ID = default, int? FloorMapID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<FloorMapItemImage>>(this, () =>
                {
                    IList<FloorMapItemImage>? result = null;
                    command ??= this.LoadStoredProc("FloorMapItemImages_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("FloorMapID", DbType.Int32, FloorMapID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<FloorMapItemImage>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"FloorMapItemImages_GetList @ID={ID}, @FloorMapID={FloorMapID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FloorMapItemImage>();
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

        /// <summary>Runs FloorMapItemImages_GetList.</summary>
        public async Task<IList<FloorMapItemImage>> FloorMapItemImages_GetListAsync(int? ID = default, int? FloorMapID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<FloorMapItemImage>>(this, async () =>
                {
                    IList<FloorMapItemImage>? result = null;
                    command ??= this.LoadStoredProc("FloorMapItemImages_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("FloorMapID", DbType.Int32, FloorMapID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<FloorMapItemImage>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItemImages_GetList @ID={ID}, @FloorMapID={FloorMapID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FloorMapItemImage>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItemImages_Update.</summary>
        public void FloorMapItemImages_Update(FloorMapItemImage image)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItemImages_Update")
                        .WithSqlParam("ImageTypeID", DbType.Int32, (int)image.ImageTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMapItemImages_Update {image.ToJson()}");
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

        /// <summary>Runs FloorMapItemImages_Update.</summary>
        public async Task FloorMapItemImages_UpdateAsync(FloorMapItemImage image, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItemImages_Update")
                        .WithSqlParam("ImageTypeID", DbType.Int32, (int)image.ImageTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItemImages_Update {image.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItemImages_GetListFull.</summary>
        public IList<FloorMapItemImage> FloorMapItemImages_GetListFull(int? ID = default, int? FloorMapID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<FloorMapItemImage>>(this, () =>
                {
                    IList<FloorMapItemImage>? result = null;
                    command ??= this.LoadStoredProc("FloorMapItemImages_GetListFull")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("FloorMapID", DbType.Int32, FloorMapID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<FloorMapItemImage>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"FloorMapItemImages_GetListFull @ID={ID}, @FloorMapID={FloorMapID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FloorMapItemImage>();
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

        /// <summary>Runs FloorMapItemImages_GetListFull.</summary>
        public async Task<IList<FloorMapItemImage>> FloorMapItemImages_GetListFullAsync(int? ID = default, int? FloorMapID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<FloorMapItemImage>>(this, async () =>
                {
                    IList<FloorMapItemImage>? result = null;
                    command ??= this.LoadStoredProc("FloorMapItemImages_GetListFull")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("FloorMapID", DbType.Int32, FloorMapID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<FloorMapItemImage>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItemImages_GetListFull @ID={ID}, @FloorMapID={FloorMapID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FloorMapItemImage>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItems_Add.</summary>
        public FloorMapItem FloorMapItems_Add(FloorMapItem mapItem)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<FloorMapItem>(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItems_Add")
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)mapItem.ObjectTypeID)
                        .WithSqlParam("ItemTypeID", DbType.Int32, (int)mapItem.ItemTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMapItems_Add {mapItem.ToJson()}");
                    return mapItem;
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

        /// <summary>Runs FloorMapItems_Add.</summary>
        public async Task<FloorMapItem> FloorMapItems_AddAsync(FloorMapItem mapItem, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<FloorMapItem>(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItems_Add")
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)mapItem.ObjectTypeID)
                        .WithSqlParam("ItemTypeID", DbType.Int32, (int)mapItem.ItemTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItems_Add {mapItem.ToJson()}");
                    return mapItem;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItems_Delete.</summary>
        public void FloorMapItems_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItems_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMapItems_Delete @ID={ID}");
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

        /// <summary>Runs FloorMapItems_Delete.</summary>
        public async Task FloorMapItems_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItems_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItems_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItems_GetList.</summary>
        public IList<FloorMapItem> FloorMapItems_GetList(int? FloorMapID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<FloorMapItem>>(this, () =>
                {
                    IList<FloorMapItem>? result = null;
                    command ??= this.LoadStoredProc("FloorMapItems_GetList")
                        .WithSqlParam("FloorMapID", DbType.Int32, FloorMapID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<FloorMapItem>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"FloorMapItems_GetList @FloorMapID={FloorMapID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FloorMapItem>();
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

        /// <summary>Runs FloorMapItems_GetList.</summary>
        public async Task<IList<FloorMapItem>> FloorMapItems_GetListAsync(int? FloorMapID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<FloorMapItem>>(this, async () =>
                {
                    IList<FloorMapItem>? result = null;
                    command ??= this.LoadStoredProc("FloorMapItems_GetList")
                        .WithSqlParam("FloorMapID", DbType.Int32, FloorMapID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<FloorMapItem>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItems_GetList @FloorMapID={FloorMapID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FloorMapItem>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMapItems_Update.</summary>
        public void FloorMapItems_Update(FloorMapItem mapItem)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItems_Update")
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)mapItem.ObjectTypeID)
                        .WithSqlParam("ItemTypeID", DbType.Int32, (int)mapItem.ItemTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMapItems_Update {mapItem.ToJson()}");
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

        /// <summary>Runs FloorMapItems_Update.</summary>
        public async Task FloorMapItems_UpdateAsync(FloorMapItem mapItem, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMapItems_Update")
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)mapItem.ObjectTypeID)
                        .WithSqlParam("ItemTypeID", DbType.Int32, (int)mapItem.ItemTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMapItems_Update {mapItem.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMaps_Add.</summary>
        public FloorMap FloorMaps_Add(FloorMap Map)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<FloorMap>(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMaps_Add");
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMaps_Add {Map.ToJson()}");
                    return Map;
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

        /// <summary>Runs FloorMaps_Add.</summary>
        public async Task<FloorMap> FloorMaps_AddAsync(FloorMap Map, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<FloorMap>(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMaps_Add");
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMaps_Add {Map.ToJson()}");
                    return Map;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMaps_Delete.</summary>
        public void FloorMaps_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMaps_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMaps_Delete @ID={ID}");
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

        /// <summary>Runs FloorMaps_Delete.</summary>
        public async Task FloorMaps_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMaps_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMaps_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMaps_GetList.</summary>
        public IList<FloorMap> FloorMaps_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<FloorMap>>(this, () =>
                {
                    IList<FloorMap>? result = null;
                    command ??= this.LoadStoredProc("FloorMaps_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<FloorMap>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"FloorMaps_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FloorMap>();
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

        /// <summary>Runs FloorMaps_GetList.</summary>
        public async Task<IList<FloorMap>> FloorMaps_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<FloorMap>>(this, async () =>
                {
                    IList<FloorMap>? result = null;
                    command ??= this.LoadStoredProc("FloorMaps_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<FloorMap>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMaps_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FloorMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMaps_Update.</summary>
        public void FloorMaps_Update(FloorMap Map)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMaps_Update");
                    command.ExecuteNonQuery();
                    logger.LogDebug($"FloorMaps_Update {Map.ToJson()}");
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

        /// <summary>Runs FloorMaps_Update.</summary>
        public async Task FloorMaps_UpdateAsync(FloorMap Map, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FloorMaps_Update");
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FloorMaps_Update {Map.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs FloorMaps_ValidateName.</summary>
        public bool FloorMaps_ValidateName(string Name, int TenantID, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("FloorMaps_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"FloorMaps_ValidateName @Name={Name}, @TenantID={TenantID}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs Groups_GetList.</summary>
        public async Task<IList<Group>> Groups_GetListAsync(int? ID = default, GalleLin.Common.GlobalHardwareType? GlobalObjectTypeID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<Group>>(this, async () =>
                {
                    IList<Group>? result = null;
                    command ??= this.LoadStoredProc("Groups_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int?)GlobalObjectTypeID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Group>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Groups_GetList @ID={ID}, @GlobalObjectTypeID={GlobalObjectTypeID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Group>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Groups_Update.</summary>
        public void Groups_Update(Group group)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Groups_Update")
                        .WithSqlParam("ID", DbType.Int32, group.ID)
                        .WithSqlParam("Name", DbType.String, group.Name)
                        .WithSqlParam("Description", DbType.String, group.Description)
                        .WithSqlParam("TenantID", DbType.Int32, group.TenantID)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int)group.GlobalObjectTypeID)
                        .WithSqlParam("GroupType", DbType.Int32, (int)group.GroupType);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Groups_Update {group.ToJson()}");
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

        /// <summary>Runs Groups_Update.</summary>
        public async Task Groups_UpdateAsync(Group group, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Groups_Update")
                        .WithSqlParam("ID", DbType.Int32, group.ID)
                        .WithSqlParam("Name", DbType.String, group.Name)
                        .WithSqlParam("Description", DbType.String, group.Description)
                        .WithSqlParam("TenantID", DbType.Int32, group.TenantID)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int)group.GlobalObjectTypeID)
                        .WithSqlParam("GroupType", DbType.Int32, (int)group.GroupType);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Groups_Update {group.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Groups_ValidateName.</summary>
        public bool Groups_ValidateName(string Name, GalleLin.Common.GlobalHardwareType? GlobalObjectTypeID = default, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("Groups_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int?)GlobalObjectTypeID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Groups_ValidateName @Name={Name}, @GlobalObjectTypeID={GlobalObjectTypeID}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs Groups_ValidateName.</summary>
        public async Task<bool> Groups_ValidateNameAsync(string Name, GalleLin.Common.GlobalHardwareType? GlobalObjectTypeID = default, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Groups_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int?)GlobalObjectTypeID)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Groups_ValidateName @Name={Name}, @GlobalObjectTypeID={GlobalObjectTypeID}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs HolidayListContains_Add.</summary>
        public void HolidayListContains_Add(HolidayInHolidayList holidayListContain)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("HolidayListContains_Add")
                        .WithSqlParam("HolidayID", DbType.Int32, holidayListContain.HolidayID)
                        .WithSqlParam("HolidayListID", DbType.Int32, holidayListContain.HolidayListID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"HolidayListContains_Add {holidayListContain.ToJson()}");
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

        /// <summary>Runs HolidayListContains_Add.</summary>
        public async Task HolidayListContains_AddAsync(HolidayInHolidayList holidayListContain, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("HolidayListContains_Add")
                        .WithSqlParam("HolidayID", DbType.Int32, holidayListContain.HolidayID)
                        .WithSqlParam("HolidayListID", DbType.Int32, holidayListContain.HolidayListID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"HolidayListContains_Add {holidayListContain.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs HolidayListContains_Delete.</summary>
        public void HolidayListContains_Delete(int HolidayID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("HolidayListContains_Delete")
                        .WithSqlParam("HolidayID", DbType.Int32, HolidayID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"HolidayListContains_Delete @HolidayID={HolidayID}");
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

        /// <summary>Runs Holidays_GetList.</summary>
        public IList<Holiday> Holidays_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<Holiday>>(this, () =>
                {
                    IList<Holiday>? result = null;
                    command ??= this.LoadStoredProc("Holidays_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<Holiday>(FillHolidayLists), CommandBehavior.SingleResult);
                    logger.LogDebug($"Holidays_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Holiday>();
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

        /// <summary>Runs Holidays_GetList.</summary>
        public async Task<IList<Holiday>> Holidays_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<Holiday>>(this, async () =>
                {
                    IList<Holiday>? result = null;
                    command ??= this.LoadStoredProc("Holidays_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Holiday>(FillHolidayLists, ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Holidays_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Holiday>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>A holiday's holiday lists and tenants, from the row's arrays.</summary>
        private static void FillHolidayLists(Holiday holiday, IDataReader reader)
        {
            holiday.InHolidayList = new List<int>(reader["holidaylistids"] as int[] ?? []);
            holiday.InTenant = new List<int>(reader["tenantids"] as int[] ?? []);
        }

        /// <summary>Runs Holidays_Update.</summary>
        public void Holidays_Update(Holiday holiday)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Holidays_Update")
                        .WithSqlParam("ID", DbType.Int32, holiday.ID)
                        .WithSqlParam("Name", DbType.String, holiday.Name)
                        .WithSqlParam("Description", DbType.String, holiday.Description)
                        .WithSqlParam("HolidayLength", DbType.Byte, holiday.HolidayLength)
                        .WithSqlParam("RemoveAfterDate", DbType.Boolean, holiday.RemoveAfterDate)
                        .WithSqlParam("HolidayDate", DbType.DateTime, holiday.HolidayDate)
                        .WithSqlParam("DayOfWeek", DbType.Int32, (int)holiday.DayOfWeek)
                        .WithSqlParam("HolidayName", DbType.String, holiday.HolidayName)
                        .WithSqlParam("LastModBy", DbType.String, holiday.LastModBy)
                        .WithSqlParam("LastModWhen", DbType.DateTime, holiday.LastModWhen);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Holidays_Update {holiday.ToJson()}");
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

        /// <summary>Runs Holidays_Update.</summary>
        public async Task Holidays_UpdateAsync(Holiday holiday, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Holidays_Update")
                        .WithSqlParam("ID", DbType.Int32, holiday.ID)
                        .WithSqlParam("Name", DbType.String, holiday.Name)
                        .WithSqlParam("Description", DbType.String, holiday.Description)
                        .WithSqlParam("HolidayLength", DbType.Byte, holiday.HolidayLength)
                        .WithSqlParam("RemoveAfterDate", DbType.Boolean, holiday.RemoveAfterDate)
                        .WithSqlParam("HolidayDate", DbType.DateTime, holiday.HolidayDate)
                        .WithSqlParam("DayOfWeek", DbType.Int32, (int)holiday.DayOfWeek)
                        .WithSqlParam("HolidayName", DbType.String, holiday.HolidayName)
                        .WithSqlParam("LastModBy", DbType.String, holiday.LastModBy)
                        .WithSqlParam("LastModWhen", DbType.DateTime, holiday.LastModWhen);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Holidays_Update {holiday.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Holidays_ValidateName.</summary>
        public bool Holidays_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("Holidays_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Holidays_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs Holidays_ValidateName.</summary>
        public async Task<bool> Holidays_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Holidays_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Holidays_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs HolidayTenants_Add.</summary>
        public void HolidayTenants_Add(int HolidayID, int TenantID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("HolidayTenants_Add")
                        .WithSqlParam("HolidayID", DbType.Int32, HolidayID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"HolidayTenants_Add @HolidayID={HolidayID}, @TenantID={TenantID}");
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

        /// <summary>Runs HolidayTenants_Add.</summary>
        public async Task HolidayTenants_AddAsync(int HolidayID, int TenantID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("HolidayTenants_Add")
                        .WithSqlParam("HolidayID", DbType.Int32, HolidayID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"HolidayTenants_Add @HolidayID={HolidayID}, @TenantID={TenantID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs OperatorLevels_Update.</summary>
        public void OperatorLevels_Update(OperatorLevel level)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("OperatorLevels_Update")
                        .WithSqlParam("ID", DbType.Int32, level.ID)
                        .WithSqlParam("Name", DbType.String, level.Name)
                        .WithSqlParam("Description", DbType.String, level.Description);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"OperatorLevels_Update {level.ToJson()}");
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

        /// <summary>Runs OperatorLevels_Update.</summary>
        public async Task OperatorLevels_UpdateAsync(OperatorLevel level, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("OperatorLevels_Update")
                        .WithSqlParam("ID", DbType.Int32, level.ID)
                        .WithSqlParam("Name", DbType.String, level.Name)
                        .WithSqlParam("Description", DbType.String, level.Description);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"OperatorLevels_Update {level.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs OperatorLevels_ValidateName.</summary>
        public bool OperatorLevels_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("OperatorLevels_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"OperatorLevels_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs OperatorLevels_ValidateName.</summary>
        public async Task<bool> OperatorLevels_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("OperatorLevels_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"OperatorLevels_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Operators_Add.</summary>
        public Operator? Operators_Add(Operator oper)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<Operator?>(this, () =>
                {
                    command ??= this.LoadStoredProc("Operators_Add")
                        .WithSqlParam("Login", DbType.String, oper.Login)
                        .WithSqlParam("Password", DbType.String, oper.Password)
                        .WithSqlParam("Status", DbType.Boolean, oper.Status)
                        .WithSqlParam("OperatorLevelID", DbType.Int32, oper.OperatorLevelID)
                        .WithSqlParam("FirstName", DbType.String, oper.FirstName)
                        .WithSqlParam("LastName", DbType.String, oper.LastName)
                        .WithSqlParam("MidName", DbType.String, oper.MidName)
                        .WithSqlParam("PrimaryEmail", DbType.String, oper.PrimaryEmail)
                        .WithSqlParam("SecondaryEmail", DbType.String, oper.SecondaryEmail)
                        .WithSqlParam("NeedChangePassword", DbType.Boolean, oper.NeedChangePassword)
                        .WithSqlParam("IsGlobalAdmin", DbType.Boolean, oper.IsGlobalAdmin)
                        .WithSqlParam("MaxThreatLevelID", DbType.Int32, (int)oper.MaxThreatLevelID)
                        .WithSqlParam("EventFilterID", DbType.Int32, oper.EventFilterID)
                        .WithSqlParam("IsDomainAccount", DbType.Boolean, oper.IsDomainAccount)
                        .WithSqlParam("NoSessionTimeOut", DbType.Boolean, oper.NoSessionTimeOut)
                        .WithSqlParam("DisableAlways", DbType.Boolean, oper.DisableAlways)
                        .WithSqlParam("TFA_Enabled", DbType.Boolean, oper.TFA_Enabled)
                        .WithSqlParam("TFA_Secret", DbType.Binary, oper.TFA_Secret)
                        .WithSqlParam("EventColorSchemeID", DbType.Int32, oper.EventColorSchemeID)
                        .WithSqlParam("EnablePushNotifications", DbType.Boolean, oper.EnablePushNotifications);
                    oper.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Operators_Add {oper.ToJson()}");
                    return oper;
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

        /// <summary>Runs Operators_Add.</summary>
        public async Task<Operator?> Operators_AddAsync(Operator oper, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<Operator?>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Operators_Add")
                        .WithSqlParam("Login", DbType.String, oper.Login)
                        .WithSqlParam("Password", DbType.String, oper.Password)
                        .WithSqlParam("Status", DbType.Boolean, oper.Status)
                        .WithSqlParam("OperatorLevelID", DbType.Int32, oper.OperatorLevelID)
                        .WithSqlParam("FirstName", DbType.String, oper.FirstName)
                        .WithSqlParam("LastName", DbType.String, oper.LastName)
                        .WithSqlParam("MidName", DbType.String, oper.MidName)
                        .WithSqlParam("PrimaryEmail", DbType.String, oper.PrimaryEmail)
                        .WithSqlParam("SecondaryEmail", DbType.String, oper.SecondaryEmail)
                        .WithSqlParam("NeedChangePassword", DbType.Boolean, oper.NeedChangePassword)
                        .WithSqlParam("IsGlobalAdmin", DbType.Boolean, oper.IsGlobalAdmin)
                        .WithSqlParam("MaxThreatLevelID", DbType.Int32, (int)oper.MaxThreatLevelID)
                        .WithSqlParam("EventFilterID", DbType.Int32, oper.EventFilterID)
                        .WithSqlParam("IsDomainAccount", DbType.Boolean, oper.IsDomainAccount)
                        .WithSqlParam("NoSessionTimeOut", DbType.Boolean, oper.NoSessionTimeOut)
                        .WithSqlParam("DisableAlways", DbType.Boolean, oper.DisableAlways)
                        .WithSqlParam("TFA_Enabled", DbType.Boolean, oper.TFA_Enabled)
                        .WithSqlParam("TFA_Secret", DbType.Binary, oper.TFA_Secret)
                        .WithSqlParam("EventColorSchemeID", DbType.Int32, oper.EventColorSchemeID)
                        .WithSqlParam("EnablePushNotifications", DbType.Boolean, oper.EnablePushNotifications);
                    oper.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Operators_Add {oper.ToJson()}");
                    return oper;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Operators_Delete.</summary>
        public void Operators_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Operators_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Operators_Delete @ID={ID}");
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

        /// <summary>Runs Operators_Delete.</summary>
        public async Task Operators_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Operators_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Operators_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Operators_GetList.</summary>
        public IList<Operator> Operators_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<Operator>>(this, () =>
                {
                    IList<Operator>? result = null;
                    command ??= this.LoadStoredProc("Operators_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<Operator>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"Operators_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Operator>();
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

        /// <summary>Runs Operators_GetList.</summary>
        public async Task<IList<Operator>> Operators_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<Operator>>(this, async () =>
                {
                    IList<Operator>? result = null;
                    command ??= this.LoadStoredProc("Operators_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Operator>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Operators_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Operator>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Operators_Update.</summary>
        public void Operators_Update(Operator oper)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Operators_Update")
                        .WithSqlParam("ID", DbType.Int32, oper.ID)
                        .WithSqlParam("Login", DbType.String, oper.Login)
                        .WithSqlParam("Password", DbType.String, oper.Password)
                        .WithSqlParam("Status", DbType.Boolean, oper.Status)
                        .WithSqlParam("OperatorLevelID", DbType.Int32, oper.OperatorLevelID)
                        .WithSqlParam("FirstName", DbType.String, oper.FirstName)
                        .WithSqlParam("LastName", DbType.String, oper.LastName)
                        .WithSqlParam("MidName", DbType.String, oper.MidName)
                        .WithSqlParam("PrimaryEmail", DbType.String, oper.PrimaryEmail)
                        .WithSqlParam("SecondaryEmail", DbType.String, oper.SecondaryEmail)
                        .WithSqlParam("NeedChangePassword", DbType.Boolean, oper.NeedChangePassword)
                        .WithSqlParam("IsGlobalAdmin", DbType.Boolean, oper.IsGlobalAdmin)
                        .WithSqlParam("MaxThreatLevelID", DbType.Int32, (int)oper.MaxThreatLevelID)
                        .WithSqlParam("EventFilterID", DbType.Int32, oper.EventFilterID)
                        .WithSqlParam("IsDomainAccount", DbType.Boolean, oper.IsDomainAccount)
                        .WithSqlParam("NoSessionTimeOut", DbType.Boolean, oper.NoSessionTimeOut)
                        .WithSqlParam("DisableAlways", DbType.Boolean, oper.DisableAlways)
                        .WithSqlParam("TFA_Enabled", DbType.Boolean, oper.TFA_Enabled)
                        .WithSqlParam("TFA_Secret", DbType.Binary, oper.TFA_Secret)
                        .WithSqlParam("EventColorSchemeID", DbType.Int32, oper.EventColorSchemeID)
                        .WithSqlParam("EnablePushNotifications", DbType.Boolean, oper.EnablePushNotifications);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Operators_Update {oper.ToJson()}");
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

        /// <summary>Runs Operators_Update.</summary>
        public async Task Operators_UpdateAsync(Operator oper, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Operators_Update")
                        .WithSqlParam("ID", DbType.Int32, oper.ID)
                        .WithSqlParam("Login", DbType.String, oper.Login)
                        .WithSqlParam("Password", DbType.String, oper.Password)
                        .WithSqlParam("Status", DbType.Boolean, oper.Status)
                        .WithSqlParam("OperatorLevelID", DbType.Int32, oper.OperatorLevelID)
                        .WithSqlParam("FirstName", DbType.String, oper.FirstName)
                        .WithSqlParam("LastName", DbType.String, oper.LastName)
                        .WithSqlParam("MidName", DbType.String, oper.MidName)
                        .WithSqlParam("PrimaryEmail", DbType.String, oper.PrimaryEmail)
                        .WithSqlParam("SecondaryEmail", DbType.String, oper.SecondaryEmail)
                        .WithSqlParam("NeedChangePassword", DbType.Boolean, oper.NeedChangePassword)
                        .WithSqlParam("IsGlobalAdmin", DbType.Boolean, oper.IsGlobalAdmin)
                        .WithSqlParam("MaxThreatLevelID", DbType.Int32, (int)oper.MaxThreatLevelID)
                        .WithSqlParam("EventFilterID", DbType.Int32, oper.EventFilterID)
                        .WithSqlParam("IsDomainAccount", DbType.Boolean, oper.IsDomainAccount)
                        .WithSqlParam("NoSessionTimeOut", DbType.Boolean, oper.NoSessionTimeOut)
                        .WithSqlParam("DisableAlways", DbType.Boolean, oper.DisableAlways)
                        .WithSqlParam("TFA_Enabled", DbType.Boolean, oper.TFA_Enabled)
                        .WithSqlParam("TFA_Secret", DbType.Binary, oper.TFA_Secret)
                        .WithSqlParam("EventColorSchemeID", DbType.Int32, oper.EventColorSchemeID)
                        .WithSqlParam("EnablePushNotifications", DbType.Boolean, oper.EnablePushNotifications);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Operators_Update {oper.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Operators_ValidateName.</summary>
        public bool Operators_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("Operators_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Operators_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs Operators_ValidateName.</summary>
        public async Task<bool> Operators_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Operators_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Operators_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Operators_ChangePassword.</summary>
        public void Operators_ChangePassword(int ID, string OldPassword, string Password)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Operators_ChangePassword")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OldPassword", DbType.String, OldPassword)
                        .WithSqlParam("Password", DbType.String, Password);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Operators_ChangePassword @ID={ID}, @OldPassword={OldPassword}, @Password={Password}");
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

        /// <summary>Runs Operators_ChangePassword.</summary>
        public async Task Operators_ChangePasswordAsync(int ID, string OldPassword, string Password, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Operators_ChangePassword")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OldPassword", DbType.String, OldPassword)
                        .WithSqlParam("Password", DbType.String, Password);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Operators_ChangePassword @ID={ID}, @OldPassword={OldPassword}, @Password={Password}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Operators_Authenticate.</summary>
        public Operator? Operators_Authenticate(string Login, string Password)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<Operator?>(this, () =>
                {
                    IList<Operator>? result = null;
                    command ??= this.LoadStoredProc("Operators_Authenticate")
                        .WithSqlParam("Login", DbType.String, Login)
                        .WithSqlParam("Password", DbType.String, Password);
                    command.ExecuteStoredProc(h => result = h.ReadToList<Operator>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"Operators_Authenticate @Login={Login}, @Password={Password}{Environment.NewLine}{result?.ToJson()}");
                    return result?.FirstOrDefault();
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

        /// <summary>Runs Operators_Authenticate.</summary>
        public async Task<Operator?> Operators_AuthenticateAsync(string Login, string Password, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<Operator?>(this, async () =>
                {
                    IList<Operator>? result = null;
                    command ??= this.LoadStoredProc("Operators_Authenticate")
                        .WithSqlParam("Login", DbType.String, Login)
                        .WithSqlParam("Password", DbType.String, Password);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Operator>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Operators_Authenticate @Login={Login}, @Password={Password}{Environment.NewLine}{result?.ToJson()}");
                    return result?.FirstOrDefault();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Operators_ClearTFA_Secret.</summary>
        public void Operators_ClearTFA_Secret(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Operators_ClearTFA_Secret")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Operators_ClearTFA_Secret @ID={ID}");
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

        /// <summary>Runs rpt_ElevatorStatus.</summary>
        public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.ElevatorStatus>> rpt_ElevatorStatusAsync(string? From = default, string? To = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.ElevatorStatus>>(this, async () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.ElevatorStatus>? result = null;
                    command ??= this.LoadStoredProc("rpt_ElevatorStatus")
                        .WithSqlParam("From", DbType.String, From)
                        .WithSqlParam("To", DbType.String, To)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<GalleLin.DataProvider.Models.MillenniumNet.Reports.ElevatorStatus>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"rpt_ElevatorStatus @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.Reports.ElevatorStatus>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs rpt_Groups.</summary>
        public IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group> rpt_Groups(string? From = default, string? To = default, int? OperatorID = default, int? TenantID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>>(this, () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>? result = null;
                    command ??= this.LoadStoredProc("rpt_Groups")
                        .WithSqlParam("From", DbType.String, From)
                        .WithSqlParam("To", DbType.String, To)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"rpt_Groups @From={From}, @To={To}, @OperatorID={OperatorID}, @TenantID={TenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>();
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

        /// <summary>Runs rpt_Groups.</summary>
        public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>> rpt_GroupsAsync(string? From = default, string? To = default, int? OperatorID = default, int? TenantID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>>(this, async () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>? result = null;
                    command ??= this.LoadStoredProc("rpt_Groups")
                        .WithSqlParam("From", DbType.String, From)
                        .WithSqlParam("To", DbType.String, To)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"rpt_Groups @From={From}, @To={To}, @OperatorID={OperatorID}, @TenantID={TenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.Reports.Group>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs rpt_Holidays.</summary>
        public IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday> rpt_Holidays(string? From = default, string? To = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>>(this, () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>? result = null;
                    command ??= this.LoadStoredProc("rpt_Holidays")
                        .WithSqlParam("From", DbType.String, From)
                        .WithSqlParam("To", DbType.String, To)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"rpt_Holidays @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>();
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

        /// <summary>Runs rpt_Holidays.</summary>
        public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>> rpt_HolidaysAsync(string? From = default, string? To = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>>(this, async () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>? result = null;
                    command ??= this.LoadStoredProc("rpt_Holidays")
                        .WithSqlParam("From", DbType.String, From)
                        .WithSqlParam("To", DbType.String, To)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"rpt_Holidays @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs rpt_InputConfig.</summary>
        public IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig> rpt_InputConfig(string? From = default, string? To = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>>(this, () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>? result = null;
                    command ??= this.LoadStoredProc("rpt_InputConfig")
                        .WithSqlParam("From", DbType.String, From)
                        .WithSqlParam("To", DbType.String, To)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"rpt_InputConfig @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>();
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

        /// <summary>Runs rpt_InputConfig.</summary>
        public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>> rpt_InputConfigAsync(string? From = default, string? To = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>>(this, async () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>? result = null;
                    command ??= this.LoadStoredProc("rpt_InputConfig")
                        .WithSqlParam("From", DbType.String, From)
                        .WithSqlParam("To", DbType.String, To)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"rpt_InputConfig @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.Reports.InputConfig>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SaltoControllers_GetList.</summary>
        public IList<SaltoController> SaltoControllers_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<SaltoController>>(this, () =>
                {
                    IList<SaltoController>? result = null;
                    command ??= this.LoadStoredProc("SaltoControllers_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<SaltoController>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"SaltoControllers_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<SaltoController>();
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

        /// <summary>Runs SaltoControllers_GetList.</summary>
        public async Task<IList<SaltoController>> SaltoControllers_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<SaltoController>>(this, async () =>
                {
                    IList<SaltoController>? result = null;
                    command ??= this.LoadStoredProc("SaltoControllers_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<SaltoController>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"SaltoControllers_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<SaltoController>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SaltoControllers_Update.</summary>
        public void SaltoControllers_Update(SaltoController controller)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("SaltoControllers_Update")
                        .WithSqlParam("ID", DbType.Int32, controller.ID)
                        .WithSqlParam("Name", DbType.String, controller.Name)
                        .WithSqlParam("Description", DbType.String, controller.Description)
                        .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                        .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                        .WithSqlParam("IPAddress", DbType.String, controller.IPAddress)
                        .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                        .WithSqlParam("PollingTime", DbType.Byte, controller.PollingTime);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"SaltoControllers_Update {controller.ToJson()}");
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

        /// <summary>Runs SaltoControllers_Update.</summary>
        public async Task SaltoControllers_UpdateAsync(SaltoController controller, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("SaltoControllers_Update")
                        .WithSqlParam("ID", DbType.Int32, controller.ID)
                        .WithSqlParam("Name", DbType.String, controller.Name)
                        .WithSqlParam("Description", DbType.String, controller.Description)
                        .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                        .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                        .WithSqlParam("IPAddress", DbType.String, controller.IPAddress)
                        .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                        .WithSqlParam("PollingTime", DbType.Byte, controller.PollingTime);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"SaltoControllers_Update {controller.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SaltoControllers_ValidateName.</summary>
        public bool SaltoControllers_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("SaltoControllers_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"SaltoControllers_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs SaltoControllers_ValidateName.</summary>
        public async Task<bool> SaltoControllers_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("SaltoControllers_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"SaltoControllers_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SaltoControllers_CheckDelete.</summary>
        public IList<string> SaltoControllers_CheckDelete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("SaltoControllers_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"SaltoControllers_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs SaltoControllers_CheckDelete.</summary>
        public async Task<IList<string>> SaltoControllers_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("SaltoControllers_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"SaltoControllers_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SaltoControllers_ValidateIPAddress.</summary>
        public bool SaltoControllers_ValidateIPAddress(string IPAddress, short? IPPort = default, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("SaltoControllers_ValidateIPAddress")
                        .WithSqlParam("IPAddress", DbType.String, IPAddress)
                        .WithSqlParam("IPPort", DbType.Int16, IPPort)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"SaltoControllers_ValidateIPAddress @IPAddress={IPAddress}, @IPPort={IPPort}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs SaltoControllers_ValidateIPAddress.</summary>
        public async Task<bool> SaltoControllers_ValidateIPAddressAsync(string IPAddress, short? IPPort = default, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("SaltoControllers_ValidateIPAddress")
                        .WithSqlParam("IPAddress", DbType.String, IPAddress)
                        .WithSqlParam("IPPort", DbType.Int16, IPPort)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"SaltoControllers_ValidateIPAddress @IPAddress={IPAddress}, @IPPort={IPPort}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SaltoDeviceMap_GetList.</summary>
        public IList<SaltoDeviceMap> SaltoDeviceMap_GetList(GalleLin.Common.ObjectType? nObjectTypeID = default, int? nControllerID = default, int? nObjectID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<SaltoDeviceMap>>(this, () =>
                {
                    IList<SaltoDeviceMap>? result = null;
                    command ??= this.LoadStoredProc("SaltoDeviceMap_GetList")
                        .WithSqlParam("nObjectTypeID", DbType.Int32, (int?)nObjectTypeID)
                        .WithSqlParam("nControllerID", DbType.Int32, nControllerID)
                        .WithSqlParam("nObjectID", DbType.Int32, nObjectID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<SaltoDeviceMap>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"SaltoDeviceMap_GetList @nObjectTypeID={nObjectTypeID}, @nControllerID={nControllerID}, @nObjectID={nObjectID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<SaltoDeviceMap>();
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

        /// <summary>Runs SaltoDeviceMap_GetList.</summary>
        public async Task<IList<SaltoDeviceMap>> SaltoDeviceMap_GetListAsync(GalleLin.Common.ObjectType? nObjectTypeID = default, int? nControllerID = default, int? nObjectID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<SaltoDeviceMap>>(this, async () =>
                {
                    IList<SaltoDeviceMap>? result = null;
                    command ??= this.LoadStoredProc("SaltoDeviceMap_GetList")
                        .WithSqlParam("nObjectTypeID", DbType.Int32, (int?)nObjectTypeID)
                        .WithSqlParam("nControllerID", DbType.Int32, nControllerID)
                        .WithSqlParam("nObjectID", DbType.Int32, nObjectID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<SaltoDeviceMap>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"SaltoDeviceMap_GetList @nObjectTypeID={nObjectTypeID}, @nControllerID={nControllerID}, @nObjectID={nObjectID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<SaltoDeviceMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SaltoDeviceMap_Update.</summary>
        public void SaltoDeviceMap_Update(int ControllerID, GalleLin.Common.ObjectType TypeID, int? ObjectID = default, string? ExtID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("SaltoDeviceMap_Update")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("TypeID", DbType.Int32, (int)TypeID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("ExtID", DbType.String, ExtID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"SaltoDeviceMap_Update @ControllerID={ControllerID}, @TypeID={TypeID}, @ObjectID={ObjectID}, @ExtID={ExtID}");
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

        /// <summary>Runs SaltoDeviceMap_Update.</summary>
        public async Task SaltoDeviceMap_UpdateAsync(int ControllerID, GalleLin.Common.ObjectType TypeID, int? ObjectID = default, string? ExtID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("SaltoDeviceMap_Update")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("TypeID", DbType.Int32, (int)TypeID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("ExtID", DbType.String, ExtID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"SaltoDeviceMap_Update @ControllerID={ControllerID}, @TypeID={TypeID}, @ObjectID={ObjectID}, @ExtID={ExtID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SaltoTimePeriodsMap_Update.</summary>
        public async Task SaltoTimePeriodsMap_UpdateAsync(int ControllerID, int TimePeriodID, int ID, DateTime DateDownload, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("SaltoTimePeriodsMap_Update")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID)
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("DateDownload", DbType.DateTime, DateDownload);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"SaltoTimePeriodsMap_Update @ControllerID={ControllerID}, @TimePeriodID={TimePeriodID}, @ID={ID}, @DateDownload={DateDownload}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ScheduleDevices_Add.</summary>
        public void ScheduleDevices_Add(ScheduleDevice device)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("ScheduleDevices_Add")
                        .WithSqlParam("ScheduleID", DbType.Int32, device.ScheduleID)
                        .WithSqlParam("ObjectID", DbType.Int32, device.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)device.ObjectTypeID)
                        .WithSqlParam("HardwareTypeID", DbType.Int32, (int)device.HardwareTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"ScheduleDevices_Add {device.ToJson()}");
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

        /// <summary>Runs ScheduleDevices_Add.</summary>
        public async Task ScheduleDevices_AddAsync(ScheduleDevice device, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ScheduleDevices_Add")
                        .WithSqlParam("ScheduleID", DbType.Int32, device.ScheduleID)
                        .WithSqlParam("ObjectID", DbType.Int32, device.ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)device.ObjectTypeID)
                        .WithSqlParam("HardwareTypeID", DbType.Int32, (int)device.HardwareTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ScheduleDevices_Add {device.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ScheduleDevices_Delete.</summary>
        public void ScheduleDevices_Delete(int ScheduleID, int? ObjectID = default, GalleLin.Common.ObjectType? ObjectTypeID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("ScheduleDevices_Delete")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"ScheduleDevices_Delete @ScheduleID={ScheduleID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}");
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

        /// <summary>Runs ScheduleDevices_Delete.</summary>
        public async Task ScheduleDevices_DeleteAsync(int ScheduleID, int? ObjectID = default, GalleLin.Common.ObjectType? ObjectTypeID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ScheduleDevices_Delete")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ScheduleDevices_Delete @ScheduleID={ScheduleID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ScheduleDevices_GetList.</summary>
        public IList<ScheduleDevice> ScheduleDevices_GetList(int? ScheduleID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<ScheduleDevice>>(this, () =>
                {
                    IList<ScheduleDevice>? result = null;
                    command ??= this.LoadStoredProc("ScheduleDevices_GetList")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<ScheduleDevice>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"ScheduleDevices_GetList @ScheduleID={ScheduleID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ScheduleDevice>();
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

        /// <summary>Runs ScheduleDevices_GetList.</summary>
        public async Task<IList<ScheduleDevice>> ScheduleDevices_GetListAsync(int? ScheduleID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ScheduleDevice>>(this, async () =>
                {
                    IList<ScheduleDevice>? result = null;
                    command ??= this.LoadStoredProc("ScheduleDevices_GetList")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<ScheduleDevice>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"ScheduleDevices_GetList @ScheduleID={ScheduleID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ScheduleDevice>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ScheduleParameters_Update.</summary>
        public void ScheduleParameters_Update(int ScheduleID, int ParamID, ScheduleParameter Param)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("ScheduleParameters_Update")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID)
                        .WithSqlParam("ParamID", DbType.Int32, ParamID)
                        .WithSqlParam("ParamName", DbType.String, Param.ParamName)
                        .WithSqlParam("ParamValue", DbType.String, Param.ParamValue);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"ScheduleParameters_Update @ScheduleID={ScheduleID}, @ParamID={ParamID}, {Param.ToJson()}");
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

        /// <summary>Runs ScheduleParameters_Update.</summary>
        public async Task ScheduleParameters_UpdateAsync(int ScheduleID, int ParamID, ScheduleParameter Param, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ScheduleParameters_Update")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID)
                        .WithSqlParam("ParamID", DbType.Int32, ParamID)
                        .WithSqlParam("ParamName", DbType.String, Param.ParamName)
                        .WithSqlParam("ParamValue", DbType.String, Param.ParamValue);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ScheduleParameters_Update @ScheduleID={ScheduleID}, @ParamID={ParamID}, {Param.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ScheduleParameters_Delete.</summary>
        public void ScheduleParameters_Delete(int ScheduleID, string? ParamName = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("ScheduleParameters_Delete")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID)
                        .WithSqlParam("ParamName", DbType.String, ParamName);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"ScheduleParameters_Delete @ScheduleID={ScheduleID}, @ParamName={ParamName}");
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

        /// <summary>Runs ScheduleParameters_Delete.</summary>
        public async Task ScheduleParameters_DeleteAsync(int ScheduleID, string? ParamName = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ScheduleParameters_Delete")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID)
                        .WithSqlParam("ParamName", DbType.String, ParamName);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ScheduleParameters_Delete @ScheduleID={ScheduleID}, @ParamName={ParamName}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ScheduleParameters_GetList.</summary>
        public IList<ScheduleParameter> ScheduleParameters_GetList(int? ScheduleID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<ScheduleParameter>>(this, () =>
                {
                    IList<ScheduleParameter>? result = null;
                    command ??= this.LoadStoredProc("ScheduleParameters_GetList")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<ScheduleParameter>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"ScheduleParameters_GetList @ScheduleID={ScheduleID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ScheduleParameter>();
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

        /// <summary>Runs ScheduleParameters_GetList.</summary>
        public async Task<IList<ScheduleParameter>> ScheduleParameters_GetListAsync(int? ScheduleID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ScheduleParameter>>(this, async () =>
                {
                    IList<ScheduleParameter>? result = null;
                    command ??= this.LoadStoredProc("ScheduleParameters_GetList")
                        .WithSqlParam("ScheduleID", DbType.Int32, ScheduleID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<ScheduleParameter>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"ScheduleParameters_GetList @ScheduleID={ScheduleID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ScheduleParameter>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Schedules_Add.</summary>
        public Schedule Schedules_Add(Schedule schedule)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<Schedule>(this, () =>
                {
                    command ??= this.LoadStoredProc("Schedules_Add")
                        .WithSqlParam("TenantID", DbType.Int32, schedule.TenantID)
                        .WithSqlParam("ScheduleTypeID", DbType.Int32, (int)schedule.ScheduleTypeID)
                        .WithSqlParam("Enabled", DbType.Boolean, schedule.Enabled)
                        .WithSqlParam("TimeZone", DbType.String, schedule.TimeZone)
                        .WithSqlParam("RunOnce", DbType.Boolean, schedule.RunOnce)
                        .WithSqlParam("RunOnceOn", DbType.DateTime, schedule.RunOnceOn)
                        .WithSqlParam("DeleteOnSuccess", DbType.Boolean, schedule.DeleteOnSuccess)
                        .WithSqlParam("RunEveryStartDate", DbType.DateTime, schedule.RunEveryStartDate)
                        .WithSqlParam("RunEveryEndDate", DbType.DateTime, schedule.RunEveryEndDate)
                        .WithSqlParam("RecurrenceType", DbType.Int32, (int)schedule.RecurrenceType)
                        .WithSqlParam("RecurrenceOnDay", DbType.Int32, (int)schedule.RecurrenceOnDay)
                        .WithSqlParam("DayOfWeek", DbType.Int32, (int)schedule.DayOfWeek)
                        .WithSqlParam("Month", DbType.Int32, (int)schedule.Month)
                        .WithSqlParam("RunEveryDayOfMonth", DbType.Int16, schedule.RunEveryDayOfMonth)
                        .WithSqlParam("RunEveryDay", DbType.Int16, schedule.RunEveryDay)
                        .WithSqlParam("RunEveryOccursOnce", DbType.Int32, (int)schedule.RunEveryOccursOnce)
                        .WithSqlParam("RunEveryOccursOnceAt", DbType.DateTime, schedule.RunEveryOccursOnceAt)
                        .WithSqlParam("RunEveryOccursEveryTimePeriod", DbType.Int16, schedule.RunEveryOccursEveryTimePeriod)
                        .WithSqlParam("RunEveryOccursEveryStartAt", DbType.DateTime, schedule.RunEveryOccursEveryStartAt)
                        .WithSqlParam("RunEveryOccursEveryEndAt", DbType.DateTime, schedule.RunEveryOccursEveryEndAt)
                        .WithSqlParam("Notification", DbType.String, schedule.Notification);
                    schedule.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Schedules_Add {schedule.ToJson()}");
                    return schedule;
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

        /// <summary>Runs Schedules_Add.</summary>
        public async Task<Schedule> Schedules_AddAsync(Schedule schedule, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<Schedule>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Schedules_Add")
                        .WithSqlParam("TenantID", DbType.Int32, schedule.TenantID)
                        .WithSqlParam("ScheduleTypeID", DbType.Int32, (int)schedule.ScheduleTypeID)
                        .WithSqlParam("Enabled", DbType.Boolean, schedule.Enabled)
                        .WithSqlParam("TimeZone", DbType.String, schedule.TimeZone)
                        .WithSqlParam("RunOnce", DbType.Boolean, schedule.RunOnce)
                        .WithSqlParam("RunOnceOn", DbType.DateTime, schedule.RunOnceOn)
                        .WithSqlParam("DeleteOnSuccess", DbType.Boolean, schedule.DeleteOnSuccess)
                        .WithSqlParam("RunEveryStartDate", DbType.DateTime, schedule.RunEveryStartDate)
                        .WithSqlParam("RunEveryEndDate", DbType.DateTime, schedule.RunEveryEndDate)
                        .WithSqlParam("RecurrenceType", DbType.Int32, (int)schedule.RecurrenceType)
                        .WithSqlParam("RecurrenceOnDay", DbType.Int32, (int)schedule.RecurrenceOnDay)
                        .WithSqlParam("DayOfWeek", DbType.Int32, (int)schedule.DayOfWeek)
                        .WithSqlParam("Month", DbType.Int32, (int)schedule.Month)
                        .WithSqlParam("RunEveryDayOfMonth", DbType.Int16, schedule.RunEveryDayOfMonth)
                        .WithSqlParam("RunEveryDay", DbType.Int16, schedule.RunEveryDay)
                        .WithSqlParam("RunEveryOccursOnce", DbType.Int32, (int)schedule.RunEveryOccursOnce)
                        .WithSqlParam("RunEveryOccursOnceAt", DbType.DateTime, schedule.RunEveryOccursOnceAt)
                        .WithSqlParam("RunEveryOccursEveryTimePeriod", DbType.Int16, schedule.RunEveryOccursEveryTimePeriod)
                        .WithSqlParam("RunEveryOccursEveryStartAt", DbType.DateTime, schedule.RunEveryOccursEveryStartAt)
                        .WithSqlParam("RunEveryOccursEveryEndAt", DbType.DateTime, schedule.RunEveryOccursEveryEndAt)
                        .WithSqlParam("Notification", DbType.String, schedule.Notification);
                    schedule.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Schedules_Add {schedule.ToJson()}");
                    return schedule;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Schedules_Delete.</summary>
        public void Schedules_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Schedules_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Schedules_Delete @ID={ID}");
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

        /// <summary>Runs Schedules_Delete.</summary>
        public async Task Schedules_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Schedules_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Schedules_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Schedules_GetList.</summary>
        public IList<Schedule> Schedules_GetList(int? ID = default, int? OperatorID = default, GalleLin.Common.ScheduleTaskType? ScheduleTypeID = default, bool? OnlyNonGrouped = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<Schedule>>(this, () =>
                {
                    IList<Schedule>? result = null;
                    command ??= this.LoadStoredProc("Schedules_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ScheduleTypeID", DbType.Int32, (int?)ScheduleTypeID)
                        .WithSqlParam("OnlyNonGrouped", DbType.Boolean, OnlyNonGrouped);
                    command.ExecuteStoredProc(h => result = h.ReadToList<Schedule>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"Schedules_GetList @ID={ID}, @OperatorID={OperatorID}, @ScheduleTypeID={ScheduleTypeID}, @OnlyNonGrouped={OnlyNonGrouped}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Schedule>();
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

        /// <summary>Runs Schedules_GetList.</summary>
        public async Task<IList<Schedule>> Schedules_GetListAsync(int? ID = default, int? OperatorID = default, GalleLin.Common.ScheduleTaskType? ScheduleTypeID = default, bool? OnlyNonGrouped = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<Schedule>>(this, async () =>
                {
                    IList<Schedule>? result = null;
                    command ??= this.LoadStoredProc("Schedules_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ScheduleTypeID", DbType.Int32, (int?)ScheduleTypeID)
                        .WithSqlParam("OnlyNonGrouped", DbType.Boolean, OnlyNonGrouped);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Schedule>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Schedules_GetList @ID={ID}, @OperatorID={OperatorID}, @ScheduleTypeID={ScheduleTypeID}, @OnlyNonGrouped={OnlyNonGrouped}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Schedule>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Schedules_Update.</summary>
        public void Schedules_Update(Schedule schedule)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Schedules_Update")
                        .WithSqlParam("ID", DbType.Int32, schedule.ID)
                        .WithSqlParam("TenantID", DbType.Int32, schedule.TenantID)
                        .WithSqlParam("ScheduleTypeID", DbType.Int32, (int)schedule.ScheduleTypeID)
                        .WithSqlParam("Enabled", DbType.Boolean, schedule.Enabled)
                        .WithSqlParam("TimeZone", DbType.String, schedule.TimeZone)
                        .WithSqlParam("RunOnce", DbType.Boolean, schedule.RunOnce)
                        .WithSqlParam("RunOnceOn", DbType.DateTime, schedule.RunOnceOn)
                        .WithSqlParam("DeleteOnSuccess", DbType.Boolean, schedule.DeleteOnSuccess)
                        .WithSqlParam("RunEveryStartDate", DbType.DateTime, schedule.RunEveryStartDate)
                        .WithSqlParam("RunEveryEndDate", DbType.DateTime, schedule.RunEveryEndDate)
                        .WithSqlParam("RecurrenceType", DbType.Int32, (int)schedule.RecurrenceType)
                        .WithSqlParam("RecurrenceOnDay", DbType.Int32, (int)schedule.RecurrenceOnDay)
                        .WithSqlParam("DayOfWeek", DbType.Int32, (int)schedule.DayOfWeek)
                        .WithSqlParam("Month", DbType.Int32, (int)schedule.Month)
                        .WithSqlParam("RunEveryDayOfMonth", DbType.Int16, schedule.RunEveryDayOfMonth)
                        .WithSqlParam("RunEveryDay", DbType.Int16, schedule.RunEveryDay)
                        .WithSqlParam("RunEveryOccursOnce", DbType.Int32, (int)schedule.RunEveryOccursOnce)
                        .WithSqlParam("RunEveryOccursOnceAt", DbType.DateTime, schedule.RunEveryOccursOnceAt)
                        .WithSqlParam("RunEveryOccursEveryTimePeriod", DbType.Int16, schedule.RunEveryOccursEveryTimePeriod)
                        .WithSqlParam("RunEveryOccursEveryStartAt", DbType.DateTime, schedule.RunEveryOccursEveryStartAt)
                        .WithSqlParam("RunEveryOccursEveryEndAt", DbType.DateTime, schedule.RunEveryOccursEveryEndAt)
                        .WithSqlParam("Notification", DbType.String, schedule.Notification);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Schedules_Update {schedule.ToJson()}");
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

        /// <summary>Runs Schedules_Update.</summary>
        public async Task Schedules_UpdateAsync(Schedule schedule, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Schedules_Update")
                        .WithSqlParam("ID", DbType.Int32, schedule.ID)
                        .WithSqlParam("TenantID", DbType.Int32, schedule.TenantID)
                        .WithSqlParam("ScheduleTypeID", DbType.Int32, (int)schedule.ScheduleTypeID)
                        .WithSqlParam("Enabled", DbType.Boolean, schedule.Enabled)
                        .WithSqlParam("TimeZone", DbType.String, schedule.TimeZone)
                        .WithSqlParam("RunOnce", DbType.Boolean, schedule.RunOnce)
                        .WithSqlParam("RunOnceOn", DbType.DateTime, schedule.RunOnceOn)
                        .WithSqlParam("DeleteOnSuccess", DbType.Boolean, schedule.DeleteOnSuccess)
                        .WithSqlParam("RunEveryStartDate", DbType.DateTime, schedule.RunEveryStartDate)
                        .WithSqlParam("RunEveryEndDate", DbType.DateTime, schedule.RunEveryEndDate)
                        .WithSqlParam("RecurrenceType", DbType.Int32, (int)schedule.RecurrenceType)
                        .WithSqlParam("RecurrenceOnDay", DbType.Int32, (int)schedule.RecurrenceOnDay)
                        .WithSqlParam("DayOfWeek", DbType.Int32, (int)schedule.DayOfWeek)
                        .WithSqlParam("Month", DbType.Int32, (int)schedule.Month)
                        .WithSqlParam("RunEveryDayOfMonth", DbType.Int16, schedule.RunEveryDayOfMonth)
                        .WithSqlParam("RunEveryDay", DbType.Int16, schedule.RunEveryDay)
                        .WithSqlParam("RunEveryOccursOnce", DbType.Int32, (int)schedule.RunEveryOccursOnce)
                        .WithSqlParam("RunEveryOccursOnceAt", DbType.DateTime, schedule.RunEveryOccursOnceAt)
                        .WithSqlParam("RunEveryOccursEveryTimePeriod", DbType.Int16, schedule.RunEveryOccursEveryTimePeriod)
                        .WithSqlParam("RunEveryOccursEveryStartAt", DbType.DateTime, schedule.RunEveryOccursEveryStartAt)
                        .WithSqlParam("RunEveryOccursEveryEndAt", DbType.DateTime, schedule.RunEveryOccursEveryEndAt)
                        .WithSqlParam("Notification", DbType.String, schedule.Notification);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Schedules_Update {schedule.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Schedules_ValidateName.</summary>
        public bool Schedules_ValidateName(string Name, int? ID = default, GalleLin.Common.ScheduleTaskType? ScheduleType = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("Schedules_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("ScheduleType", DbType.Int32, (int?)ScheduleType);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Schedules_ValidateName @Name={Name}, @ID={ID}, @ScheduleType={ScheduleType} {result}");
                    return result;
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

        /// <summary>Runs Schedules_ValidateName.</summary>
        public async Task<bool> Schedules_ValidateNameAsync(string Name, int? ID = default, GalleLin.Common.ScheduleTaskType? ScheduleType = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Schedules_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("ScheduleType", DbType.Int32, (int?)ScheduleType);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Schedules_ValidateName @Name={Name}, @ID={ID}, @ScheduleType={ScheduleType} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SchedulesGrouped_Add.</summary>
        public ScheduleGrouped SchedulesGrouped_Add(ScheduleGrouped schedule)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<ScheduleGrouped>(this, () =>
                {
                    command ??= this.LoadStoredProc("SchedulesGrouped_Add")
                        .WithSqlParam("Name", DbType.String, schedule.Name)
                        .WithSqlParam("StartScheduleID", DbType.Int32, schedule.StartScheduleID)
                        .WithSqlParam("EndScheduleID", DbType.Int32, schedule.EndScheduleID);
                    schedule.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"SchedulesGrouped_Add {schedule.ToJson()}");
                    return schedule;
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

        /// <summary>Runs SchedulesGrouped_Add.</summary>
        public async Task<ScheduleGrouped> SchedulesGrouped_AddAsync(ScheduleGrouped schedule, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<ScheduleGrouped>(this, async () =>
                {
                    command ??= this.LoadStoredProc("SchedulesGrouped_Add")
                        .WithSqlParam("Name", DbType.String, schedule.Name)
                        .WithSqlParam("StartScheduleID", DbType.Int32, schedule.StartScheduleID)
                        .WithSqlParam("EndScheduleID", DbType.Int32, schedule.EndScheduleID);
                    schedule.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"SchedulesGrouped_Add {schedule.ToJson()}");
                    return schedule;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SchedulesGrouped_Delete.</summary>
        public void SchedulesGrouped_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("SchedulesGrouped_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"SchedulesGrouped_Delete @ID={ID}");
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

        /// <summary>Runs SchedulesGrouped_Delete.</summary>
        public async Task SchedulesGrouped_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("SchedulesGrouped_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"SchedulesGrouped_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SchedulesGrouped_GetList.</summary>
        public IList<ScheduleGrouped> SchedulesGrouped_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<ScheduleGrouped>>(this, () =>
                {
                    IList<ScheduleGrouped>? result = null;
                    command ??= this.LoadStoredProc("SchedulesGrouped_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<ScheduleGrouped>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"SchedulesGrouped_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ScheduleGrouped>();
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

        /// <summary>Runs SchedulesGrouped_GetList.</summary>
        public async Task<IList<ScheduleGrouped>> SchedulesGrouped_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ScheduleGrouped>>(this, async () =>
                {
                    IList<ScheduleGrouped>? result = null;
                    command ??= this.LoadStoredProc("SchedulesGrouped_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<ScheduleGrouped>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"SchedulesGrouped_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ScheduleGrouped>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SchedulesGrouped_Update.</summary>
        public void SchedulesGrouped_Update(ScheduleGrouped schedule)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("SchedulesGrouped_Update")
                        .WithSqlParam("ID", DbType.Int32, schedule.ID)
                        .WithSqlParam("Name", DbType.String, schedule.Name)
                        .WithSqlParam("StartScheduleID", DbType.Int32, schedule.StartScheduleID)
                        .WithSqlParam("EndScheduleID", DbType.Int32, schedule.EndScheduleID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"SchedulesGrouped_Update {schedule.ToJson()}");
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

        /// <summary>Runs SchedulesGrouped_Update.</summary>
        public async Task SchedulesGrouped_UpdateAsync(ScheduleGrouped schedule, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("SchedulesGrouped_Update")
                        .WithSqlParam("ID", DbType.Int32, schedule.ID)
                        .WithSqlParam("Name", DbType.String, schedule.Name)
                        .WithSqlParam("StartScheduleID", DbType.Int32, schedule.StartScheduleID)
                        .WithSqlParam("EndScheduleID", DbType.Int32, schedule.EndScheduleID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"SchedulesGrouped_Update {schedule.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs SchedulesGrouped_ValidateName.</summary>
        public bool SchedulesGrouped_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("SchedulesGrouped_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"SchedulesGrouped_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs SchedulesGrouped_ValidateName.</summary>
        public async Task<bool> SchedulesGrouped_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("SchedulesGrouped_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"SchedulesGrouped_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs TimePeriodItems_Add.</summary>
        public TimePeriodItem TimePeriodItems_Add(TimePeriodItem item)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<TimePeriodItem>(this, () =>
                {
                    command ??= this.LoadStoredProc("TimePeriodItems_Add")
                        .WithSqlParam("TimePeriodID", DbType.Int32, item.TimePeriodID)
                        .WithSqlParam("TimeFrom", DbType.DateTime, item.TimeFrom)
                        .WithSqlParam("TimeTo", DbType.DateTime, item.TimeTo)
                        .WithSqlParam("AllDay", DbType.Boolean, item.AllDay)
                        .WithSqlParam("AllHolidays", DbType.Boolean, item.AllHolidays);
                    item.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"TimePeriodItems_Add {item.ToJson()}");
                    return item;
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

        /// <summary>Runs TimePeriodItems_Add.</summary>
        public async Task<TimePeriodItem> TimePeriodItems_AddAsync(TimePeriodItem item, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<TimePeriodItem>(this, async () =>
                {
                    command ??= this.LoadStoredProc("TimePeriodItems_Add")
                        .WithSqlParam("TimePeriodID", DbType.Int32, item.TimePeriodID)
                        .WithSqlParam("TimeFrom", DbType.DateTime, item.TimeFrom)
                        .WithSqlParam("TimeTo", DbType.DateTime, item.TimeTo)
                        .WithSqlParam("AllDay", DbType.Boolean, item.AllDay)
                        .WithSqlParam("AllHolidays", DbType.Boolean, item.AllHolidays);
                    item.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"TimePeriodItems_Add {item.ToJson()}");
                    return item;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs TimePeriodItems_Delete.</summary>
        public void TimePeriodItems_Delete(int TimePeriodID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("TimePeriodItems_Delete")
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"TimePeriodItems_Delete @TimePeriodID={TimePeriodID}");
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

        /// <summary>Runs TimePeriodItems_Delete.</summary>
        public async Task TimePeriodItems_DeleteAsync(int TimePeriodID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("TimePeriodItems_Delete")
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"TimePeriodItems_Delete @TimePeriodID={TimePeriodID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs TimePeriodItems_GetList.</summary>
        public IList<TimePeriodItem> TimePeriodItems_GetList(int? TimePeriodID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<TimePeriodItem>>(this, () =>
                {
                    IList<TimePeriodItem>? result = null;
                    command ??= this.LoadStoredProc("TimePeriodItems_GetList")
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<TimePeriodItem>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"TimePeriodItems_GetList @TimePeriodID={TimePeriodID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<TimePeriodItem>();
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

        /// <summary>Runs TimePeriodItems_GetList.</summary>
        public async Task<IList<TimePeriodItem>> TimePeriodItems_GetListAsync(int? TimePeriodID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<TimePeriodItem>>(this, async () =>
                {
                    IList<TimePeriodItem>? result = null;
                    command ??= this.LoadStoredProc("TimePeriodItems_GetList")
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<TimePeriodItem>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"TimePeriodItems_GetList @TimePeriodID={TimePeriodID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<TimePeriodItem>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs TimePeriodItems_Update.</summary>
        public void TimePeriodItems_Update(TimePeriodItem item)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("TimePeriodItems_Update")
                        .WithSqlParam("ID", DbType.Int32, item.ID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, item.TimePeriodID)
                        .WithSqlParam("TimeFrom", DbType.DateTime, item.TimeFrom)
                        .WithSqlParam("TimeTo", DbType.DateTime, item.TimeTo)
                        .WithSqlParam("AllDay", DbType.Boolean, item.AllDay)
                        .WithSqlParam("AllHolidays", DbType.Boolean, item.AllHolidays);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"TimePeriodItems_Update {item.ToJson()}");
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

        /// <summary>Runs TimePeriodItems_Update.</summary>
        public async Task TimePeriodItems_UpdateAsync(TimePeriodItem item, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("TimePeriodItems_Update")
                        .WithSqlParam("ID", DbType.Int32, item.ID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, item.TimePeriodID)
                        .WithSqlParam("TimeFrom", DbType.DateTime, item.TimeFrom)
                        .WithSqlParam("TimeTo", DbType.DateTime, item.TimeTo)
                        .WithSqlParam("AllDay", DbType.Boolean, item.AllDay)
                        .WithSqlParam("AllHolidays", DbType.Boolean, item.AllHolidays);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"TimePeriodItems_Update {item.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs TimePeriods_Add.</summary>
        public TimePeriod TimePeriods_Add(TimePeriod timePeriod)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<TimePeriod>(this, () =>
                {
                    command ??= this.LoadStoredProc("TimePeriods_Add")
                        .WithSqlParam("Name", DbType.String, timePeriod.Name)
                        .WithSqlParam("Description", DbType.String, timePeriod.Description)
                        .WithSqlParam("IsEnabled", DbType.Boolean, timePeriod.IsEnabled);
                    timePeriod.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"TimePeriods_Add {timePeriod.ToJson()}");
                    return timePeriod;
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

        /// <summary>Runs TimePeriods_Add.</summary>
        public async Task<TimePeriod> TimePeriods_AddAsync(TimePeriod timePeriod, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<TimePeriod>(this, async () =>
                {
                    command ??= this.LoadStoredProc("TimePeriods_Add")
                        .WithSqlParam("Name", DbType.String, timePeriod.Name)
                        .WithSqlParam("Description", DbType.String, timePeriod.Description)
                        .WithSqlParam("IsEnabled", DbType.Boolean, timePeriod.IsEnabled);
                    timePeriod.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"TimePeriods_Add {timePeriod.ToJson()}");
                    return timePeriod;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs TimePeriods_Delete.</summary>
        public void TimePeriods_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("TimePeriods_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"TimePeriods_Delete @ID={ID}");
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

        /// <summary>Runs TimePeriods_Delete.</summary>
        public async Task TimePeriods_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("TimePeriods_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"TimePeriods_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs TimePeriod_CheckDeleteFromTenant.</summary>
        public IList<string> TimePeriod_CheckDeleteFromTenant(int TenantID, int TimePeriodID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("TimePeriod_CheckDeleteFromTenant")
                        .WithSqlParam("TenantID", DbType.Int32, TenantID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"TimePeriod_CheckDeleteFromTenant @TenantID={TenantID}, @TimePeriodID={TimePeriodID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs TimePeriod_CheckDeleteFromTenant.</summary>
        public async Task<IList<string>> TimePeriod_CheckDeleteFromTenantAsync(int TenantID, int TimePeriodID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("TimePeriod_CheckDeleteFromTenant")
                        .WithSqlParam("TenantID", DbType.Int32, TenantID)
                        .WithSqlParam("TimePeriodID", DbType.Int32, TimePeriodID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"TimePeriod_CheckDeleteFromTenant @TenantID={TenantID}, @TimePeriodID={TimePeriodID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardControllers_GetList.</summary>
        public IList<VingCardController> VingCardControllers_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<VingCardController>>(this, () =>
                {
                    IList<VingCardController>? result = null;
                    command ??= this.LoadStoredProc("VingCardControllers_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<VingCardController>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"VingCardControllers_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VingCardController>();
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

        /// <summary>Runs VingCardControllers_GetList.</summary>
        public async Task<IList<VingCardController>> VingCardControllers_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<VingCardController>>(this, async () =>
                {
                    IList<VingCardController>? result = null;
                    command ??= this.LoadStoredProc("VingCardControllers_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<VingCardController>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardControllers_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VingCardController>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardControllers_Update.</summary>
        public void VingCardControllers_Update(VingCardController controller)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardControllers_Update")
                        .WithSqlParam("ID", DbType.Int32, controller.ID)
                        .WithSqlParam("Name", DbType.String, controller.Name)
                        .WithSqlParam("Description", DbType.String, controller.Description)
                        .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                        .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                        .WithSqlParam("IPAddress", DbType.String, controller.IPAddress)
                        .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                        .WithSqlParam("PollingTime", DbType.Byte, controller.PollingTime)
                        .WithSqlParam("Login", DbType.String, controller.Login)
                        .WithSqlParam("Password", DbType.String, controller.Password);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VingCardControllers_Update {controller.ToJson()}");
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

        /// <summary>Runs VingCardControllers_Update.</summary>
        public async Task VingCardControllers_UpdateAsync(VingCardController controller, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardControllers_Update")
                        .WithSqlParam("ID", DbType.Int32, controller.ID)
                        .WithSqlParam("Name", DbType.String, controller.Name)
                        .WithSqlParam("Description", DbType.String, controller.Description)
                        .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                        .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                        .WithSqlParam("IPAddress", DbType.String, controller.IPAddress)
                        .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                        .WithSqlParam("PollingTime", DbType.Byte, controller.PollingTime)
                        .WithSqlParam("Login", DbType.String, controller.Login)
                        .WithSqlParam("Password", DbType.String, controller.Password);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardControllers_Update {controller.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardControllers_ValidateName.</summary>
        public bool VingCardControllers_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardControllers_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"VingCardControllers_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs VingCardControllers_ValidateName.</summary>
        public async Task<bool> VingCardControllers_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardControllers_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"VingCardControllers_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardDoors_Add.</summary>
        public async Task<VingCardDoor> VingCardDoors_AddAsync(VingCardDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<VingCardDoor>(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardDoors_Add")
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("VingCardID", DbType.String, door.VingCardID);
                    door.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"VingCardDoors_Add {door.ToJson()}");
                    return door;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardDoors_Delete.</summary>
        public void VingCardDoors_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardDoors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VingCardDoors_Delete @ID={ID}");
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

        /// <summary>Runs VingCardDoors_Delete.</summary>
        public async Task VingCardDoors_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardDoors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardDoors_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardDoors_GetList.</summary>
        public IList<VingCardDoor> VingCardDoors_GetList(int? ID = default, int? OperatorID = default, int? ControllerID = default, string? VingCardID = default, string? Name = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<VingCardDoor>>(this, () =>
                {
                    IList<VingCardDoor>? result = null;
                    command ??= this.LoadStoredProc("VingCardDoors_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("VingCardID", DbType.String, VingCardID)
                        .WithSqlParam("Name", DbType.String, Name);
                    command.ExecuteStoredProc(h => result = h.ReadToList<VingCardDoor>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"VingCardDoors_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}, @VingCardID={VingCardID}, @Name={Name}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VingCardDoor>();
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

        /// <summary>Runs VingCardDoors_GetList.</summary>
        public async Task<IList<VingCardDoor>> VingCardDoors_GetListAsync(int? ID = default, int? OperatorID = default, int? ControllerID = default, string? VingCardID = default, string? Name = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<VingCardDoor>>(this, async () =>
                {
                    IList<VingCardDoor>? result = null;
                    command ??= this.LoadStoredProc("VingCardDoors_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("VingCardID", DbType.String, VingCardID)
                        .WithSqlParam("Name", DbType.String, Name);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<VingCardDoor>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardDoors_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}, @VingCardID={VingCardID}, @Name={Name}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VingCardDoor>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardDoors_GetListForAccessLevel.</summary>
        public IList<ObjectForAccessLevel> VingCardDoors_GetListForAccessLevel(int? OperatorID = default, int? AltTenantID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<ObjectForAccessLevel>>(this, () =>
                {
                    IList<ObjectForAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("VingCardDoors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<ObjectForAccessLevel>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"VingCardDoors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenantID={AltTenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ObjectForAccessLevel>();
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

        /// <summary>Runs VingCardDoors_GetListForAccessLevel.</summary>
        public async Task<IList<ObjectForAccessLevel>> VingCardDoors_GetListForAccessLevelAsync(int? OperatorID = default, int? AltTenantID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<ObjectForAccessLevel>>(this, async () =>
                {
                    IList<ObjectForAccessLevel>? result = null;
                    command ??= this.LoadStoredProc("VingCardDoors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<ObjectForAccessLevel>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardDoors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenantID={AltTenantID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ObjectForAccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardDoors_Update.</summary>
        public void VingCardDoors_Update(VingCardDoor door)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardDoors_Update")
                        .WithSqlParam("ID", DbType.Int32, door.ID)
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("VingCardID", DbType.String, door.VingCardID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VingCardDoors_Update {door.ToJson()}");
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

        /// <summary>Runs VingCardDoors_Update.</summary>
        public async Task VingCardDoors_UpdateAsync(VingCardDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardDoors_Update")
                        .WithSqlParam("ID", DbType.Int32, door.ID)
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("VingCardID", DbType.String, door.VingCardID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardDoors_Update {door.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardDoors_ValidateName.</summary>
        public bool VingCardDoors_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardDoors_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"VingCardDoors_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs VingCardDoors_ValidateName.</summary>
        public async Task<bool> VingCardDoors_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardDoors_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"VingCardDoors_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardEncoders_GetList.</summary>
        public IList<VingCardEncoder> VingCardEncoders_GetList(int? ControllerID = default, int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<VingCardEncoder>>(this, () =>
                {
                    IList<VingCardEncoder>? result = null;
                    command ??= this.LoadStoredProc("VingCardEncoders_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<VingCardEncoder>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"VingCardEncoders_GetList @ControllerID={ControllerID}, @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VingCardEncoder>();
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

        /// <summary>Runs VingCardEncoders_GetList.</summary>
        public async Task<IList<VingCardEncoder>> VingCardEncoders_GetListAsync(int? ControllerID = default, int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<VingCardEncoder>>(this, async () =>
                {
                    IList<VingCardEncoder>? result = null;
                    command ??= this.LoadStoredProc("VingCardEncoders_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<VingCardEncoder>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardEncoders_GetList @ControllerID={ControllerID}, @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VingCardEncoder>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardEncoders_AddOrUpdate.</summary>
        public void VingCardEncoders_AddOrUpdate(int ControllerID, string Name, DateTime DateUpdate)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardEncoders_AddOrUpdate")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("DateUpdate", DbType.DateTime, DateUpdate);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VingCardEncoders_AddOrUpdate @ControllerID={ControllerID}, @Name={Name}, @DateUpdate={DateUpdate}");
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

        /// <summary>Runs VingCardEncoders_AddOrUpdate.</summary>
        public async Task VingCardEncoders_AddOrUpdateAsync(int ControllerID, string Name, DateTime DateUpdate, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardEncoders_AddOrUpdate")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("DateUpdate", DbType.DateTime, DateUpdate);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardEncoders_AddOrUpdate @ControllerID={ControllerID}, @Name={Name}, @DateUpdate={DateUpdate}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardEncoders_Delete.</summary>
        public void VingCardEncoders_Delete(int ControllerID, string Name, DateTime DateUpdate)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardEncoders_Delete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("DateUpdate", DbType.DateTime, DateUpdate);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VingCardEncoders_Delete @ControllerID={ControllerID}, @Name={Name}, @DateUpdate={DateUpdate}");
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

        /// <summary>Runs VingCardEncoders_Delete.</summary>
        public async Task VingCardEncoders_DeleteAsync(int ControllerID, string Name, DateTime DateUpdate, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardEncoders_Delete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("DateUpdate", DbType.DateTime, DateUpdate);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardEncoders_Delete @ControllerID={ControllerID}, @Name={Name}, @DateUpdate={DateUpdate}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardLastAlarmTime_AddOrUpdate.</summary>
        public void VingCardLastAlarmTime_AddOrUpdate(int ControllerID, DateTime DateTime)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardLastAlarmTime_AddOrUpdate")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("DateTime", DbType.DateTime, DateTime);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VingCardLastAlarmTime_AddOrUpdate @ControllerID={ControllerID}, @DateTime={DateTime}");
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

        /// <summary>Runs VingCardLastAlarmTime_AddOrUpdate.</summary>
        public async Task VingCardLastAlarmTime_AddOrUpdateAsync(int ControllerID, DateTime DateTime, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardLastAlarmTime_AddOrUpdate")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("DateTime", DbType.DateTime, DateTime);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardLastAlarmTime_AddOrUpdate @ControllerID={ControllerID}, @DateTime={DateTime}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardLastAlarmTime_GetList.</summary>
        public DateTime? VingCardLastAlarmTime_GetList(int ControllerID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<DateTime?>(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardLastAlarmTime_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    var scalar = command.ExecuteScalar();
                    DateTime? result = scalar == null || scalar == DBNull.Value ? null : Convert.ToDateTime(scalar);
                    logger.LogDebug($"VingCardLastAlarmTime_GetList @ControllerID={ControllerID} {result}");
                    return result;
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

        /// <summary>Runs VingCardLastAlarmTime_GetList.</summary>
        public async Task<DateTime?> VingCardLastAlarmTime_GetListAsync(int ControllerID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DateTime?>(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardLastAlarmTime_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    var scalar = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    DateTime? result = scalar == null || scalar == DBNull.Value ? null : Convert.ToDateTime(scalar);
                    logger.LogDebug($"VingCardLastAlarmTime_GetList @ControllerID={ControllerID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardsMap_GetList.</summary>
        public IList<VingCardMap> VingCardsMap_GetList(int ControllerID, short DownloadMode = 0, int? CardID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<VingCardMap>>(this, () =>
                {
                    IList<VingCardMap>? result = null;
                    command ??= this.LoadStoredProc("VingCardsMap_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("DownloadMode", DbType.Int16, DownloadMode)
                        .WithSqlParam("CardID", DbType.Int32, CardID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<VingCardMap>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"VingCardsMap_GetList @ControllerID={ControllerID}, @DownloadMode={DownloadMode}, @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VingCardMap>();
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

        /// <summary>Runs VingCardsMap_GetList.</summary>
        public async Task<IList<VingCardMap>> VingCardsMap_GetListAsync(int ControllerID, short DownloadMode = 0, int? CardID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<VingCardMap>>(this, async () =>
                {
                    IList<VingCardMap>? result = null;
                    command ??= this.LoadStoredProc("VingCardsMap_GetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("DownloadMode", DbType.Int16, DownloadMode)
                        .WithSqlParam("CardID", DbType.Int32, CardID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<VingCardMap>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardsMap_GetList @ControllerID={ControllerID}, @DownloadMode={DownloadMode}, @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VingCardMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardsMap_AddOrUpdate.</summary>
        public void VingCardsMap_AddOrUpdate(int ControllerID, int VingID, int CardID, string SerialNo)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardsMap_AddOrUpdate")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("VingID", DbType.Int32, VingID)
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("SerialNo", DbType.String, SerialNo);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VingCardsMap_AddOrUpdate @ControllerID={ControllerID}, @VingID={VingID}, @CardID={CardID}, @SerialNo={SerialNo}");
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

        /// <summary>Runs VingCardsMap_AddOrUpdate.</summary>
        public async Task VingCardsMap_AddOrUpdateAsync(int ControllerID, int VingID, int CardID, string SerialNo, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardsMap_AddOrUpdate")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("VingID", DbType.Int32, VingID)
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("SerialNo", DbType.String, SerialNo);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardsMap_AddOrUpdate @ControllerID={ControllerID}, @VingID={VingID}, @CardID={CardID}, @SerialNo={SerialNo}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VingCardsMap_Delete.</summary>
        public void VingCardsMap_Delete(int ControllerID, int VingCardID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VingCardsMap_Delete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("VingCardID", DbType.Int32, VingCardID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VingCardsMap_Delete @ControllerID={ControllerID}, @VingCardID={VingCardID}");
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

        /// <summary>Runs VingCardsMap_Delete.</summary>
        public async Task VingCardsMap_DeleteAsync(int ControllerID, int VingCardID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VingCardsMap_Delete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("VingCardID", DbType.Int32, VingCardID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VingCardsMap_Delete @ControllerID={ControllerID}, @VingCardID={VingCardID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DashboardCards_Total_GetList.</summary>
        public IList<DashboardCardsTotal> DashboardCards_Total_GetList(int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<DashboardCardsTotal>>(this, () =>
                {
                    IList<DashboardCardsTotal>? result = null;
                    command ??= this.LoadStoredProc("DashboardCards_Total_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<DashboardCardsTotal>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DashboardCards_Total_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DashboardCardsTotal>();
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

        /// <summary>Runs DashboardCards_Total_GetList.</summary>
        public async Task<IList<DashboardCardsTotal>> DashboardCards_Total_GetListAsync(int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DashboardCardsTotal>>(this, async () =>
                {
                    IList<DashboardCardsTotal>? result = null;
                    command ??= this.LoadStoredProc("DashboardCards_Total_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DashboardCardsTotal>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DashboardCards_Total_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DashboardCardsTotal>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DashboardCards_Update.</summary>
        public void DashboardCards_Update(int ObjectID, GalleLin.Common.ObjectType ObjectTypeID, int HardwareCards, int DatabaseCards)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DashboardCards_Update")
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)ObjectTypeID)
                        .WithSqlParam("HardwareCards", DbType.Int32, HardwareCards)
                        .WithSqlParam("DatabaseCards", DbType.Int32, DatabaseCards);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DashboardCards_Update @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}, @HardwareCards={HardwareCards}, @DatabaseCards={DatabaseCards}");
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

        /// <summary>Runs DashboardCards_Update.</summary>
        public async Task DashboardCards_UpdateAsync(int ObjectID, GalleLin.Common.ObjectType ObjectTypeID, int HardwareCards, int DatabaseCards, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DashboardCards_Update")
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("ObjectTypeID", DbType.Int32, (int)ObjectTypeID)
                        .WithSqlParam("HardwareCards", DbType.Int32, HardwareCards)
                        .WithSqlParam("DatabaseCards", DbType.Int32, DatabaseCards);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DashboardCards_Update @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}, @HardwareCards={HardwareCards}, @DatabaseCards={DatabaseCards}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs HotCommandGroups_Add.</summary>
        public HotCommandGroup HotCommandGroups_Add(HotCommandGroup HotCommandGroup)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<HotCommandGroup>(this, () =>
                {
                    command ??= this.LoadStoredProc("HotCommandGroups_Add")
                        .WithSqlParam("OperatorID", DbType.Int32, HotCommandGroup.OperatorID)
                        .WithSqlParam("Name", DbType.String, HotCommandGroup.Name)
                        .WithSqlParam("Description", DbType.String, HotCommandGroup.Description);
                    HotCommandGroup.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"HotCommandGroups_Add {HotCommandGroup.ToJson()}");
                    return HotCommandGroup;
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

        /// <summary>Runs HotCommandGroups_Add.</summary>
        public async Task<HotCommandGroup> HotCommandGroups_AddAsync(HotCommandGroup HotCommandGroup, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<HotCommandGroup>(this, async () =>
                {
                    command ??= this.LoadStoredProc("HotCommandGroups_Add")
                        .WithSqlParam("OperatorID", DbType.Int32, HotCommandGroup.OperatorID)
                        .WithSqlParam("Name", DbType.String, HotCommandGroup.Name)
                        .WithSqlParam("Description", DbType.String, HotCommandGroup.Description);
                    HotCommandGroup.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"HotCommandGroups_Add {HotCommandGroup.ToJson()}");
                    return HotCommandGroup;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs HotCommandGroups_Delete.</summary>
        public void HotCommandGroups_Delete(int ID, int OperatorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("HotCommandGroups_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"HotCommandGroups_Delete @ID={ID}, @OperatorID={OperatorID}");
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

        /// <summary>Runs HotCommandGroups_Delete.</summary>
        public async Task HotCommandGroups_DeleteAsync(int ID, int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("HotCommandGroups_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"HotCommandGroups_Delete @ID={ID}, @OperatorID={OperatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs HotCommandGroups_GetList.</summary>
        public IList<HotCommandGroup> HotCommandGroups_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<HotCommandGroup>>(this, () =>
                {
                    IList<HotCommandGroup>? result = null;
                    command ??= this.LoadStoredProc("HotCommandGroups_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<HotCommandGroup>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"HotCommandGroups_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<HotCommandGroup>();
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

        /// <summary>Runs HotCommandGroups_GetList.</summary>
        public async Task<IList<HotCommandGroup>> HotCommandGroups_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<HotCommandGroup>>(this, async () =>
                {
                    IList<HotCommandGroup>? result = null;
                    command ??= this.LoadStoredProc("HotCommandGroups_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<HotCommandGroup>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"HotCommandGroups_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<HotCommandGroup>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs HotCommandGroupItems_Delete.</summary>
        public void HotCommandGroupItems_Delete(int OperatorID, int GroupID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("HotCommandGroupItems_Delete")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("GroupID", DbType.Int32, GroupID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"HotCommandGroupItems_Delete @OperatorID={OperatorID}, @GroupID={GroupID}");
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

        /// <summary>Runs HotCommandGroupItems_Delete.</summary>
        public async Task HotCommandGroupItems_DeleteAsync(int OperatorID, int GroupID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("HotCommandGroupItems_Delete")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("GroupID", DbType.Int32, GroupID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"HotCommandGroupItems_Delete @OperatorID={OperatorID}, @GroupID={GroupID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmEventDefinitionHotCommands_Add.</summary>
        public void AlarmEventDefinitionHotCommands_Add(int OperatorID, int AlarmID, int HotCommandID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitionHotCommands_Add")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AlarmID", DbType.Int32, AlarmID)
                        .WithSqlParam("HotCommandID", DbType.Int32, HotCommandID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AlarmEventDefinitionHotCommands_Add @OperatorID={OperatorID}, @AlarmID={AlarmID}, @HotCommandID={HotCommandID}");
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

        /// <summary>Runs AlarmEventDefinitionHotCommands_Delete.</summary>
        public void AlarmEventDefinitionHotCommands_Delete(int OperatorID, int AlarmID, int HotCommandID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitionHotCommands_Delete")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AlarmID", DbType.Int32, AlarmID)
                        .WithSqlParam("HotCommandID", DbType.Int32, HotCommandID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"AlarmEventDefinitionHotCommands_Delete @OperatorID={OperatorID}, @AlarmID={AlarmID}, @HotCommandID={HotCommandID}");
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

        /// <summary>Runs AlarmEventDefinitionHotCommands_GetList.</summary>
        public IList<AlarmEventDefinitionHotCommand> AlarmEventDefinitionHotCommands_GetList(int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AlarmEventDefinitionHotCommand>>(this, () =>
                {
                    IList<AlarmEventDefinitionHotCommand>? result = null;
                    command ??= this.LoadStoredProc("AlarmEventDefinitionHotCommands_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AlarmEventDefinitionHotCommand>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AlarmEventDefinitionHotCommands_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AlarmEventDefinitionHotCommand>();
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

        /// <summary>Runs AlarmEventDefinitionHotCommands_GetListDetailed.</summary>
        public IList<AlarmEventDefinitionHotCommandDetailed> AlarmEventDefinitionHotCommands_GetListDetailed(int? AlarmID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<AlarmEventDefinitionHotCommandDetailed>>(this, () =>
                {
                    IList<AlarmEventDefinitionHotCommandDetailed>? result = null;
                    command ??= this.LoadStoredProc("AlarmEventDefinitionHotCommands_GetListDetailed")
                        .WithSqlParam("AlarmID", DbType.Int32, AlarmID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<AlarmEventDefinitionHotCommandDetailed>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"AlarmEventDefinitionHotCommands_GetListDetailed @AlarmID={AlarmID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AlarmEventDefinitionHotCommandDetailed>();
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

        /// <summary>Runs AlarmEventDefinitionHotCommands_Add.</summary>
        public async Task AlarmEventDefinitionHotCommands_AddAsync(int OperatorID, int AlarmID, int HotCommandID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitionHotCommands_Add")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AlarmID", DbType.Int32, AlarmID)
                        .WithSqlParam("HotCommandID", DbType.Int32, HotCommandID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmEventDefinitionHotCommands_Add @OperatorID={OperatorID}, @AlarmID={AlarmID}, @HotCommandID={HotCommandID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmEventDefinitionHotCommands_Delete.</summary>
        public async Task AlarmEventDefinitionHotCommands_DeleteAsync(int OperatorID, int AlarmID, int HotCommandID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmEventDefinitionHotCommands_Delete")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("AlarmID", DbType.Int32, AlarmID)
                        .WithSqlParam("HotCommandID", DbType.Int32, HotCommandID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmEventDefinitionHotCommands_Delete @OperatorID={OperatorID}, @AlarmID={AlarmID}, @HotCommandID={HotCommandID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmEventDefinitionHotCommands_GetList.</summary>
        public async Task<IList<AlarmEventDefinitionHotCommand>> AlarmEventDefinitionHotCommands_GetListAsync(int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AlarmEventDefinitionHotCommand>>(this, async () =>
                {
                    IList<AlarmEventDefinitionHotCommand>? result = null;
                    command ??= this.LoadStoredProc("AlarmEventDefinitionHotCommands_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<AlarmEventDefinitionHotCommand>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmEventDefinitionHotCommands_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AlarmEventDefinitionHotCommand>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs AlarmEventDefinitionHotCommands_GetListDetailed.</summary>
        public async Task<IList<AlarmEventDefinitionHotCommandDetailed>> AlarmEventDefinitionHotCommands_GetListDetailedAsync(int? AlarmID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AlarmEventDefinitionHotCommandDetailed>>(this, async () =>
                {
                    IList<AlarmEventDefinitionHotCommandDetailed>? result = null;
                    command ??= this.LoadStoredProc("AlarmEventDefinitionHotCommands_GetListDetailed")
                        .WithSqlParam("AlarmID", DbType.Int32, AlarmID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<AlarmEventDefinitionHotCommandDetailed>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmEventDefinitionHotCommands_GetListDetailed @AlarmID={AlarmID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AlarmEventDefinitionHotCommandDetailed>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VisitorsBlocked_Add.</summary>
        public VisitorBlocked VisitorsBlocked_Add(VisitorBlocked visitor)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<VisitorBlocked>(this, () =>
                {
                    command ??= this.LoadStoredProc("VisitorsBlocked_Add")
                        .WithSqlParam("FirstName", DbType.String, visitor.FirstName)
                        .WithSqlParam("LastName", DbType.String, visitor.LastName)
                        .WithSqlParam("Comment", DbType.String, visitor.Comment);
                    visitor.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"VisitorsBlocked_Add {visitor.ToJson()}");
                    return visitor;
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

        /// <summary>Runs CardholderCars_Add.</summary>
        public void CardholderCars_Add(int CardholderID, int CarID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderCars_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("CarID", DbType.Int32, CarID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderCars_Add @CardholderID={CardholderID}, @CarID={CarID}");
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

        /// <summary>Runs CardholderCars_Add.</summary>
        public async Task CardholderCars_AddAsync(int CardholderID, int CarID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderCars_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("CarID", DbType.Int32, CarID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderCars_Add @CardholderID={CardholderID}, @CarID={CarID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderCars_Delete.</summary>
        public void CardholderCars_Delete(int? CardholderID, int? CarID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("CardholderCars_Delete")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("CarID", DbType.Int32, CarID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderCars_Delete @CardholderID={CardholderID}, @CarID={CarID}");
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

        /// <summary>Runs CardholderCars_Delete.</summary>
        public async Task CardholderCars_DeleteAsync(int? CardholderID, int? CarID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("CardholderCars_Delete")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("CarID", DbType.Int32, CarID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderCars_Delete @CardholderID={CardholderID}, @CarID={CarID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs CardholderCars_GetCars.</summary>
        public IList<Car> CardholderCars_GetCars(int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<Car>>(this, () =>
                {
                    IList<Car>? result = null;
                    command ??= this.LoadStoredProc("CardholderCars_GetCars")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<Car>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"CardholderCars_GetCars @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Car>();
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

        /// <summary>Runs CardholderCars_GetCars.</summary>
        public async Task<IList<Car>> CardholderCars_GetCarsAsync(int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<Car>>(this, async () =>
                {
                    IList<Car>? result = null;
                    command ??= this.LoadStoredProc("CardholderCars_GetCars")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Car>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderCars_GetCars @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Car>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VisitorTenant_CountDays.</summary>
        public async Task<int> VisitorTenant_CountDaysAsync(int? CardholderID, int? VisitorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<int>(this, async () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenant_CountDays")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    var scalar = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"VisitorTenant_CountDays @CardholderID={CardholderID}, @VisitorID={VisitorID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VisitorTenant_CountPersons.</summary>
        public int VisitorTenant_CountPersons(int? CardholderID, int? VisitorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<int>(this, () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenant_CountPersons")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    var scalar = command.ExecuteScalar();
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"VisitorTenant_CountPersons @CardholderID={CardholderID}, @VisitorID={VisitorID} {result}");
                    return result;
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

        /// <summary>Runs VisitorTenant_CountPersons.</summary>
        public async Task<int> VisitorTenant_CountPersonsAsync(int? CardholderID, int? VisitorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<int>(this, async () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenant_CountPersons")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    var scalar = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    var result = Convert.ToInt32(scalar);
                    logger.LogDebug($"VisitorTenant_CountPersons @CardholderID={CardholderID}, @VisitorID={VisitorID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VisitorTenant_NewYearClear.</summary>
        public void VisitorTenant_NewYearClear()
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenant_NewYearClear");
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VisitorTenant_NewYearClear");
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

        /// <summary>Runs VisitorTenant_NewYearClear.</summary>
        public async Task VisitorTenant_NewYearClearAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenant_NewYearClear");
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VisitorTenant_NewYearClear");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VisitorTenants_GetList.</summary>
        public IList<VisitorTenants> VisitorTenants_GetList(int? CardholderID = default, int? VisitorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<VisitorTenants>>(this, () =>
                {
                    IList<VisitorTenants>? result = null;
                    command ??= this.LoadStoredProc("VisitorTenants_GetList")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<VisitorTenants>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"VisitorTenants_GetList @CardholderID={CardholderID}, @VisitorID={VisitorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VisitorTenants>();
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

        /// <summary>Runs VisitorTenants_GetList.</summary>
        public async Task<IList<VisitorTenants>> VisitorTenants_GetListAsync(int? CardholderID = default, int? VisitorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<VisitorTenants>>(this, async () =>
                {
                    IList<VisitorTenants>? result = null;
                    command ??= this.LoadStoredProc("VisitorTenants_GetList")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<VisitorTenants>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"VisitorTenants_GetList @CardholderID={CardholderID}, @VisitorID={VisitorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<VisitorTenants>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VisitorTenants_Delete.</summary>
        public void VisitorTenants_Delete(int? CardholderID = default, int? VisitorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenants_Delete")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VisitorTenants_Delete @CardholderID={CardholderID}, @VisitorID={VisitorID}");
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

        /// <summary>Runs VisitorTenants_Delete.</summary>
        public async Task VisitorTenants_DeleteAsync(int? CardholderID = default, int? VisitorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenants_Delete")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VisitorTenants_Delete @CardholderID={CardholderID}, @VisitorID={VisitorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VisitorTenants_Add.</summary>
        public void VisitorTenants_Add(int CardholderID, int VisitorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenants_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"VisitorTenants_Add @CardholderID={CardholderID}, @VisitorID={VisitorID}");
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

        /// <summary>Runs VisitorTenants_Add.</summary>
        public async Task VisitorTenants_AddAsync(int CardholderID, int VisitorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("VisitorTenants_Add")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"VisitorTenants_Add @CardholderID={CardholderID}, @VisitorID={VisitorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs VisitorTenant_GenerateID.</summary>
        public (long VisitorID, string VisitorPersonalNumber) VisitorTenant_GenerateID(bool? GenerateEmployeeID = false)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<(long VisitorID, string VisitorPersonalNumber)>(this, () =>
                {
                    (long VisitorID, string VisitorPersonalNumber) result = default;
                    command ??= this.LoadStoredProc("VisitorTenant_GenerateID")
                        .WithSqlParam("GenerateEmployeeID", DbType.Boolean, GenerateEmployeeID);
                    command.ExecuteStoredProc(h =>
                    {
                        if (h.Reader.Read())
                            result = (Convert.ToInt64(h.Reader["VisitorID"]), h.Reader["VisitorPersonalNumber"] as string);
                    }, CommandBehavior.SingleRow);
                    logger.LogDebug($"VisitorTenant_GenerateID @GenerateEmployeeID={GenerateEmployeeID} {result}");
                    return result;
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

        /// <summary>Runs VisitorTenant_GenerateID.</summary>
        public async Task<(long VisitorID, string VisitorPersonalNumber)> VisitorTenant_GenerateIDAsync(bool? GenerateEmployeeID = false, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<(long VisitorID, string VisitorPersonalNumber)>(this, async () =>
                {
                    (long VisitorID, string VisitorPersonalNumber) result = default;
                    command ??= this.LoadStoredProc("VisitorTenant_GenerateID")
                        .WithSqlParam("GenerateEmployeeID", DbType.Boolean, GenerateEmployeeID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        if (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result = (Convert.ToInt64(h.Reader["VisitorID"]), h.Reader["VisitorPersonalNumber"] as string);
                    }, CommandBehavior.SingleRow, ct).ConfigureAwait(false);
                    logger.LogDebug($"VisitorTenant_GenerateID @GenerateEmployeeID={GenerateEmployeeID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs EventColors_ValidateName.</summary>
        public async Task<bool> EventColors_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("EventColors_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"EventColors_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs EventColors_CheckDelete.</summary>
        public IList<string> EventColors_CheckDelete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("EventColors_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"EventColors_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs EventColors_CheckDelete.</summary>
        public async Task<IList<string>> EventColors_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("EventColors_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"EventColors_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs EventColorsDetails_GetList.</summary>
        public IList<EventColorsDetail> EventColorsDetails_GetList(int EventColorID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<EventColorsDetail>>(this, () =>
                {
                    IList<EventColorsDetail>? result = null;
                    command ??= this.LoadStoredProc("EventColorsDetails_GetList")
                        .WithSqlParam("EventColorID", DbType.Int32, EventColorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<EventColorsDetail>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"EventColorsDetails_GetList @EventColorID={EventColorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<EventColorsDetail>();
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

        /// <summary>Runs EventColorsDetails_GetList.</summary>
        public async Task<IList<EventColorsDetail>> EventColorsDetails_GetListAsync(int EventColorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<EventColorsDetail>>(this, async () =>
                {
                    IList<EventColorsDetail>? result = null;
                    command ??= this.LoadStoredProc("EventColorsDetails_GetList")
                        .WithSqlParam("EventColorID", DbType.Int32, EventColorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<EventColorsDetail>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"EventColorsDetails_GetList @EventColorID={EventColorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<EventColorsDetail>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs EventColorsDetails_Update.</summary>
        public void EventColorsDetails_Update(int EventColorID, EventColorsDetail model)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("EventColorsDetails_Update")
                        .WithSqlParam("EventColorID", DbType.Int32, EventColorID)
                        .WithSqlParam("EventTypeID", DbType.Int16, model.EventTypeID)
                        .WithSqlParam("BackgroundColor", DbType.Int32, model.BackgroundColor)
                        .WithSqlParam("ForegroundColor", DbType.Int32, model.ForegroundColor);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"EventColorsDetails_Update @EventColorID={EventColorID}, {model.ToJson()}");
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

        /// <summary>Runs EventColorsDetails_Update.</summary>
        public async Task EventColorsDetails_UpdateAsync(int EventColorID, EventColorsDetail model, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("EventColorsDetails_Update")
                        .WithSqlParam("EventColorID", DbType.Int32, EventColorID)
                        .WithSqlParam("EventTypeID", DbType.Int16, model.EventTypeID)
                        .WithSqlParam("BackgroundColor", DbType.Int32, model.BackgroundColor)
                        .WithSqlParam("ForegroundColor", DbType.Int32, model.ForegroundColor);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"EventColorsDetails_Update @EventColorID={EventColorID}, {model.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Intercom2N_GetCardholdersDownload_Alter.</summary>
        public void Intercom2N_GetCardholdersDownload_Alter(string Select, string Where, string PbxField, int CardholderCustomDataID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_GetCardholdersDownload_Alter")
                        .WithSqlParam("Select", DbType.String, Select)
                        .WithSqlParam("Where", DbType.String, Where)
                        .WithSqlParam("PbxField", DbType.String, PbxField)
                        .WithSqlParam("CardholderCustomDataID", DbType.Int32, CardholderCustomDataID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Intercom2N_GetCardholdersDownload_Alter @Select={Select}, @Where={Where}, @PbxField={PbxField}, @CardholderCustomDataID={CardholderCustomDataID}");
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

        /// <summary>Runs Intercom2N_GetCardholdersDownload_Alter.</summary>
        public async Task Intercom2N_GetCardholdersDownload_AlterAsync(string Select, string Where, string PbxField, int CardholderCustomDataID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_GetCardholdersDownload_Alter")
                        .WithSqlParam("Select", DbType.String, Select)
                        .WithSqlParam("Where", DbType.String, Where)
                        .WithSqlParam("PbxField", DbType.String, PbxField)
                        .WithSqlParam("CardholderCustomDataID", DbType.Int32, CardholderCustomDataID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Intercom2N_GetCardholdersDownload_Alter @Select={Select}, @Where={Where}, @PbxField={PbxField}, @CardholderCustomDataID={CardholderCustomDataID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Intercom2N_GetList.</summary>
        public IList<Intercom2N> Intercom2N_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<Intercom2N>>(this, () =>
                {
                    IList<Intercom2N>? result = null;
                    command ??= this.LoadStoredProc("Intercom2N_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<Intercom2N>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"Intercom2N_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Intercom2N>();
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

        /// <summary>Runs Intercom2N_GetList.</summary>
        public async Task<IList<Intercom2N>> Intercom2N_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<Intercom2N>>(this, async () =>
                {
                    IList<Intercom2N>? result = null;
                    command ??= this.LoadStoredProc("Intercom2N_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Intercom2N>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Intercom2N_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Intercom2N>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Intercom2N_GetPbxExtentions.</summary>
        public IList<string> Intercom2N_GetPbxExtentions()
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("Intercom2N_GetPbxExtentions");
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"Intercom2N_GetPbxExtentions{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs Intercom2N_GetPbxExtentions.</summary>
        public async Task<IList<string>> Intercom2N_GetPbxExtentionsAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("Intercom2N_GetPbxExtentions");
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Intercom2N_GetPbxExtentions{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Intercom2N_IsNeedDownload.</summary>
        public IList<int> Intercom2N_IsNeedDownload(int CardholderID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<int>>(this, () =>
                {
                    IList<int> result = new List<int>();
                    command ??= this.LoadStoredProc("Intercom2N_IsNeedDownload")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID);
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToInt32(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"Intercom2N_IsNeedDownload @CardholderID={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs Intercom2N_IsNeedDownload.</summary>
        public async Task<IList<int>> Intercom2N_IsNeedDownloadAsync(int CardholderID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<int>>(this, async () =>
                {
                    IList<int> result = new List<int>();
                    command ??= this.LoadStoredProc("Intercom2N_IsNeedDownload")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToInt32(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Intercom2N_IsNeedDownload @CardholderID={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Intercom2N_SetLogID.</summary>
        public void Intercom2N_SetLogID(int ID, long LogID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_SetLogID")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("LogID", DbType.Int64, LogID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Intercom2N_SetLogID @ID={ID}, @LogID={LogID}");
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

        /// <summary>Runs Intercom2N_SetLogID.</summary>
        public async Task Intercom2N_SetLogIDAsync(int ID, long LogID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_SetLogID")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("LogID", DbType.Int64, LogID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Intercom2N_SetLogID @ID={ID}, @LogID={LogID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Intercom2N_Update.</summary>
        public void Intercom2N_Update(Intercom2N intercom)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_Update")
                        .WithSqlParam("ID", DbType.Int32, intercom.ID)
                        .WithSqlParam("Name", DbType.String, intercom.Name)
                        .WithSqlParam("TenantID", DbType.Int32, intercom.TenantID)
                        .WithSqlParam("Description", DbType.String, intercom.Description)
                        .WithSqlParam("Online", DbType.Boolean, intercom.Online)
                        .WithSqlParam("HttpsProtocol", DbType.Boolean, intercom.HttpsProtocol)
                        .WithSqlParam("Address", DbType.String, intercom.Address)
                        .WithSqlParam("Login", DbType.String, intercom.Login)
                        .WithSqlParam("Password", DbType.String, intercom.Password)
                        .WithSqlParam("LogID", DbType.Int64, intercom.LogID)
                        .WithSqlParam("Downloaded", DbType.DateTime, intercom.Downloaded);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Intercom2N_Update {intercom.ToJson()}");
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

        /// <summary>Runs Intercom2N_Update.</summary>
        public async Task Intercom2N_UpdateAsync(Intercom2N intercom, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_Update")
                        .WithSqlParam("ID", DbType.Int32, intercom.ID)
                        .WithSqlParam("Name", DbType.String, intercom.Name)
                        .WithSqlParam("TenantID", DbType.Int32, intercom.TenantID)
                        .WithSqlParam("Description", DbType.String, intercom.Description)
                        .WithSqlParam("Online", DbType.Boolean, intercom.Online)
                        .WithSqlParam("HttpsProtocol", DbType.Boolean, intercom.HttpsProtocol)
                        .WithSqlParam("Address", DbType.String, intercom.Address)
                        .WithSqlParam("Login", DbType.String, intercom.Login)
                        .WithSqlParam("Password", DbType.String, intercom.Password)
                        .WithSqlParam("LogID", DbType.Int64, intercom.LogID)
                        .WithSqlParam("Downloaded", DbType.DateTime, intercom.Downloaded);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Intercom2N_Update {intercom.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs Intercom2N_ValidateName.</summary>
        public bool Intercom2N_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Intercom2N_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs Intercom2N_ValidateAddress.</summary>
        public bool Intercom2N_ValidateAddress(string Address, int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_ValidateAddress")
                        .WithSqlParam("Address", DbType.String, Address)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"Intercom2N_ValidateAddress @Address={Address}, @ID={ID} {result}");
                    return result;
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

        /// <summary>Runs Intercom2N_ValidateAddress.</summary>
        public async Task<bool> Intercom2N_ValidateAddressAsync(string Address, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("Intercom2N_ValidateAddress")
                        .WithSqlParam("Address", DbType.String, Address)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"Intercom2N_ValidateAddress @Address={Address}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MobileLockOne_GetConfigurationOption.</summary>
        public async Task<MobileLockOneConfigurationItem?> MobileLockOne_GetConfigurationOptionAsync(GalleLin.Common.MobileLockOne.ConfigurationOption option, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<MobileLockOneConfigurationItem?>(this, async () =>
                {
                    IList<MobileLockOneConfigurationItem>? result = null;
                    command ??= this.LoadStoredProc("MobileLockOne_GetConfigurationOption")
                        .WithSqlParam("option", DbType.Int32, (int)option);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MobileLockOneConfigurationItem>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"MobileLockOne_GetConfigurationOption @option={option}{Environment.NewLine}{result?.ToJson()}");
                    return result?.FirstOrDefault();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MobileLockOne_SaveConfigurationOption.</summary>
        public void MobileLockOne_SaveConfigurationOption(MobileLockOneConfigurationItem customerOption)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MobileLockOne_SaveConfigurationOption")
                        .WithSqlParam("Name", DbType.Int32, (int)customerOption.Name)
                        .WithSqlParam("Value", DbType.String, customerOption.Value);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MobileLockOne_SaveConfigurationOption {customerOption.ToJson()}");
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

        /// <summary>Runs MobileLockOne_SaveConfigurationOption.</summary>
        public async Task MobileLockOne_SaveConfigurationOptionAsync(MobileLockOneConfigurationItem customerOption, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MobileLockOne_SaveConfigurationOption")
                        .WithSqlParam("Name", DbType.Int32, (int)customerOption.Name)
                        .WithSqlParam("Value", DbType.String, customerOption.Value);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MobileLockOne_SaveConfigurationOption {customerOption.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MobileLockOneControllers_GetList.</summary>
        public IList<MobileLockOneController> MobileLockOneControllers_GetList(int? id = default, int? operatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<MobileLockOneController>>(this, () =>
                {
                    IList<MobileLockOneController>? result = null;
                    command ??= this.LoadStoredProc("MobileLockOneControllers_GetList")
                        .WithSqlParam("id", DbType.Int32, id)
                        .WithSqlParam("operatorID", DbType.Int32, operatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<MobileLockOneController>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"MobileLockOneControllers_GetList @id={id}, @operatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MobileLockOneController>();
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

        /// <summary>Runs MobileLockOneControllers_GetList.</summary>
        public async Task<IList<MobileLockOneController>> MobileLockOneControllers_GetListAsync(int? id = default, int? operatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<MobileLockOneController>>(this, async () =>
                {
                    IList<MobileLockOneController>? result = null;
                    command ??= this.LoadStoredProc("MobileLockOneControllers_GetList")
                        .WithSqlParam("id", DbType.Int32, id)
                        .WithSqlParam("operatorID", DbType.Int32, operatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MobileLockOneController>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"MobileLockOneControllers_GetList @id={id}, @operatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MobileLockOneController>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MobileLockOneEKeyMap_Delete.</summary>
        public void MobileLockOneEKeyMap_Delete(int lockID, int? lockEKeyID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MobileLockOneEKeyMap_Delete")
                        .WithSqlParam("lockID", DbType.Int32, lockID)
                        .WithSqlParam("lockEKeyID", DbType.Int32, lockEKeyID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MobileLockOneEKeyMap_Delete @lockID={lockID}, @lockEKeyID={lockEKeyID}");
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

        /// <summary>Runs MobileLockOneEKeyMap_Delete.</summary>
        public async Task MobileLockOneEKeyMap_DeleteAsync(int lockID, int? lockEKeyID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MobileLockOneEKeyMap_Delete")
                        .WithSqlParam("lockID", DbType.Int32, lockID)
                        .WithSqlParam("lockEKeyID", DbType.Int32, lockEKeyID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MobileLockOneEKeyMap_Delete @lockID={lockID}, @lockEKeyID={lockEKeyID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs TableauReports_GetList.</summary>
        public IList<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport> TableauReports_GetList(int? ID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>>(this, () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>? result = null;
                    command ??= this.LoadStoredProc("TableauReports_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"TableauReports_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>();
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

        /// <summary>Runs TableauReports_GetList.</summary>
        public async Task<IList<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>> TableauReports_GetListAsync(int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>>(this, async () =>
                {
                    IList<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>? result = null;
                    command ??= this.LoadStoredProc("TableauReports_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"TableauReports_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumMaster.TableauReport>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryCardsOnControllers_GetToDelete.</summary>
        public async Task<IList<long>> MercuryCardsOnControllers_GetToDeleteAsync(int ControllerID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<long>>(this, async () =>
                {
                    IList<long> result = new List<long>();
                    command ??= this.LoadStoredProc("MercuryCardsOnControllers_GetToDelete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToInt64(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryCardsOnControllers_GetToDelete @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryCardsOnControllers_GetToDownload.</summary>
        public IList<MercuryCardsOnController> MercuryCardsOnControllers_GetToDownload(int ControllerID, int CardholderID, short? FullControllerDownload = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<MercuryCardsOnController>>(this, () =>
                {
                    IList<MercuryCardsOnController>? result = null;
                    command ??= this.LoadStoredProc("MercuryCardsOnControllers_GetToDownload")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("FullControllerDownload", DbType.Int16, FullControllerDownload);
                    command.ExecuteStoredProc(h => result = h.ReadToList<MercuryCardsOnController>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryCardsOnControllers_GetToDownload @ControllerID={ControllerID}, @CardholderID={CardholderID}, @FullControllerDownload={FullControllerDownload}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryCardsOnController>();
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

        /// <summary>Runs MercuryCardsOnControllers_GetToDownload.</summary>
        public async Task<IList<MercuryCardsOnController>> MercuryCardsOnControllers_GetToDownloadAsync(int ControllerID, int CardholderID, short? FullControllerDownload = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<MercuryCardsOnController>>(this, async () =>
                {
                    IList<MercuryCardsOnController>? result = null;
                    command ??= this.LoadStoredProc("MercuryCardsOnControllers_GetToDownload")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("FullControllerDownload", DbType.Int16, FullControllerDownload);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MercuryCardsOnController>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryCardsOnControllers_GetToDownload @ControllerID={ControllerID}, @CardholderID={CardholderID}, @FullControllerDownload={FullControllerDownload}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryCardsOnController>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryCardsOnControllers_UpdateCard.</summary>
        public void MercuryCardsOnControllers_UpdateCard(int ControllerID, long EncodedCardNumber)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryCardsOnControllers_UpdateCard")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryCardsOnControllers_UpdateCard @ControllerID={ControllerID}, @EncodedCardNumber={EncodedCardNumber}");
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

        /// <summary>Runs MercuryCardsOnControllers_UpdateCard.</summary>
        public async Task MercuryCardsOnControllers_UpdateCardAsync(int ControllerID, long EncodedCardNumber, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryCardsOnControllers_UpdateCard")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryCardsOnControllers_UpdateCard @ControllerID={ControllerID}, @EncodedCardNumber={EncodedCardNumber}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryControllers_Add.</summary>
        public MercuryController MercuryControllers_Add(MercuryController controller)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<MercuryController>(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryControllers_Add")
                        .WithSqlParam("Name", DbType.String, controller.Name)
                        .WithSqlParam("Description", DbType.String, controller.Description)
                        .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                        .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                        .WithSqlParam("TypeID", DbType.Int32, (int)controller.TypeID)
                        .WithSqlParam("Address", DbType.Byte, controller.Address)
                        .WithSqlParam("EnableCardTimeExpiration", DbType.Boolean, controller.EnableCardTimeExpiration)
                        .WithSqlParam("TimeZoneID", DbType.String, controller.TimeZoneID)
                        .WithSqlParam("DayLightSavingEnabled", DbType.Boolean, controller.DayLightSavingEnabled)
                        .WithSqlParam("UserName", DbType.String, controller.UserName)
                        .WithSqlParam("Password", DbType.String, controller.Password)
                        .WithSqlParam("ControllerToHost", DbType.Boolean, controller.ControllerToHost)
                        .WithSqlParam("IPAddress", DbType.String, controller.IPAddress)
                        .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                        .WithSqlParam("MacAddress", DbType.String, controller.MacAddress)
                        .WithSqlParam("Comment", DbType.String, controller.Comment);
                    controller.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"MercuryControllers_Add {controller.ToJson()}");
                    return controller;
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

        /// <summary>Runs MercuryControllers_Add.</summary>
        public async Task<MercuryController> MercuryControllers_AddAsync(MercuryController controller, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<MercuryController>(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryControllers_Add")
                        .WithSqlParam("Name", DbType.String, controller.Name)
                        .WithSqlParam("Description", DbType.String, controller.Description)
                        .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                        .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                        .WithSqlParam("TypeID", DbType.Int32, (int)controller.TypeID)
                        .WithSqlParam("Address", DbType.Byte, controller.Address)
                        .WithSqlParam("EnableCardTimeExpiration", DbType.Boolean, controller.EnableCardTimeExpiration)
                        .WithSqlParam("TimeZoneID", DbType.String, controller.TimeZoneID)
                        .WithSqlParam("DayLightSavingEnabled", DbType.Boolean, controller.DayLightSavingEnabled)
                        .WithSqlParam("UserName", DbType.String, controller.UserName)
                        .WithSqlParam("Password", DbType.String, controller.Password)
                        .WithSqlParam("ControllerToHost", DbType.Boolean, controller.ControllerToHost)
                        .WithSqlParam("IPAddress", DbType.String, controller.IPAddress)
                        .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                        .WithSqlParam("MacAddress", DbType.String, controller.MacAddress)
                        .WithSqlParam("Comment", DbType.String, controller.Comment);
                    controller.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"MercuryControllers_Add {controller.ToJson()}");
                    return controller;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryControllers_CheckDelete.</summary>
        public IList<string> MercuryControllers_CheckDelete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("MercuryControllers_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteStoredProc(h =>
                    {
                        while (h.Reader.Read())
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryControllers_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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

        /// <summary>Runs MercuryControllers_CheckDelete.</summary>
        public async Task<IList<string>> MercuryControllers_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {
                    IList<string> result = new List<string>();
                    command ??= this.LoadStoredProc("MercuryControllers_CheckDelete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                            result.Add(Convert.ToString(h.Reader[0]));
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryControllers_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryDoors_Add.</summary>
        public async Task<MercuryDoor> MercuryDoors_AddAsync(MercuryDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<MercuryDoor>(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryDoors_Add")
                        .WithSqlParam("Name", DbType.String, door.Name)
                        .WithSqlParam("Description", DbType.String, door.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                        .WithSqlParam("MRModelID", DbType.Int16, (short)door.MRModelID)
                        .WithSqlParam("Channel", DbType.Byte, door.Channel)
                        .WithSqlParam("Sio", DbType.Byte, door.Sio)
                        .WithSqlParam("Number", DbType.Byte, door.Number)
                        .WithSqlParam("IsHasRex", DbType.Boolean, door.IsHasRex)
                        .WithSqlParam("RexID", DbType.Int32, door.RexID)
                        .WithSqlParam("RexDisableTimePeriodID", DbType.Int32, door.RexDisableTimePeriodID)
                        .WithSqlParam("IsHasEgress", DbType.Boolean, door.IsHasEgress)
                        .WithSqlParam("EgressID", DbType.Int32, door.EgressID)
                        .WithSqlParam("EgressDisableTimePeriodID", DbType.Int32, door.EgressDisableTimePeriodID)
                        .WithSqlParam("UnlockOnRex", DbType.Boolean, door.UnlockOnRex)
                        .WithSqlParam("ReLockAfterOpen", DbType.Boolean, door.ReLockAfterOpen)
                        .WithSqlParam("UnlockTime", DbType.Int16, door.UnlockTime)
                        .WithSqlParam("MinimumUnlockTime", DbType.Int16, door.MinimumUnlockTime)
                        .WithSqlParam("ShuntTime", DbType.Int16, door.ShuntTime)
                        .WithSqlParam("SecondaryShuntTime", DbType.Int16, door.SecondaryShuntTime)
                        .WithSqlParam("ContactMonitorID", DbType.Int32, door.ContactMonitorID)
                        .WithSqlParam("LockRelayID", DbType.Int32, door.LockRelayID)
                        .WithSqlParam("SecondaryShuntRelayID", DbType.Int32, door.SecondaryShuntRelayID)
                        .WithSqlParam("InReaderID", DbType.Int32, door.InReaderID)
                        .WithSqlParam("OutReaderID", DbType.Int32, door.OutReaderID)
                        .WithSqlParam("AutoUnlockTimePeriodID", DbType.Int32, door.AutoUnlockTimePeriodID)
                        .WithSqlParam("FirstManIn", DbType.Boolean, door.FirstManIn)
                        .WithSqlParam("Comment", DbType.String, door.Comment)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID)
                        .WithSqlParam("ToggleTimePeriodID", DbType.Int32, door.ToggleTimePeriodID)
                        .WithSqlParam("TenantID", DbType.Int32, door.TenantID);
                    door.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"MercuryDoors_Add {door.ToJson()}");
                    return door;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryDoors_Delete.</summary>
        public void MercuryDoors_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryDoors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryDoors_Delete @ID={ID}");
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

        /// <summary>Runs MercuryDoors_Delete.</summary>
        public async Task MercuryDoors_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryDoors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryDoors_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryOutputs_ValidateName.</summary>
        public async Task<bool> MercuryOutputs_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryOutputs_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"MercuryOutputs_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryReaderCardFormats_GetList.</summary>
        public IList<MercuryReaderCardFormat> MercuryReaderCardFormats_GetList(int? ReaderID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<MercuryReaderCardFormat>>(this, () =>
                {
                    IList<MercuryReaderCardFormat>? result = null;
                    command ??= this.LoadStoredProc("MercuryReaderCardFormats_GetList")
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<MercuryReaderCardFormat>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryReaderCardFormats_GetList @ReaderID={ReaderID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryReaderCardFormat>();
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

        /// <summary>Runs MercuryReaderCardFormats_GetList.</summary>
        public async Task<IList<MercuryReaderCardFormat>> MercuryReaderCardFormats_GetListAsync(int? ReaderID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<MercuryReaderCardFormat>>(this, async () =>
                {
                    IList<MercuryReaderCardFormat>? result = null;
                    command ??= this.LoadStoredProc("MercuryReaderCardFormats_GetList")
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MercuryReaderCardFormat>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryReaderCardFormats_GetList @ReaderID={ReaderID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryReaderCardFormat>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryReaderCardFormats_Add.</summary>
        public void MercuryReaderCardFormats_Add(MercuryReaderCardFormat readerCardFormat)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaderCardFormats_Add")
                        .WithSqlParam("ReaderID", DbType.Int32, readerCardFormat.ReaderID)
                        .WithSqlParam("CardFormatID", DbType.Int32, readerCardFormat.CardFormatID)
                        .WithSqlParam("RowNumber", DbType.Byte, readerCardFormat.RowNumber);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryReaderCardFormats_Add {readerCardFormat.ToJson()}");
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

        /// <summary>Runs MercuryReaderCardFormats_Add.</summary>
        public async Task MercuryReaderCardFormats_AddAsync(MercuryReaderCardFormat readerCardFormat, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaderCardFormats_Add")
                        .WithSqlParam("ReaderID", DbType.Int32, readerCardFormat.ReaderID)
                        .WithSqlParam("CardFormatID", DbType.Int32, readerCardFormat.CardFormatID)
                        .WithSqlParam("RowNumber", DbType.Byte, readerCardFormat.RowNumber);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryReaderCardFormats_Add {readerCardFormat.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryReaderCardFormats_Delete.</summary>
        public void MercuryReaderCardFormats_Delete(int ReaderID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaderCardFormats_Delete")
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryReaderCardFormats_Delete @ReaderID={ReaderID}");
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

        /// <summary>Runs MercuryReaderCardFormats_Delete.</summary>
        public async Task MercuryReaderCardFormats_DeleteAsync(int ReaderID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaderCardFormats_Delete")
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryReaderCardFormats_Delete @ReaderID={ReaderID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryReaders_Add.</summary>
        public MercuryReader MercuryReaders_Add(MercuryReader Reader)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<MercuryReader>(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaders_Add")
                        .WithSqlParam("Name", DbType.String, Reader.Name)
                        .WithSqlParam("Description", DbType.String, Reader.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, Reader.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, Reader.OnLine)
                        .WithSqlParam("MRModelID", DbType.Int16, (short)Reader.MRModelID)
                        .WithSqlParam("Channel", DbType.Byte, Reader.Channel)
                        .WithSqlParam("Sio", DbType.Byte, Reader.Sio)
                        .WithSqlParam("Number", DbType.Byte, Reader.Number)
                        .WithSqlParam("ReaderTechnologyID", DbType.Int32, Reader.ReaderTechnologyID)
                        .WithSqlParam("KeyPadType", DbType.Int32, (int)Reader.KeyPadType)
                        .WithSqlParam("KeypadSettings", DbType.Int32, (int)Reader.KeypadSettings)
                        .WithSqlParam("PinTimePeriodID", DbType.Int32, Reader.PinTimePeriodID)
                        .WithSqlParam("OfflineReaderMode", DbType.Int16, (short)Reader.OfflineReaderMode)
                        .WithSqlParam("Comment", DbType.String, Reader.Comment)
                        .WithSqlParam("TenantID", DbType.Int32, Reader.TenantID);
                    Reader.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"MercuryReaders_Add {Reader.ToJson()}");
                    return Reader;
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

        /// <summary>Runs MercuryReaders_Add.</summary>
        public async Task<MercuryReader> MercuryReaders_AddAsync(MercuryReader Reader, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<MercuryReader>(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaders_Add")
                        .WithSqlParam("Name", DbType.String, Reader.Name)
                        .WithSqlParam("Description", DbType.String, Reader.Description)
                        .WithSqlParam("ControllerID", DbType.Int32, Reader.ControllerID)
                        .WithSqlParam("OnLine", DbType.Boolean, Reader.OnLine)
                        .WithSqlParam("MRModelID", DbType.Int16, (short)Reader.MRModelID)
                        .WithSqlParam("Channel", DbType.Byte, Reader.Channel)
                        .WithSqlParam("Sio", DbType.Byte, Reader.Sio)
                        .WithSqlParam("Number", DbType.Byte, Reader.Number)
                        .WithSqlParam("ReaderTechnologyID", DbType.Int32, Reader.ReaderTechnologyID)
                        .WithSqlParam("KeyPadType", DbType.Int32, (int)Reader.KeyPadType)
                        .WithSqlParam("KeypadSettings", DbType.Int32, (int)Reader.KeypadSettings)
                        .WithSqlParam("PinTimePeriodID", DbType.Int32, Reader.PinTimePeriodID)
                        .WithSqlParam("OfflineReaderMode", DbType.Int16, (short)Reader.OfflineReaderMode)
                        .WithSqlParam("Comment", DbType.String, Reader.Comment)
                        .WithSqlParam("TenantID", DbType.Int32, Reader.TenantID);
                    Reader.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"MercuryReaders_Add {Reader.ToJson()}");
                    return Reader;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryRegionReaders_GetList.</summary>
        public IList<MercuryRegionReader> MercuryRegionReaders_GetList(int? RegionID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<MercuryRegionReader>>(this, () =>
                {
                    IList<MercuryRegionReader>? result = null;
                    command ??= this.LoadStoredProc("MercuryRegionReaders_GetList")
                        .WithSqlParam("RegionID", DbType.Int32, RegionID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<MercuryRegionReader>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryRegionReaders_GetList @RegionID={RegionID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryRegionReader>();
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

        /// <summary>Runs MercuryRegionReaders_GetList.</summary>
        public async Task<IList<MercuryRegionReader>> MercuryRegionReaders_GetListAsync(int? RegionID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<MercuryRegionReader>>(this, async () =>
                {
                    IList<MercuryRegionReader>? result = null;
                    command ??= this.LoadStoredProc("MercuryRegionReaders_GetList")
                        .WithSqlParam("RegionID", DbType.Int32, RegionID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MercuryRegionReader>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryRegionReaders_GetList @RegionID={RegionID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryRegionReader>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryRegions_Add.</summary>
        public MercuryRegion MercuryRegions_Add(MercuryRegion Region)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<MercuryRegion>(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegions_Add")
                        .WithSqlParam("Name", DbType.String, Region.Name)
                        .WithSqlParam("Description", DbType.String, Region.Description)
                        .WithSqlParam("TenantID", DbType.Int32, Region.TenantID)
                        .WithSqlParam("IsDefault", DbType.Boolean, Region.IsDefault)
                        .WithSqlParam("PolicyID", DbType.Int32, (int)Region.PolicyID)
                        .WithSqlParam("IsSoftAntipassBack", DbType.Boolean, Region.IsSoftAntipassBack)
                        .WithSqlParam("IsTimedSoftAntipassBack", DbType.Boolean, Region.IsTimedSoftAntipassBack)
                        .WithSqlParam("CardholderOutAfter", DbType.Int32, Region.CardholderOutAfter)
                        .WithSqlParam("TwoManSecondCard", DbType.Int32, Region.TwoManSecondCard)
                        .WithSqlParam("OccupancyMax", DbType.Int32, Region.OccupancyMax)
                        .WithSqlParam("OccupancyUpper", DbType.Int32, Region.OccupancyUpper)
                        .WithSqlParam("OccupancyLower", DbType.Int32, Region.OccupancyLower)
                        .WithSqlParam("IsUpperEvent", DbType.Boolean, Region.IsUpperEvent)
                        .WithSqlParam("IsLowerEvent", DbType.Boolean, Region.IsLowerEvent)
                        .WithSqlParam("Comment", DbType.String, Region.Comment);
                    Region.ID = Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"MercuryRegions_Add {Region.ToJson()}");
                    return Region;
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

        /// <summary>Runs MercuryRegions_Add.</summary>
        public async Task<MercuryRegion> MercuryRegions_AddAsync(MercuryRegion Region, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<MercuryRegion>(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegions_Add")
                        .WithSqlParam("Name", DbType.String, Region.Name)
                        .WithSqlParam("Description", DbType.String, Region.Description)
                        .WithSqlParam("TenantID", DbType.Int32, Region.TenantID)
                        .WithSqlParam("IsDefault", DbType.Boolean, Region.IsDefault)
                        .WithSqlParam("PolicyID", DbType.Int32, (int)Region.PolicyID)
                        .WithSqlParam("IsSoftAntipassBack", DbType.Boolean, Region.IsSoftAntipassBack)
                        .WithSqlParam("IsTimedSoftAntipassBack", DbType.Boolean, Region.IsTimedSoftAntipassBack)
                        .WithSqlParam("CardholderOutAfter", DbType.Int32, Region.CardholderOutAfter)
                        .WithSqlParam("TwoManSecondCard", DbType.Int32, Region.TwoManSecondCard)
                        .WithSqlParam("OccupancyMax", DbType.Int32, Region.OccupancyMax)
                        .WithSqlParam("OccupancyUpper", DbType.Int32, Region.OccupancyUpper)
                        .WithSqlParam("OccupancyLower", DbType.Int32, Region.OccupancyLower)
                        .WithSqlParam("IsUpperEvent", DbType.Boolean, Region.IsUpperEvent)
                        .WithSqlParam("IsLowerEvent", DbType.Boolean, Region.IsLowerEvent)
                        .WithSqlParam("Comment", DbType.String, Region.Comment);
                    Region.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"MercuryRegions_Add {Region.ToJson()}");
                    return Region;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryRegions_Delete.</summary>
        public void MercuryRegions_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegions_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryRegions_Delete @ID={ID}");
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

        /// <summary>Runs MercuryRegions_Delete.</summary>
        public async Task MercuryRegions_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegions_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryRegions_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryRegions_GetList.</summary>
        public IList<MercuryRegion> MercuryRegions_GetList(int? ID = default, int? OperatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<MercuryRegion>>(this, () =>
                {
                    IList<MercuryRegion>? result = null;
                    command ??= this.LoadStoredProc("MercuryRegions_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<MercuryRegion>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryRegions_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryRegion>();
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

        /// <summary>Runs MercuryRegions_GetList.</summary>
        public async Task<IList<MercuryRegion>> MercuryRegions_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<MercuryRegion>>(this, async () =>
                {
                    IList<MercuryRegion>? result = null;
                    command ??= this.LoadStoredProc("MercuryRegions_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<MercuryRegion>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryRegions_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryRegion>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs MercuryRegions_Update.</summary>
        public void MercuryRegions_Update(MercuryRegion Region)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegions_Update")
                        .WithSqlParam("ID", DbType.Int32, Region.ID)
                        .WithSqlParam("Name", DbType.String, Region.Name)
                        .WithSqlParam("Description", DbType.String, Region.Description)
                        .WithSqlParam("TenantID", DbType.Int32, Region.TenantID)
                        .WithSqlParam("IsDefault", DbType.Boolean, Region.IsDefault)
                        .WithSqlParam("PolicyID", DbType.Int32, (int)Region.PolicyID)
                        .WithSqlParam("IsSoftAntipassBack", DbType.Boolean, Region.IsSoftAntipassBack)
                        .WithSqlParam("IsTimedSoftAntipassBack", DbType.Boolean, Region.IsTimedSoftAntipassBack)
                        .WithSqlParam("CardholderOutAfter", DbType.Int32, Region.CardholderOutAfter)
                        .WithSqlParam("TwoManSecondCard", DbType.Int32, Region.TwoManSecondCard)
                        .WithSqlParam("OccupancyMax", DbType.Int32, Region.OccupancyMax)
                        .WithSqlParam("OccupancyUpper", DbType.Int32, Region.OccupancyUpper)
                        .WithSqlParam("OccupancyLower", DbType.Int32, Region.OccupancyLower)
                        .WithSqlParam("IsUpperEvent", DbType.Boolean, Region.IsUpperEvent)
                        .WithSqlParam("IsLowerEvent", DbType.Boolean, Region.IsLowerEvent)
                        .WithSqlParam("Comment", DbType.String, Region.Comment);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryRegions_Update {Region.ToJson()}");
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

        /// <summary>Runs MercuryRegions_Update.</summary>
        public async Task MercuryRegions_UpdateAsync(MercuryRegion Region, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegions_Update")
                        .WithSqlParam("ID", DbType.Int32, Region.ID)
                        .WithSqlParam("Name", DbType.String, Region.Name)
                        .WithSqlParam("Description", DbType.String, Region.Description)
                        .WithSqlParam("TenantID", DbType.Int32, Region.TenantID)
                        .WithSqlParam("IsDefault", DbType.Boolean, Region.IsDefault)
                        .WithSqlParam("PolicyID", DbType.Int32, (int)Region.PolicyID)
                        .WithSqlParam("IsSoftAntipassBack", DbType.Boolean, Region.IsSoftAntipassBack)
                        .WithSqlParam("IsTimedSoftAntipassBack", DbType.Boolean, Region.IsTimedSoftAntipassBack)
                        .WithSqlParam("CardholderOutAfter", DbType.Int32, Region.CardholderOutAfter)
                        .WithSqlParam("TwoManSecondCard", DbType.Int32, Region.TwoManSecondCard)
                        .WithSqlParam("OccupancyMax", DbType.Int32, Region.OccupancyMax)
                        .WithSqlParam("OccupancyUpper", DbType.Int32, Region.OccupancyUpper)
                        .WithSqlParam("OccupancyLower", DbType.Int32, Region.OccupancyLower)
                        .WithSqlParam("IsUpperEvent", DbType.Boolean, Region.IsUpperEvent)
                        .WithSqlParam("IsLowerEvent", DbType.Boolean, Region.IsLowerEvent)
                        .WithSqlParam("Comment", DbType.String, Region.Comment);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryRegions_Update {Region.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ActiveCards_Add.</summary>
        public async Task ActiveCards_AddAsync(int OperatorID, string xml, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ActiveCards_Add")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("xml", DbType.String, xml);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ActiveCards_Add @OperatorID={OperatorID}, @xml={xml}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs InActiveCards_GetList.</summary>
        public async Task<GalleLin.DataProvider.Interfaces.IUltraDbDataReader> InActiveCards_GetListAsync(int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<GalleLin.DataProvider.Interfaces.IUltraDbDataReader>(this, async () =>
                {
                    command ??= this.LoadStoredProc("InActiveCards_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    var wasClosed = command.Connection.State == ConnectionState.Closed;
                    if (wasClosed) await command.Connection.OpenAsync(ct).ConfigureAwait(false);
                    var result = await command.ExecuteReaderAsync(wasClosed ? CommandBehavior.CloseConnection : CommandBehavior.Default, ct).ConfigureAwait(false);
                    logger.LogDebug($"InActiveCards_GetList @OperatorID={OperatorID}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs ActiveCards_Clear.</summary>
        public async Task ActiveCards_ClearAsync(int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ActiveCards_Clear")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ActiveCards_Clear @OperatorID={OperatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs LanlatoLocks_GetListForAccessLevel.</summary>
        public IList<LanlatoLock> LanlatoLocks_GetListForAccessLevel(int? operatorID = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<IList<LanlatoLock>>(this, () =>
                {
                    IList<LanlatoLock>? result = null;
                    command ??= this.LoadStoredProc("LanlatoLocks_GetListForAccessLevel")
                        .WithSqlParam("operatorID", DbType.Int32, operatorID);
                    command.ExecuteStoredProc(h => result = h.ReadToList<LanlatoLock>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"LanlatoLocks_GetListForAccessLevel @operatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<LanlatoLock>();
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

        /// <summary>Runs LanlatoLocks_GetListForAccessLevel.</summary>
        public async Task<IList<LanlatoLock>> LanlatoLocks_GetListForAccessLevelAsync(int? operatorID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<LanlatoLock>>(this, async () =>
                {
                    IList<LanlatoLock>? result = null;
                    command ??= this.LoadStoredProc("LanlatoLocks_GetListForAccessLevel")
                        .WithSqlParam("operatorID", DbType.Int32, operatorID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<LanlatoLock>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"LanlatoLocks_GetListForAccessLevel @operatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<LanlatoLock>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DataCharts_Add.</summary>
        public async Task<DataChart> DataCharts_AddAsync(DataChart Chart, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DataChart>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DataCharts_Add")
                        .WithSqlParam("Name", DbType.String, Chart.Name)
                        .WithSqlParam("TabTitle", DbType.String, Chart.TabTitle)
                        .WithSqlParam("Url", DbType.String, Chart.Url);
                    Chart.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DataCharts_Add {Chart.ToJson()}");
                    return Chart;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DataCharts_Delete.</summary>
        public async Task DataCharts_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DataCharts_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DataCharts_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DataCharts_GetList.</summary>
        public async Task<IList<DataChart>> DataCharts_GetListAsync(int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DataChart>>(this, async () =>
                {
                    IList<DataChart>? result = null;
                    command ??= this.LoadStoredProc("DataCharts_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<DataChart>(ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DataCharts_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DataChart>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DataCharts_Update.</summary>
        public async Task DataCharts_UpdateAsync(DataChart Chart, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DataCharts_Update")
                        .WithSqlParam("ID", DbType.Int32, Chart.ID)
                        .WithSqlParam("Name", DbType.String, Chart.Name)
                        .WithSqlParam("TabTitle", DbType.String, Chart.TabTitle)
                        .WithSqlParam("Url", DbType.String, Chart.Url);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DataCharts_Update {Chart.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>Runs DataCharts_ValidateName.</summary>
        public async Task<bool> DataCharts_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
                {
                    command ??= this.LoadStoredProc("DataCharts_ValidateName")
                        .WithSqlParam("Name", DbType.String, Name)
                        .WithSqlParam("ID", DbType.Int32, ID);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"DataCharts_ValidateName @Name={Name}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
