/*
 * Wraps the generated AccessControlInterfaceClient so callers reach the DSR access-control service
 * through one object. That service covers users, authorizations, schedules, day periods, day
 * exceptions and their groups, access-point modes, and access-point commands such as lock, unlock,
 * pulse open and reset. The two overrides give the base Wrapper the concrete client type and its
 * credentials, and Open hands connection setup to that base. Every other method forwards its
 * arguments to _client unchanged. The only logic added is that the id lists and find results turn
 * null into an empty array.
 */
using GalleLin.AssaAbloyWrapper.AccessControl;

namespace GalleLin.AssaAbloyWrapper
{
    public class AccessControlWrapper : Wrapper<AccessControlInterfaceClient>
    {
        /// <summary>
        /// Only constructs the client; the binding and endpoint address arrive already prepared, so
        /// security and size settings are not chosen here.
        /// </summary>
        protected override AccessControlInterfaceClient Create(System.ServiceModel.WSHttpBinding binding, System.ServiceModel.EndpointAddress address)
        {
            return new AccessControlInterfaceClient(binding, address);
        }

        /// <summary>
        /// Reads the credentials off _client, so it only works once a client exists; with a null
        /// _client it throws instead of returning null.
        /// </summary>
        protected override System.ServiceModel.Description.ClientCredentials GetClientCredentials()
        {
            return _client.ClientCredentials;
        }


        /// <summary>
        /// Passes url and the encryption flag straight to the base Open and adds no setup of its
        /// own.
        /// </summary>
        public void Open(string url, bool useEncryption)
        {
            base.Open(url, useEncryption);
        }

        /// <summary>
        /// Null-conditional, so closing a wrapper whose client was never created does nothing
        /// instead of throwing.
        /// </summary>
        public void Close()
        {
            _client?.Close();
        }

        /// <summary>
        /// Every forwarding call from here on dereferences _client without the null check Close
        /// has, so with no client they throw NullReferenceException.
        /// </summary>
        public void clearAll(DsrUUID requestId)
        {
            _client.clearAll(requestId);
        }

        public void deviceSpecificCommand(string accessPointId, DeviceSpecificCommandType deviceSpecificCommandType)
        {
            _client.deviceSpecificCommand(accessPointId, deviceSpecificCommandType);
        }

        // An empty list comes from the DSR as no elements, which the generated client reads as
        // null: the id lists and finds give an empty array instead.
        public string[] getUserIds()
        {
            return _client.getUserIds() ?? [];
        }

        public User[] findUsers(string[] userIds)
        {
            return _client.findUsers(userIds) ?? [];
        }

        public string[] getAuthorizationIds()
        {
            return _client.getAuthorizationIds() ?? [];
        }

        public Authorization[] findAuthorizations(string[] authorizationIds)
        {
            return _client.findAuthorizations(authorizationIds) ?? [];
        }

        /// <summary>
        /// Returns whatever string the service sends back for the new user; the add methods below
        /// do the same and nothing here checks the value.
        /// </summary>
        public string addUser(User user, DsrUUID requestId)
        {
            return _client.addUser(user, requestId);
        }

        public void modifyUser(User user, DsrUUID requestId)
        {
            _client.modifyUser(user, requestId);
        }

        /// <summary>
        /// Takes many user ids but a single authorization id; the array goes to the service exactly
        /// as passed, without filtering or de-duplication.
        /// </summary>
        public void removeUsersFromAuthorization(string[] userId, string authorizationId, DsrUUID requestId)
        {
            _client.removeUsersFromAuthorization(userId, authorizationId, requestId);
        }

        public void removeUser(string userId, DsrUUID requestId)
        {
            _client.removeUser(userId, requestId);
        }

        public string[] getScheduleIds()
        {
            return _client.getScheduleIds() ?? [];
        }

        public Schedule[] findSchedules(string[] scheduleIds)
        {
            return _client.findSchedules(scheduleIds) ?? [];
        }

        public string[] getAccessPointModeIds()
        {
            return _client.getAccessPointModeIds() ?? [];
        }
        public AccessPointMode[] findAccessPointModes(string[] accessPointModeIds)
        {
            return _client.findAccessPointModes(accessPointModeIds) ?? [];
        }

        public string addSchedule(Schedule schedule, DsrUUID requestId)
        {
            return _client.addSchedule(schedule, requestId);
        }

        public void modifySchedule(Schedule schedule, DsrUUID requestId)
        {
            _client.modifySchedule(schedule, requestId);
        }

        /// <summary>
        /// Takes the schedule's id as a string rather than a Schedule object, unlike addSchedule
        /// and modifySchedule.
        /// </summary>
        public void removeSchedule(string schedule, DsrUUID requestId)
        {
            _client.removeSchedule(schedule, requestId);
        }

        public void removeAuthorization(string authorization, DsrUUID requestId)
        {
            _client.removeAuthorization(authorization, requestId);
        }

        public void removeAccessPointMode(string accessPointModeId, DsrUUID requestId)
        {
            _client.removeAccessPointMode(accessPointModeId, requestId);
        }

        /// <summary>
        /// The DateTime goes out as passed, with no time-zone or Kind conversion here, so the
        /// caller decides whether it is local or UTC.
        /// </summary>
        public void setDateTime(string accessPointId, DateTime date)
        {
            _client.setDateTime(accessPointId, date);
        }

