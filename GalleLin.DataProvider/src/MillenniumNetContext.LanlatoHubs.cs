/*
 * Stores Lanlato configuration options and reads, adds, updates and deletes Lanlato hub records by
 * running named database commands through _PrepareCommand. Each public operation comes as a
 * synchronous and an asynchronous pair that bind the same parameters. The async form passes its
 * CancellationToken to both _PrepareCommand and the execute or read call. Every operation gives
 * _PrepareCommand a callback that receives an IUltraDbCommand, binds parameters on it and only
 * then executes it. Add and Update share _Lanlato_Gateways_SetParams for the hub fields, Delete
 * binds only the ID, and every operation writes a debug log line with the command name and its
 * data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using MillenniumNet = GalleLin.DataProvider.Interfaces.MillenniumNet;

namespace GalleLin.DataProvider
{
   public partial class MillenniumNetContext : DbContext, IMillenniumNet
   , MillenniumNet.ITenants
   , MillenniumNet.IAccessLevelObjects
   , MillenniumNet.IAccessLevels
   , MillenniumNet.IAccessLevelThreatLevels
   , MillenniumNet.IAcknowledgementTemplates
   , MillenniumNet.IAlarmAckMessages
   , MillenniumNet.IAlarmEventDefinitions
   , MillenniumNet.IAlarmSounds
   , MillenniumNet.IAssaAbloyAccessLevels
   , MillenniumNet.IAssaAbloyCardFormats
   , MillenniumNet.IAssaAbloyCardMap
   , MillenniumNet.IAssaAbloyControllerMap
   , MillenniumNet.IAssaAbloyControllers
   , MillenniumNet.IAssaAbloyDeviceMaps
   , MillenniumNet.IAssaAbloyDoors
   , MillenniumNet.IAssaAbloyMagCardFields
   , MillenniumNet.IAssaAbloyReaders
   , MillenniumNet.IAssaAbloySchedules
   , MillenniumNet.IAssaAbloyTimePeriod
   , MillenniumNet.IBioEntryReaders
   , MillenniumNet.IBioEntryReaderStatus
   , MillenniumNet.IBioEntryReaderTemplates
   , MillenniumNet.ICardAccessLevels
   , MillenniumNet.ICardFormats
   , MillenniumNet.ICardholderCustomFieldDatas
   , MillenniumNet.ICardholderCustomFields
   , MillenniumNet.ICardholderDropDownEntities
   , MillenniumNet.ICardholderFieldNames
   , MillenniumNet.ICardholderImages
   , MillenniumNet.ICardholders
   , MillenniumNet.ICardholderTemplates
   , MillenniumNet.ICardholderTenants
   , MillenniumNet.ICards
   , MillenniumNet.ICardEventExpirations
   , MillenniumNet.ICardsViewConfig
   , MillenniumNet.ICardsViewCustomFields
   , MillenniumNet.ICardsViewLogs
   , MillenniumNet.ICCTVCameras
   , MillenniumNet.ICCTVSettings
   , MillenniumNet.ICustomerOptions
   , MillenniumNet.IDCDAccessLevelsMaps
   , MillenniumNet.IDCDCardFormats
   , MillenniumNet.IDCDCardsOnControllers
   , MillenniumNet.IDCDDeviceMaps
   , MillenniumNet.IDCDDoorAlarms
   , MillenniumNet.IDCDDoorCardFormats
   , MillenniumNet.IDCDDoorEvents
   , MillenniumNet.IDCDDoorRelayActiveAlarms
   , MillenniumNet.IDCDDoors
   , MillenniumNet.IDCDElevatorAlarms
   , MillenniumNet.IDCDElevatorCarFloors
   , MillenniumNet.IDCDElevatorCars
   , MillenniumNet.IDCDElevatorEvents
   , MillenniumNet.IDCDElevators
   , MillenniumNet.IDCDFloors
   , MillenniumNet.IDCDHolidaysMap
   , MillenniumNet.IDCDRcdRelayDevices
   , MillenniumNet.IDCDRcdRelayEvents
   , MillenniumNet.IDCDRcdRelays
   , MillenniumNet.IDCDRcds
   , MillenniumNet.IDCDSiteEvents
   , MillenniumNet.IDCDSites
   , MillenniumNet.IDCDTimePeriodsMap
   , MillenniumNet.IDCDTimePeriodVacations
   , MillenniumNet.IDMPAreaReaders
   , MillenniumNet.IDMPAreas
   , MillenniumNet.IDMPDeviceMap
   , MillenniumNet.IDMPPanels
   , MillenniumNet.IDMPZones
   , MillenniumNet.IEventCategories
   , MillenniumNet.IEventTypes
   , MillenniumNet.IExTasks
   , MillenniumNet.IFavoriteDevices
   , MillenniumNet.IFloorMapItemImages
   , MillenniumNet.IFloorMapItems
   , MillenniumNet.IFloorMaps
   , MillenniumNet.IGroupObjects
   , MillenniumNet.IGroups
   , MillenniumNet.IHolidayInHolidayLists
   , MillenniumNet.IHolidays
   , MillenniumNet.IHotCommands
   , MillenniumNet.IImageVerificationDoors
   , MillenniumNet.IOperatorLevelRights
   , MillenniumNet.IObjects
   , MillenniumNet.IObjectStatuses
   , MillenniumNet.IOperatorCommandResult
   , MillenniumNet.IOperatorEventFilter
   , MillenniumNet.IOperatorEventFilterDetails
   , MillenniumNet.IOperatorImageVerificationSettings
   , MillenniumNet.IOperatorDeviceTokens
   , MillenniumNet.IOperatorLevels
   , MillenniumNet.IOperators
   , MillenniumNet.IOperatorTenants
   , MillenniumNet.IRebuldIndexes
   , MillenniumNet.IReports
   , MillenniumNet.IRMSCardholders
   , MillenniumNet.IRoutingTemplates
   , MillenniumNet.IRoutingTemplatesTargets
   , MillenniumNet.ISaltoAuditEvent
   , MillenniumNet.ISaltoCardMaps
   , MillenniumNet.ISaltoControllers
   , MillenniumNet.ISaltoDeviceMap
   , MillenniumNet.ISaltoDoors
   , MillenniumNet.ISaltoEncoders
   , MillenniumNet.ISaltoTimePeriods
   , MillenniumNet.IScheduleDevices
   , MillenniumNet.IScheduleParameters
   , MillenniumNet.ISchedules
   , MillenniumNet.ISchedulesGrouped
   , MillenniumNet.IThreatLevelAlarmCards
   , MillenniumNet.IThreatLevelCommands
   , MillenniumNet.IThreatLevels
   , MillenniumNet.ITimePeriodItemDays
   , MillenniumNet.ITimePeriodItemHolidays
   , MillenniumNet.ITimePeriodItems
   , MillenniumNet.ITimePeriods
   , MillenniumNet.ITimePeriodTenants
   , MillenniumNet.IVingCardControllers
   , MillenniumNet.IVingCardDeviceMaps
   , MillenniumNet.IVingCardDoors
   , MillenniumNet.IVingCardEncoders
   , MillenniumNet.IVingCardLastAlarmTime
   , MillenniumNet.IVingCardsMap
   , MillenniumNet.IFenrivexDoorsByCard
   , MillenniumNet.IUMC
   , MillenniumNet.IDashboard
   , MillenniumNet.IDashboardCards
   , MillenniumNet.IHotCommandGroups
   , MillenniumNet.IHotCommandGroupItems
   , MillenniumNet.IReportsScheduled
   , MillenniumNet.IAlarmEventDefinitionHotCommands
   , MillenniumNet.IDCDAccessLevelObjectsMap
   , MillenniumNet.IDCDCardAccessLevelsMap
   , MillenniumNet.IDCDCardDownloadDate
   , MillenniumNet.IDCDCardsRefreshTime
   , MillenniumNet.IDCDCardsMap
   , MillenniumNet.IVisitorsBlocked
   , MillenniumNet.IThreatLevelEventTriggers
   , MillenniumNet.IDCDSiteElevatorCardFormats
   , MillenniumNet.ICardholderParking
   , MillenniumNet.IParkingGates
   , MillenniumNet.IOperatorLevelReportAllowed
   , MillenniumNet.IAutoImportConfig
   , MillenniumNet.IAutoImportFieldsConfig
   , MillenniumNet.ICCTVFaceRecCardholders
   , MillenniumNet.ICCTVFaceRecCameras
   , MillenniumNet.ICardholderCars
   , MillenniumNet.IVisitorTenants
   , MillenniumNet.IEventColors
   , MillenniumNet.IEventColorsDetails
   , MillenniumNet.IIntercom2N
   , MillenniumNet.IMobileLockOneConfiguration
   , MillenniumNet.IMobileLockOneGateways
   , MillenniumNet.IMobileLockOneControllers
   , MillenniumNet.IMobileLockOneLocks
   , MillenniumNet.IMobileLockOneCardholders
   , MillenniumNet.IMobileLockOneCardMap
   , MillenniumNet.IMobileLockOneEKeyMap
   , MillenniumNet.IMobileLockOneTimePeriod
   , MillenniumNet.ITableauReport
   , MillenniumNet.IMercuryCardFormats
   , MillenniumNet.IMercuryCardsOnControllers
   , MillenniumNet.IMercuryControllers
   , MillenniumNet.IMercuryControllerTypes
   , MillenniumNet.IMercuryDeviceMap
   , MillenniumNet.IMercuryDoors
   , MillenniumNet.IMercuryElevatorFloors
   , MillenniumNet.IMercuryElevators
   , MillenniumNet.IMercuryFloor
   , MillenniumNet.IMercuryInputOutputLinks
   , MillenniumNet.IMercuryInputs
   , MillenniumNet.IMercuryOutputs
   , MillenniumNet.IMercuryReaderCardFormats
   , MillenniumNet.IMercuryReaders
   , MillenniumNet.IMercuryReaderTechnologies
   , MillenniumNet.IMercuryRegionReaders
   , MillenniumNet.IMercuryRegions
   , MillenniumNet.IMercurySetting
   , MillenniumNet.IActiveCards
   , MillenniumNet.IDahuaCamera
   , MillenniumNet.ILanlatoConfiguration
   , MillenniumNet.ILanlatoHubs
   , MillenniumNet.ILanlatoLocks
   , MillenniumNet.IDataChart
   {
      #region Lanlato
      // Writes one name/value pair with Lanlato_ConfigurationUpdateCmd and returns nothing, so the
      // caller gets no row count or result back.
      public void Lanlato_SaveConfigurationOption(GalleLin.DataProvider.Models.MillenniumNet.LanlatoConfigurationItem customerOption)
      {
         // Logged before the command runs, so the entry records the attempted option even when
         // execution later throws.
         logger.LogDebug($"{Lanlato_ConfigurationUpdateCmd}(customerOption={customerOption?.ToJson()})");
         // Local function handed to _PrepareCommand, which supplies the command object; it
         // captures customerOption from the enclosing method.
         void _action(IUltraDbCommand c)
         {
            // Name goes through ToString before binding, so it is sent as text whatever its
            // declared type is; Value is bound unchanged as a string.
            c.WithSqlParam("Name", DbType.String, customerOption.Name.ToString());
            c.WithSqlParam("Value", DbType.String, customerOption.Value);

            c.ExecuteNonQuery();
         }
         // The sync overload of _PrepareCommand is used here, so the call blocks until
         // ExecuteNonQuery finishes.
         _PrepareCommand(Lanlato_ConfigurationUpdateCmd, _action);
      }
   
      // Async counterpart of Lanlato_SaveConfigurationOption with the same two parameters and the
      // same log entry before execution.
      public async Task Lanlato_SaveConfigurationOptionAsync(GalleLin.DataProvider.Models.MillenniumNet.LanlatoConfigurationItem customerOption, CancellationToken ct = default)
      {
         logger.LogDebug($"{Lanlato_ConfigurationUpdateCmd}(customerOption={customerOption?.ToJson()})");
         // Returning Task lets _PrepareCommand await the execution; ct is captured from the outer
         // method and passed to ExecuteNonQueryAsync.
         async Task _action(IUltraDbCommand c)
         {
            c.WithSqlParam("Name", DbType.String, customerOption.Name.ToString());
            c.WithSqlParam("Value", DbType.String, customerOption.Value);

            await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
         }
         await _PrepareCommand(Lanlato_ConfigurationUpdateCmd, _action, ct).ConfigureAwait(false);
      }
      #endregion 
      #region ILanlatoHubs
      // Runs LanlatoHubs_GetListCmd as a stored procedure and returns its rows as LanlatoHub
      // objects, never null.
      public IList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub> LanlatoHubs_GetList(int? id = null, int? operatorID = null)
      {
         return _PrepareCommand(LanlatoHubs_GetListCmd, c =>
         {
            // Starts as null and is set only inside the reader callback; it stays null if that
            // callback is never invoked.
            IList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub> result = null;
           
            // Both arguments are optional and nullable and are bound as Int32 parameters exactly
            // as given, null included.
            c.WithSqlParam("ID", DbType.Int32, id);
            c.WithSqlParam("OperatorID", DbType.Int32, operatorID);

            // The handler passed here maps the whole result set at once through ReadToList.
            c.ExecuteStoredProc(handler =>
            {
               result = handler.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub>();
            });
            // Logged after the read, so the entry holds both the inputs and the serialized rows;
            // result?. keeps a null result from throwing here.
            logger.LogDebug($"{LanlatoHubs_GetListCmd} @ID={id}, @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");

            // A null result becomes a new empty list, so callers can iterate without a null check.
            return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub>();
         });
      }
            
      // Async twin of LanlatoHubs_GetList, with the same empty-list fallback and the same logging
      // after the read.
      public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub>> LanlatoHubs_GetListAsync(int? id = null, int? operatorID = null, CancellationToken ct = default)
      {
         return await _PrepareCommand(LanlatoHubs_GetListCmd, async c =>
         {
            IList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub> result = null;
                        
            c.WithSqlParam("ID", DbType.Int32, id);
            c.WithSqlParam("OperatorID", DbType.Int32, operatorID);
            
            // ct is passed both to ExecuteStoredProcAsync and to the row read inside the handler,
            // so cancellation can stop either step.
            await c.ExecuteStoredProcAsync(async handler =>
            {
               // ConfigureAwait(false) lets the continuation resume on any thread instead of a
               // captured context.
               result = await handler.ReadToListAsync<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub>(ct: ct).ConfigureAwait(false);
            }, ct: ct).ConfigureAwait(false);
            logger.LogDebug($"{LanlatoHubs_GetListCmd} @ID={id}, @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");

            return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub>();
         }, ct).ConfigureAwait(false);
      }

      // Inserts a hub with LanlatoHubs_AddCmd and returns the same instance it was given, with ID
      // filled in when the database returns one.
      public GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub LanlatoHubs_Add(GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub gateway)
      {
         return _PrepareCommand(LanlatoHubs_AddCmd, c =>
         {
            // Binds the hub fields with the same helper Update uses, so the add and update
            // commands receive the same parameter set.
            _Lanlato_Gateways_SetParams(c, gateway);

            // The scalar is taken as the new row's key; no row set is read.
            var id = c.ExecuteScalar();

            // Only a boxed int is accepted: a scalar of 42 as int sets ID to 42, while null,
            // DBNull or a decimal or long 42 fails the type test and leaves ID as it was.
            if (id is int)
               gateway.ID = (int)id;

            logger.LogDebug($"{LanlatoHubs_AddCmd} {gateway.ToJson()}");

            // The argument object is changed in place and returned, so the caller's reference and
            // the result are the same object.
            return gateway;
         });
      }

      // Async counterpart of LanlatoHubs_Add with the same ID assignment rule and the same
      // in-place change of the argument.
      public async Task<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub> LanlatoHubs_AddAsync(GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub gateway, CancellationToken ct = default)
      {
         return await _PrepareCommand(LanlatoHubs_AddCmd, async c =>
         {
            _Lanlato_Gateways_SetParams(c, gateway);

            // The awaited scalar goes through the same int type test below as in the sync version.
            var id = await c.ExecuteScalarAsync(ct).ConfigureAwait(false);

            if (id is int)
               gateway.ID = (int)id;

            logger.LogDebug($"{LanlatoHubs_AddCmd} {gateway.ToJson()}");

            return gateway;
         }, ct).ConfigureAwait(false);
      }

      // Saves an existing hub's fields with LanlatoHubs_UpdateCmd; nothing is read back and the
      // argument is not changed.
      public void LanlatoHubs_Update(GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub gateway)
      {
         _PrepareCommand(LanlatoHubs_UpdateCmd, c =>
         {
            // Shares _Lanlato_Gateways_SetParams with Add, so a hub field added there is sent by
            // both commands.
            _Lanlato_Gateways_SetParams(c, gateway);

            c.ExecuteNonQuery();
            // Logged only after ExecuteNonQuery returns, so a failed update leaves no debug entry
            // from this method.
            logger.LogDebug($"{LanlatoHubs_UpdateCmd} {gateway.ToJson()}");
         });
      }

      // Async counterpart of LanlatoHubs_Update; the log entry likewise follows a completed
      // execution.
      public async Task LanlatoHubs_UpdateAsync(GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub gateway, CancellationToken ct = default)
      {
         await _PrepareCommand(LanlatoHubs_UpdateCmd, async c =>
         {
            _Lanlato_Gateways_SetParams(c, gateway);

            await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"{LanlatoHubs_UpdateCmd} {gateway.ToJson()}");
         }, ct).ConfigureAwait(false);
      }

      // Removes a hub by key with LanlatoHubs_DeleteCmd; the affected row count is not checked, so
      // an unknown ID produces no error here.
      public void LanlatoHubs_Delete(int id)
      {
         _PrepareCommand(LanlatoHubs_DeleteCmd, c =>
         {
            // Only the key is bound, unlike Add and Update, which send the full hub field set.
            c.WithSqlParam("ID", DbType.Int32, id);

            c.ExecuteNonQuery();
            logger.LogDebug($"{LanlatoHubs_DeleteCmd} {id}");
         });
      }

      // Async counterpart of LanlatoHubs_Delete, binding only the ID and logging it after
      // execution.
      public async Task LanlatoHubs_DeleteAsync(int id, CancellationToken ct = default)
      {
         await _PrepareCommand(LanlatoHubs_DeleteCmd, async c =>
         {
            c.WithSqlParam("ID", DbType.Int32, id);

            await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"{LanlatoHubs_DeleteCmd} {id}");
         }, ct).ConfigureAwait(false);
      }
      #endregion
   }
}
