/*
 * Each data-provider operation is wrapped as a method that builds a lambda and hands it to
 * DoAction. DoAction makes a scope, resolves IMillenniumNet, selects the stored database name and
 * awaits the lambda before the scope is disposed. A few wrappers also reshape the result, or map
 * two caller parameter names onto one provider argument. The database name is the only state
 * shared between calls, and ChangeDatabase replaces it; a change reaches calls started afterwards,
 * not those already running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using CustomerOption = GalleLin.DataProvider.Models.MillenniumNet.CustomerOption;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// The communicator's way to the company database. Every call opens its own DI scope,
    /// resolves a fresh IMillenniumNet, points it at the database set by ChangeDatabase and runs
    /// one operation, so no data-provider instance is shared between calls.
    /// </summary>
    public class DCDMillenniumNet
    {
        /// <summary>
        /// The root provider, kept for the object's lifetime; a scope is made from it for each call
        /// and never stored.
        /// </summary>
        private readonly IServiceProvider provider;
        /// <summary>
        /// Read at the start of every call; calls made before ChangeDatabase runs pass this initial
        /// value.
        /// </summary>
        private string databaseName = string.Empty;

        /// <summary>
        /// Only stored here; nothing is resolved until the first call needs a scope.
        /// </summary>
        public DCDMillenniumNet(IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// There is no locking: each DoAction reads the field once, so a call started before the
        /// change keeps the name it already read.
        /// </summary>
        public void ChangeDatabase(string databaseName)
        {
            // Nothing is opened or checked here, so a bad name shows up only when a later call
            // uses it.
            this.databaseName = databaseName;
        }

        /// <summary>
        /// Nothing to release: each call disposes its own scope.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Each wrapper calls DoAction at once, so the task it returns already covers scope
        /// creation and any failure raised there.
        /// </summary>
        public Task<IList<DCDAccessLevelObject>> AccessLevelObjects_DCDGetListAsync(int siteID, int? accessLevelID = null, CancellationToken ct = default)
            => DoAction(m => m.AccessLevelObjects_DCDGetListAsync(siteID, accessLevelID, ct));

        /// <summary>
        /// Every argument, the token included, reaches the provider in the order given here;
        /// DoAction itself never looks at the token.
        /// </summary>
        public Task<CardholderParkingPlaces> CardholderParking_GetFreePlacesAsync(int carID, int doorID, ObjectType doorTypeID, CancellationToken ct = default)
            => DoAction(m => m.CardholderParking_GetFreePlacesAsync(carID, doorID, doorTypeID, ct));

        /// <summary>
        /// The object is given as an ID with its ObjectType, and both are required.
        /// </summary>
        public Task<DCDCardsMapCount> Cards_DCDGetCountAsync(int ObjectID, ObjectType TypeID, CancellationToken ct = default)
            => DoAction(m => m.Cards_DCDGetCountAsync(ObjectID, TypeID, ct));

        /// <summary>
        /// A null CardholderID is passed on as null, not replaced here.
        /// </summary>
        public Task<IList<DCDCard>> Cards_DCDGetListAsync(int? CardholderID = null, CancellationToken ct = default)
            => DoAction(m => m.Cards_DCDGetListAsync(CardholderID, ct));

        /// <summary>
        /// The IDs of the card's time periods valid at the object now.
        /// </summary>
        public Task<int[]> Cards_GetAclTimePeriodListAsync(int CardID, int ObjectID, ObjectType ObjectType, HardwareType HardwareTypeID, AccessLevelObjectType AccessLevelObjectTypeID, DateTime CurrentTime, CancellationToken ct = default)
            => DoAction(async m => (await m.Cards_GetAclTimePeriodListAsync(CardID, ObjectID, ObjectType, HardwareTypeID, AccessLevelObjectTypeID, CurrentTime, ct)).ToArray());

        /// <summary>
        /// Callers name the card's own ID either id or cardID.
        /// </summary>
        public Task<IList<Card>> Cards_GetListAsync(int? cardholdersID = null, int? cardFormat = null, short? facilityCode = null, long? encodedCardNumber = null, int? id = null, int? cardID = null, CancellationToken ct = default)
            => DoAction(m => m.Cards_GetListAsync(cardholdersID, cardFormat, facilityCode, encodedCardNumber, id ?? cardID, ct));

        /// <summary>
        /// The parameter is the Common enum, named in full, while the list element is the
        /// data-provider model that the alias at the top binds to CustomerOption.
        /// </summary>
        public Task<IList<CustomerOption>> CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption? option = null, CancellationToken ct = default)
            => DoAction(m => m.CustomerOptions_GetListAsync(option, ct));

        /// <summary>
        /// SiteID is required here, unlike the optional filters of most list reads.
        /// </summary>
        public Task<IList<DCDAccessLevelObjectsMap>> DCDAccessLevelObjectsMap_GetListAsync(int SiteID, CancellationToken ct = default)
            => DoAction(m => m.DCDAccessLevelObjectsMap_GetListAsync(SiteID, ct));

        /// <summary>
        /// This wrapper's task carries no result; it completes when the provider's operation does.
        /// </summary>
        public Task DCDAccessLevelObjectsMap_UpdateAsync(int? AccessLevelID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDAccessLevelObjectsMap_UpdateAsync(AccessLevelID, ct));

        /// <summary>
        /// ControllerID is required, and this update takes no optional filter.
        /// </summary>
        public Task DCDAccessLevelsMap_UpdateAsync(int ControllerID, CancellationToken ct = default)
            => DoAction(m => m.DCDAccessLevelsMap_UpdateAsync(ControllerID, ct));

        public Task DCDCardAccessLevelsMap_UpdateAsync(int? CardholderID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDCardAccessLevelsMap_UpdateAsync(CardholderID, ct));

        /// <summary>
        /// A null date from the provider is handed back to the caller unchanged; the xml string is
        /// passed as given.
        /// </summary>
        public Task<DateTime?> DCDCardDownloadDate_GetAsync(int SiteID, string xml, CancellationToken ct = default)
            => DoAction(m => m.DCDCardDownloadDate_GetAsync(SiteID, xml, ct));

        /// <summary>
        /// CardID defaults to 0, not null, and that 0 is what the provider receives when the caller
        /// leaves it out.
        /// </summary>
        public Task DCDCardDownloadDate_UpdateAsync(int SiteID, DateTime DownloadDate, string xml, int CardID = 0, CancellationToken ct = default)
            => DoAction(m => m.DCDCardDownloadDate_UpdateAsync(SiteID, DownloadDate, xml, CardID, ct));

        public Task<IList<DCDCardFormat>> DCDCardFormats_GetListAsync(int? CardFormatID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDCardFormats_GetListAsync(CardFormatID, ct));

        /// <summary>
        /// The card-format reads differ only in the optional ID they pass: none above, DoorID here
        /// and EcdID below.
        /// </summary>
        public Task<IList<DCDCardFormatByDevice>> DCDCardFormats_GetListByDoorIDAsync(int? DoorID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDCardFormats_GetListByDoorIDAsync(DoorID, ct));

        public Task<IList<DCDCardFormatByDevice>> DCDCardFormats_GetListByECDIDAsync(int? EcdID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDCardFormats_GetListByECDIDAsync(EcdID, ct));

        public Task<DCDCardsMapCount> DCDCardsMap_GetCountAsync(int SiteID, int ObjectID, ObjectType ObjectTypeID, CancellationToken ct = default)
            => DoAction(m => m.DCDCardsMap_GetCountAsync(SiteID, ObjectID, ObjectTypeID, ct));

        /// <summary>
        /// Five optional filters follow the required SiteID in this order; any that are left out
        /// arrive as null.
        /// </summary>
        public Task<IList<DCDCardsMap>> DCDCardsMap_GetListAsync(int SiteID, DateTime? LastUpdateTime = null, ObjectType? ObjectTypeID = null, int? ObjectID = null, int? CardholderID = null, int? CardID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDCardsMap_GetListAsync(SiteID, LastUpdateTime, ObjectTypeID, ObjectID, CardholderID, CardID, ct));

        /// <summary>
        /// As with the card access-level map update, an omitted CardholderID arrives as null.
        /// </summary>
        public Task DCDCardsMap_UpdateAsync(int? CardholderID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDCardsMap_UpdateAsync(CardholderID, ct));

        /// <summary>
        /// Mode is a plain int passed straight through; this wrapper gives its values no meaning.
        /// </summary>
        public Task DCDCardsOnControllers_UpdateAsync(int ControllerID, int Mode, int? CardID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDCardsOnControllers_UpdateAsync(ControllerID, Mode, CardID, ct));

        /// <summary>
        /// The caller supplies dateNow, so the caller's clock is used; no time is read here.
        /// </summary>
        public Task<DCDCardsRefreshTime> DCDCards_GetRefreshTimeAsync(DateTime dateNow, int? siteID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDCards_GetRefreshTimeAsync(dateNow, siteID, ct));

        public Task<DCDCardsRefreshTime> DCDCards_GetUpdateTimeAsync(DateTime dateNow, CancellationToken ct = default)
            => DoAction(m => m.DCDCards_GetUpdateTimeAsync(dateNow, ct));

        /// <summary>
        /// All three filters are optional, so a call with none passes three nulls.
        /// </summary>
        public Task<IList<DCDDeviceMap>> DCDDeviceMap_GetListAsync(ObjectType? ObjectTypeID = null, int? ControllerID = null, int? ObjectID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDDeviceMap_GetListAsync(ObjectTypeID, ControllerID, ObjectID, ct));

        /// <summary>
        /// controllerId and typeId are required; objectId and ownerTypeId arrive as null when
        /// omitted.
        /// </summary>
        public Task DCDDeviceMap_UpdateAsync(int controllerId, ObjectType typeId, int? objectId = null, ObjectType? ownerTypeId = null, CancellationToken ct = default)
            => DoAction(m => m.DCDDeviceMap_UpdateAsync(controllerId, typeId, objectId, ownerTypeId, ct));

        /// <summary>
        /// Four optional filters, passed by position in this order.
        /// </summary>
        public Task<IList<DCDDoorAlarm>> DCDDoorAlarms_GetListAsync(int? ID = null, int? OperatorID = null, int? DoorID = null, int? ControllerID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDDoorAlarms_GetListAsync(ID, OperatorID, DoorID, ControllerID, ct));

        public Task<IList<DCDDoorCardFormat>> DCDDoorCardFormats_GetListAsync(int? DoorID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDDoorCardFormats_GetListAsync(DoorID, ct));

        public Task<IList<DCDDoorEvent>> DCDDoorEvents_GetListAsync(int? DoorID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDDoorEvents_GetListAsync(DoorID, ct));

        public Task<IList<DCDDoorRelayActiveAlarm>> DCDDoorRelayActiveAlarms_GetListAsync(int? DoorID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDDoorRelayActiveAlarms_GetListAsync(DoorID, ct));

        public Task DCDDoorsEmergency_SetModeAsync(int DoorID, bool EnableEmergency, CancellationToken ct = default)
            => DoAction(m => m.DCDDoorsEmergency_SetModeAsync(DoorID, EnableEmergency, ct));

        /// <summary>
        /// The first argument is the door's ID.
        /// </summary>
        public Task<IList<DCDDoor>> DCDDoors_GetListAsync(int? DoorID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDDoors_GetListAsync(DoorID, OperatorID, ControllerID, ct));

        /// <summary>
        /// The provider's list is returned as it comes, neither filtered nor sorted here.
        /// </summary>
        public Task<IList<DCDDoorToggleStatus>> DCDDoors_GetToggleStatusAsync(int? ID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDDoors_GetToggleStatusAsync(ID, ct));

        public Task<IList<DCDElevatorAlarm>> DCDElevatorAlarms_GetListAsync(int? ID = null, int? OperatorID = null, int? ElevatorID = null, int? ControllerID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDElevatorAlarms_GetListAsync(ID, OperatorID, ElevatorID, ControllerID, ct));

        public Task<IList<DCDElevatorCarFloor>> DCDElevatorCarFloor_GetListAsync(int? CarID = null, int? FloorID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDElevatorCarFloor_GetListAsync(CarID, FloorID, ct));

        public Task<IList<DCDElevatorCar>> DCDElevatorCars_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDElevatorCars_GetListAsync(ID, OperatorID, ControllerID, ct));

        public Task<IList<DCDElevatorEvent>> DCDElevatorEvents_GetListAsync(int? DoorID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDElevatorEvents_GetListAsync(DoorID, ct));

        public Task<IList<DCDElevator>> DCDElevators_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDElevators_GetListAsync(ID, OperatorID, ControllerID, ct));

        /// <summary>
        /// A site is a controller: callers name its ID either controllerID or siteID.
        /// </summary>
        public Task<IList<DCDFloor>> DCDFloors_GetListAsync(int? ID = null, int? operatorID = null, int? controllerID = null, int? elevatorID = null, int? siteID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDFloors_GetListAsync(ID, operatorID, controllerID ?? siteID, elevatorID, ct));

        public Task<IList<DCDHolidaysMap>> DCDHolidaysMap_GetListAsync(int ControllerID, CancellationToken ct = default)
            => DoAction(m => m.DCDHolidaysMap_GetListAsync(ControllerID, ct));

        /// <summary>
        /// All five values are required, and both dates are passed as the caller's DateTime values
        /// without conversion.
        /// </summary>
        public Task DCDHolidaysMap_UpdateAsync(int ControllerID, int HolidayID, int HardwareID, DateTime DateDownload, DateTime DateHoliday, CancellationToken ct = default)
            => DoAction(m => m.DCDHolidaysMap_UpdateAsync(ControllerID, HolidayID, HardwareID, DateDownload, DateHoliday, ct));

        /// <summary>
        /// RelayID is the third filter, after ControllerID and ID.
        /// </summary>
        public Task<IList<DCDRcdDownloadInfo>> DCDRcds_GetDownloadInfoAsync(int? ControllerID = null, int? ID = null, int? RelayID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDRcds_GetDownloadInfoAsync(ControllerID, ID, RelayID, ct));

        public Task<IList<DCDRcd>> DCDRcds_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDRcds_GetListAsync(ID, OperatorID, ControllerID, ct));

        public Task<IList<DCDSiteElevatorCardFormat>> DCDSiteElevatorCardFormats_GetListAsync(int? SiteID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDSiteElevatorCardFormats_GetListAsync(SiteID, ct));

        public Task<IList<DCDSiteEvent>> DCDSiteEvents_GetListAsync(int? ControllerID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDSiteEvents_GetListAsync(ControllerID, ct));

        public Task<IList<DCDSite>> DCDSites_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDSites_GetListAsync(ID, OperatorID, ct));

        public Task<IList<DCDTimePeriodVacation>> DCDTimePeriodVacations_GetListAsync(int? TimePeriodID = null, CancellationToken ct = default)
            => DoAction(m => m.DCDTimePeriodVacations_GetListAsync(TimePeriodID, ct));

        public Task<IList<DCDTimePeriodsMap>> DCDTimePeriodsMap_GetListAsync(int SiteID, CancellationToken ct = default)
            => DoAction(m => m.DCDTimePeriodsMap_GetListAsync(SiteID, ct));

        /// <summary>
        /// HardwareID is a byte, so a caller holding an int must narrow it first; values above 255
        /// cannot be passed.
        /// </summary>
        public Task DCDTimePeriodsMap_UpdateAsync(int SiteID, int TimePeriodID, byte HardwareID, DateTime DateDownload, CancellationToken ct = default)
            => DoAction(m => m.DCDTimePeriodsMap_UpdateAsync(SiteID, TimePeriodID, HardwareID, DateDownload, ct));

        /// <summary>
        /// The row of the object, or null.
        /// </summary>
        public Task<DashboardCards> DashboardCards_GetListAsync(int? ObjectID = null, ObjectType? ObjectTypeID = null, CancellationToken ct = default)
            => DoAction(async m => (await m.DashboardCards_GetListAsync(ObjectID, ObjectTypeID, ct)).FirstOrDefault());

        /// <summary>
        /// Both counts are required; the wrapper stores nothing and finishes when the provider's
        /// task does.
        /// </summary>
        public Task DashboardCards_UpdateAsync(int ObjectID, ObjectType ObjectTypeID, int HardwareCards, int DatabaseCards, CancellationToken ct = default)
            => DoAction(m => m.DashboardCards_UpdateAsync(ObjectID, ObjectTypeID, HardwareCards, DatabaseCards, ct));

        /// <summary>
        /// The result type is named in full to select the data-provider model.
        /// </summary>
        public Task<IList<GalleLin.DataProvider.Models.MillenniumNet.Holiday>> Holidays_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default)
            => DoAction(m => m.Holidays_GetListAsync(ID, OperatorID, ct));

        /// <summary>
        /// SiteID is nullable but has no default, so every caller must pass it, null included; the
        /// four statuses follow in order.
        /// </summary>
        public Task ObjectStatus_DcdUpdateAsync(int? SiteID, EventStateIDs DCDCommunicationStatus, EventStateIDs RCDCommunicationStatus, EventStateIDs ECUCommunicationStatus, EventStateIDs DeviceStatusCategoryID, CancellationToken ct = default)
            => DoAction(m => m.ObjectStatus_DcdUpdateAsync(SiteID, DCDCommunicationStatus, RCDCommunicationStatus, ECUCommunicationStatus, DeviceStatusCategoryID, ct));

        /// <summary>
        /// Time and CustomStatus are optional and reach the provider as null when omitted.
        /// </summary>
        public Task ObjectStatus_UpdateAsync(int ObjectID, EventStateIDs EventCategoryID, ObjectType ObjectTypeID, short EventTypeID, DateTime? Time = null, string CustomStatus = null, CancellationToken ct = default)
            => DoAction(m => m.ObjectStatus_UpdateAsync(ObjectID, EventCategoryID, ObjectTypeID, EventTypeID, Time, CustomStatus, ct));

        /// <summary>
        /// The result object is handed over as it is; this wrapper neither copies nor checks it.
        /// </summary>
        public Task OperatorCommandResult_AddAsync(OperatorCommandResult result, CancellationToken ct = default)
            => DoAction(m => m.OperatorCommandResult_AddAsync(result, ct));

        /// <summary>
        /// The explicit type argument is needed because the lambda returns a List. Without it, T
        /// would be inferred as that List, and a Task of List does not convert to the Task of IList
        /// this method returns.
        /// </summary>
        public Task<IList<ParkingGateBlockedCard>> ParkingGates_GetBlokedListAsync(ObjectType objectTypeID, CancellationToken ct = default)
            => DoAction<IList<ParkingGateBlockedCard>>(async m => (await m.ParkingGates_GetBlokedListAsync(objectTypeID, ct)).ToList());

        /// <summary>
        /// Each time-period read takes at most one optional ID and returns the provider's list
        /// without reshaping it.
        /// </summary>
        public Task<IList<TimePeriodItemDay>> TimePeriodItemDays_GetListAsync(int? TimePeriodItemID = null, CancellationToken ct = default)
            => DoAction(m => m.TimePeriodItemDays_GetListAsync(TimePeriodItemID, ct));

        public Task<IList<TimePeriodItemHoliday>> TimePeriodItemHolidayLists_GetListAsync(int? TimePeriodItemID = null, CancellationToken ct = default)
            => DoAction(m => m.TimePeriodItemHolidayLists_GetListAsync(TimePeriodItemID, ct));

        public Task<IList<TimePeriodItem>> TimePeriodItems_GetListAsync(int? TimePeriodID = null, CancellationToken ct = default)
            => DoAction(m => m.TimePeriodItems_GetListAsync(TimePeriodID, ct));

        /// <summary>
        /// TimePeriodID has no default, unlike the neighbouring reads, so callers must pass it even
        /// when it is null.
        /// </summary>
        public Task<IList<TimePeriodTenant>> TimePeriodTenants_GetListAsync(int? TimePeriodID, CancellationToken ct = default)
            => DoAction(m => m.TimePeriodTenants_GetListAsync(TimePeriodID, ct));

        public Task<IList<GalleLin.DataProvider.Models.MillenniumNet.TimePeriod>> TimePeriods_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default)
            => DoAction(m => m.TimePeriods_GetListAsync(ID, OperatorID, ct));

        /// <summary>
        /// Awaiting inside the method keeps the scope alive until the operation finishes; returning
        /// the task without awaiting would dispose the scope, and what it resolved, while the call
        /// was still running.
        /// </summary>
        private async Task<T> DoAction<T>(Func<IMillenniumNet, Task<T>> action)
        {
            using var scope = provider.CreateScope();
            // Throws when IMillenniumNet is not registered; because this method is async, the
            // exception reaches the caller through the returned task.
            var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
            // The name is read here, at call time, and set before the action runs, so each new
            // instance works against the database chosen last.
            millenniumNet.ChangeDatabase(databaseName);
            return await action(millenniumNet);
        }

        /// <summary>
        /// Follows the same steps as the generic form, for operations that return no value; keep
        /// the two in step when changing either.
        /// </summary>
        private async Task DoAction(Func<IMillenniumNet, Task> action)
        {
            using var scope = provider.CreateScope();
            var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
            millenniumNet.ChangeDatabase(databaseName);
            // The scope is disposed only after this await completes, even when the action throws.
            await action(millenniumNet);
        }
    }
}