        public void removeDayExceptionGroupFromSchedule(string scheduleId, string dayExceptionGroupId, DsrUUID requestId)
        {
            _client.removeDayExceptionGroupFromSchedule(scheduleId, dayExceptionGroupId, requestId);
        }

        public string addDayExceptionGroup(DayExceptionGroup dayExceptionGroup, DsrUUID requestId)
        {
            return _client.addDayExceptionGroup(dayExceptionGroup, requestId);
        }

        public void modifyDayExceptionGroup(DayExceptionGroup dayExceptionGroup, DsrUUID requestId)
        {
            _client.modifyDayExceptionGroup(dayExceptionGroup, requestId);
        }

        public void removeDayExceptionGroup(string dayExceptionGroup, DsrUUID requestId)
        {
            _client.removeDayExceptionGroup(dayExceptionGroup, requestId);
        }

        public string[] getDayExceptionIds()
        {
            return _client.getDayExceptionIds() ?? [];
        }

        public DayException[] findDayExceptions(string[] getDayExceptionIds)
        {
            return _client.findDayExceptions(getDayExceptionIds) ?? [];
        }

        public string[] getDayExceptionGroupIds()
        {
            return _client.getDayExceptionGroupIds() ?? [];
        }

        public DayExceptionGroup[] findDayExceptionGroups(string[] getDayExceptionGroupIds)
        {
            return _client.findDayExceptionGroups(getDayExceptionGroupIds) ?? [];
        }

        public void removeDayExceptionFromDayExceptionGroup(string dayExceptionGroupId, string dayExceptionId, DsrUUID requestId)
        {
             _client.removeDayExceptionFromDayExceptionGroup(dayExceptionGroupId, dayExceptionId, requestId);
        }

        public string addDayException(DayException dayException, DsrUUID requestId)
        {
            return _client.addDayException(dayException, requestId);
        }

        public string[] getDayPeriodIds()
        {
            return _client.getDayPeriodIds() ?? [];
        }

        public DayPeriod[] findDayPeriods(string[] dayPeriodIds)
        {
            return _client.findDayPeriods(dayPeriodIds) ?? [];
        }

        public void removeDayPeriodFromSchedule(string v1, string v2, DsrUUID dsrUUID)
        {
            _client.removeDayPeriodFromSchedule(v1, v2, dsrUUID);
        }

        public string addDayPeriod(DayPeriod period, DsrUUID dsrUUID)
        {
            return _client.addDayPeriod(period, dsrUUID);
        }

        public void modifyDayPeriod(DayPeriod period, DsrUUID dsrUUID)
        {
             _client.modifyDayPeriod(period, dsrUUID);
        }

        public void removeDayPeriod(string v, DsrUUID dsrUUID)
        {
            _client.removeDayPeriod(v, dsrUUID);
        }

        public void modifyAuthorization(Authorization au, DsrUUID dsrUUID)
        {
            _client.modifyAuthorization(au, dsrUUID);
        }

        public string addAuthorization(Authorization au, DsrUUID dsrUUID)
        {
            return _client.addAuthorization(au, dsrUUID);
        }

        /// <summary>
        /// unlockTime is forwarded with no range check, so zero or negative values reach the
        /// service unchanged.
        /// </summary>
        public void pulseOpen(string v, int unlockTime)
        {
            _client.pulseOpen(v, unlockTime);
        }

        public void unlock(string accessPointId)
        {
            _client.unlock(accessPointId);
        }

        /// <summary>
        /// The @ makes lock a verbatim identifier, needed because lock is a C# keyword; the
        /// generated client's method carries the same escaped name.
        /// </summary>
        public void @lock(string accessPointId)
        {
            _client.@lock(accessPointId);
        }

        public void reset(string accessPointId)
        {
            _client.reset(accessPointId);
        }

        public void modifyDayException(DayException de, DsrUUID dsrUUID)
        {
            _client.modifyDayException(de, dsrUUID);
        }

        public void removeDayException(string address, DsrUUID dsrUUID)
        {
            _client.removeDayException(address, dsrUUID);
        }

        public void reloadAccessPointProvisioningData(string address, DsrUUID dsrUUID)
        {
            _client.reloadAccessPointProvisioningData(address, dsrUUID);
        }

        /// <summary>
        /// Same shape as removeUsersFromAuthorization: strings is the array of ids and v the single
        /// authorization id, passed in that order.
        /// </summary>
        public void removeAccessPointsFromAuthorization(string[] strings, string v, DsrUUID dsrUUID)
        {
            _client.removeAccessPointsFromAuthorization(strings, v, dsrUUID);
        }

        public void modifyAccessPointMode(AccessPointMode au, DsrUUID dsrUUID)
        {
            _client.modifyAccessPointMode(au, dsrUUID);
        }

        public string addAccessPointMode(AccessPointMode doorMode, DsrUUID dsrUUID)
        {
            return _client.addAccessPointMode(doorMode, dsrUUID);
        }

        /// <summary>
        /// Unlike the finds above, the result is returned without empty-array substitution, so
        /// callers must handle null themselves; the type is AccessControl's LogEntry, not the
        /// DsrCallback one.
        /// </summary>
        public LogEntry[] getNewLogs(string accessPointId)
        {
            return _client.getNewLogs(accessPointId);
        }
    }
}
