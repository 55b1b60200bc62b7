/*
 * Fills in a missing time zone on schedules in a given database by tracing each schedule's target
 * device back to its controller or site record and copying that record's TimeZoneID.
 * UpdateSchedulesTimeZoneAsync switches the data provider to the database and reads the default
 * time zone option. Then, for each schedule without a time zone, it calls
 * GetScheduleTimeZoneAsync, which finds the target object and hands it to
 * GetTimeZoneByDeviceTypeAsync, followed by FixScheduleAsync, which writes the result back. The
 * shared IMillenniumNet instance carries the selected database between these calls, so
 * ChangeDatabase must come before any read or write.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ServerCommon
{
    public class SchedulerTimeZoneUpdater : ISchedulerTimeZoneUpdater
    {
        private readonly IMillenniumNet millenniumNet;
        private readonly ILoggerAdapter<SchedulerTimeZoneUpdater> logger;

        /// <summary>
        /// Both dependencies are kept for the object's lifetime; the data provider is shared across
        /// all calls, so its selected database persists between them.
        /// </summary>
        public SchedulerTimeZoneUpdater(IMillenniumNet millenniumNet, ILoggerAdapter<SchedulerTimeZoneUpdater> logger)
        {
            this.millenniumNet = millenniumNet;
            this.logger = logger;
        }

        /// <summary>
        /// Any failure, including a time zone name the system does not know, is logged and
        /// rethrown, which ends the loop: schedules already written keep their new value and later
        /// ones stay empty.
        /// </summary>
        public async Task UpdateSchedulesTimeZoneAsync(string DatabaseName, CancellationToken ct = default)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(this.UpdateSchedulesTimeZoneAsync))}()");
            // Fallback used when the customer option is absent or has a null value, and for
            // schedules whose device yields no time zone.
            string defaultTimeZoneName = "Eastern Standard Time";
            try
            {
                this.millenniumNet.ChangeDatabase(DatabaseName);
                var options = await this.millenniumNet.CustomerOptions_GetListAsync(Common.CustomerOption.DefaultTimeZone, ct).ConfigureAwait(false);
                // Only the first returned option is read; an empty-string value is kept, since ??
                // replaces only null.
                defaultTimeZoneName = options.FirstOrDefault()?.Value ?? defaultTimeZoneName;
                logger.LogWarning("Default Time Zone is:" + defaultTimeZoneName);
                List<Schedule> schedules = new List<Schedule>();
                // Schedules that already have a time zone are left untouched; only null or empty
                // ones are collected for updating.
                foreach (Schedule schedule in await this.millenniumNet.Schedules_GetListAsync(ct: ct).ConfigureAwait(false))
                {
                    if (string.IsNullOrEmpty(schedule.TimeZone))
                        schedules.Add(schedule);
                }

                foreach (Schedule schedule in schedules)
                {
                    var timezone = await GetScheduleTimeZoneAsync(schedule, ct).ConfigureAwait(false);
                    // A null result covers a missing device reference, an unhandled object type
                    // and a record with no TimeZoneID, and all of them fall back to the default.
                    if (string.IsNullOrEmpty(timezone))
                    {
                        logger.LogWarning($"Unknown Time zone for schedule with ID:{schedule.ID}");
                        timezone = defaultTimeZoneName;
                    }
                    await FixScheduleAsync(schedule, timezone, ct).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(this.UpdateSchedulesTimeZoneAsync))}()");
                throw;
            }
        }

        private async Task FixScheduleAsync(Schedule schedule, string timezone, CancellationToken ct)
        {
            try
            {
                // Only validates the name: it throws when the id is not a system time zone, so an
                // unknown name is never saved and the exception reaches the caller's catch.
                TimeZoneInfo.FindSystemTimeZoneById(timezone);
                schedule.TimeZone = timezone;
                logger.LogWarning($"Schedule {schedule.ID} Set Time Zone:{timezone}");
                await this.millenniumNet.Schedules_UpdateAsync(schedule, ct).ConfigureAwait(false);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Finds the object the schedule runs against, using the first ScheduleDevices row if there
        /// is one and otherwise the ObjectType and ObjectID entries of its ScheduleParameters. It
        /// returns null if either entry is absent, and turns an empty time zone from the lookup
        /// into null so the caller has a single case to test.
        /// </summary>
        private async Task<string?> GetScheduleTimeZoneAsync(Schedule schedule, CancellationToken ct)
        {
            int objectID = 0;
            ObjectType objectType = default;

            var device = (await millenniumNet.ScheduleDevices_GetListAsync(schedule.ID, ct).ConfigureAwait(false)).FirstOrDefault();
            if (device != null)
            {
                objectID = device.ObjectID;
                objectType = device.ObjectTypeID;
            }
            else
            {
                var parameters = await millenniumNet.ScheduleParameters_GetListAsync(schedule.ID, ct).ConfigureAwait(false);
                if (parameters.Any(x => x.ParamName == "ObjectType"))
                    objectType = Converter.ToEnum<ObjectType>(parameters.First(x => x.ParamName == "ObjectType").ParamValue);
                else
                {
                    logger.LogError($"ScheduleParameters table no value for ParamName='ObjectType' schedule with ID:{schedule.ID}");
                    return null;
                }

                if (parameters.Any(x => x.ParamName == "ObjectID"))
                    objectID = Converter.ToInt32(parameters.First(x => x.ParamName == "ObjectID").ParamValue, 0);
                else
                {
                    logger.LogError($"ScheduleParameters table no value for ParamName='ObjectID' schedule with ID:{schedule.ID}");
                    return null;
                }
            }

            var timezone = await GetTimeZoneByDeviceTypeAsync(objectID, objectType, ct).ConfigureAwait(false);

            return string.IsNullOrEmpty(timezone) ? null : timezone;
        }

        /// <summary>
        /// Maps an object to a time zone according to its type. DCDSite and HIDDoor read TimeZoneID
        /// straight from the site or controller with that ID. Every other handled type first loads
        /// its own record, takes its ControllerID and reads TimeZoneID from the DCDSites or
        /// AssaAbloyControllers record with that ID, e.g. a DCDDoor with ControllerID 7 takes the
        /// time zone of site 7. Types not listed return null.
        /// </summary>
        private async Task<string?> GetTimeZoneByDeviceTypeAsync(int objectID, ObjectType objectType, CancellationToken ct)
        {
            switch (objectType)
            {
                case ObjectType.DCDSite:
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.DCDDoor:
                    // If the door record is missing, the controller ID becomes 0 and the site
                    // lookup is made with ID 0; the same holds for each two-step case below.
                    var doorControllerID = (await this.millenniumNet.DCDDoors_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: doorControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.DCDElevator:
                    var elevatorControllerID = (await this.millenniumNet.DCDElevators_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: elevatorControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.DCDFloor:
                    var floorControllerID = (await this.millenniumNet.DCDFloors_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: floorControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.DCDReader:
                    var readerControllerID = (await this.millenniumNet.DCDRcds_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: readerControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.DCDRelay:
                    var relayControllerID = (await this.millenniumNet.DCDRcdRelays_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: relayControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.DCDElevatorCar:
                    var elevatorCarControllerID = (await this.millenniumNet.DCDElevatorCars_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: elevatorCarControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.DCDDoorAlarm:
                    var doorAlarmControllerID = (await this.millenniumNet.DCDDoorAlarms_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: doorAlarmControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.DCDElevatorAlarm:
                    var elevatorAlarmControllerID = (await this.millenniumNet.DCDElevatorAlarms_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.DCDSites_GetListAsync(ID: elevatorAlarmControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.HIDDoor:
                    return (await this.millenniumNet.AssaAbloyControllers_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.HIDReader:
                    var hidReaderControllerID = (await this.millenniumNet.AssaAbloyReaders_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.AssaAbloyControllers_GetListAsync(ID: hidReaderControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;

                case ObjectType.HIDLock:
                    var hidLockControllerID = (await this.millenniumNet.AssaAbloyDoors_GetListAsync(ID: objectID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.ControllerID ?? 0;
                    return (await this.millenniumNet.AssaAbloyControllers_GetListAsync(ID: hidLockControllerID, ct: ct).ConfigureAwait(false)).FirstOrDefault()?.TimeZoneID;
                default:
                    return null;
            }
        }
    }
}
