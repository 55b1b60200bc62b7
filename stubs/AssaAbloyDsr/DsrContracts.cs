// Stands in for the DSR's service side of its two SOAP contracts (Management, AccessControl): only the
// operations the stand-in answers (those GalleLin.Communicators.AssaAbloyCommunicator's start, door commands and downloads call), with the
// actions and message contracts of GalleLin.AssaAbloyWrapper's generated clients, so a request from
// ManagementInterfaceClient / AccessControlInterfaceClient lands on them.
using System.ServiceModel;
using Management = GalleLin.AssaAbloyWrapper.Management;
using AccessControl = GalleLin.AssaAbloyWrapper.AccessControl;

namespace AssaAbloyDsr;

/// <summary>
/// A request for an operation not declared here matches no action, so WCF answers it with an
/// action-not-supported fault rather than a DSR reply.
/// </summary>
[ServiceContract(Namespace = Dsr.Namespace, Name = "ManagementInterface")]
public interface IDsrManagement
{
    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/registerCallbackRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/registerCallbackResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.registerCallbackResponse registerCallback(Management.registerCallback request);

    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/unRegisterCallbackRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/unRegisterCallbackResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.unRegisterCallbackResponse unRegisterCallback(Management.unRegisterCallback request);

    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/listAllAccessPointsRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/listAllAccessPointsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.listAllAccessPointsResponse listAllAccessPoints(Management.listAllAccessPoints request);

    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/getVersionInfoRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/getVersionInfoResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.getVersionInfoResponse getVersionInfo(Management.getVersionInfo request);

    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/setAccessPointEndpointParamsRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/setAccessPointEndpointParamsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.setAccessPointEndpointParamsResponse setAccessPointEndpointParams(Management.setAccessPointEndpointParams request);
}

[ServiceContract(Namespace = Dsr.Namespace, Name = "AccessControlInterface")]
public interface IDsrAccessControl
{
    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/unlockRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/unlockResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.unlockResponse unlock(AccessControl.unlock request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/lockRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/lockResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.lockResponse @lock(AccessControl.@lock request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/resetRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/resetResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.resetResponse reset(AccessControl.reset request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/pulseOpenRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/pulseOpenResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.pulseOpenResponse pulseOpen(AccessControl.pulseOpen request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/deviceSpecificCommandRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/deviceSpecificCommandResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.deviceSpecificCommandResponse deviceSpecificCommand(AccessControl.deviceSpecificCommand request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/setDateTimeRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/setDateTimeResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.setDateTimeResponse setDateTime(AccessControl.setDateTime request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/reloadAccessPointProvisioningDataRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/reloadAccessPointProvisioningDataResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.reloadAccessPointProvisioningDataResponse reloadAccessPointProvisioningData(AccessControl.reloadAccessPointProvisioningData request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/getUserIdsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/getUserIdsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.getUserIdsResponse getUserIds(AccessControl.getUserIds request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/findUsersRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/findUsersResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.findUsersResponse findUsers(AccessControl.findUsers request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/addUserRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/addUserResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.addUserResponse addUser(AccessControl.addUser request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/modifyUserRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/modifyUserResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.modifyUserResponse modifyUser(AccessControl.modifyUser request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeUserRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeUserResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeUserResponse removeUser(AccessControl.removeUser request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeUsersFromAuthorizationRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeUsersFromAuthorizationResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeUsersFromAuthorizationResponse removeUsersFromAuthorization(AccessControl.removeUsersFromAuthorization request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/getAuthorizationIdsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/getAuthorizationIdsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.getAuthorizationIdsResponse getAuthorizationIds(AccessControl.getAuthorizationIds request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/findAuthorizationsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/findAuthorizationsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.findAuthorizationsResponse findAuthorizations(AccessControl.findAuthorizations request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/addAuthorizationRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/addAuthorizationResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.addAuthorizationResponse addAuthorization(AccessControl.addAuthorization request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/modifyAuthorizationRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/modifyAuthorizationResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.modifyAuthorizationResponse modifyAuthorization(AccessControl.modifyAuthorization request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeAuthorizationRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeAuthorizationResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeAuthorizationResponse removeAuthorization(AccessControl.removeAuthorization request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeAccessPointsFromAuthorizationRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeAccessPointsFromAuthorizationResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeAccessPointsFromAuthorizationResponse removeAccessPointsFromAuthorization(AccessControl.removeAccessPointsFromAuthorization request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/getScheduleIdsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/getScheduleIdsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.getScheduleIdsResponse getScheduleIds(AccessControl.getScheduleIds request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/findSchedulesRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/findSchedulesResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.findSchedulesResponse findSchedules(AccessControl.findSchedules request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/addScheduleRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/addScheduleResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.addScheduleResponse addSchedule(AccessControl.addSchedule request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/modifyScheduleRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/modifyScheduleResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.modifyScheduleResponse modifySchedule(AccessControl.modifySchedule request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeScheduleRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeScheduleResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeScheduleResponse removeSchedule(AccessControl.removeSchedule request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/getAccessPointModeIdsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/getAccessPointModeIdsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.getAccessPointModeIdsResponse getAccessPointModeIds(AccessControl.getAccessPointModeIds request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/findAccessPointModesRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/findAccessPointModesResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.findAccessPointModesResponse findAccessPointModes(AccessControl.findAccessPointModes request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/addAccessPointModeRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/addAccessPointModeResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.addAccessPointModeResponse addAccessPointMode(AccessControl.addAccessPointMode request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/modifyAccessPointModeRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/modifyAccessPointModeResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.modifyAccessPointModeResponse modifyAccessPointMode(AccessControl.modifyAccessPointMode request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeAccessPointModeRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeAccessPointModeResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeAccessPointModeResponse removeAccessPointMode(AccessControl.removeAccessPointMode request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/getDayExceptionIdsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/getDayExceptionIdsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.getDayExceptionIdsResponse getDayExceptionIds(AccessControl.getDayExceptionIds request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/findDayExceptionsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/findDayExceptionsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.findDayExceptionsResponse findDayExceptions(AccessControl.findDayExceptions request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/addDayExceptionRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/addDayExceptionResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.addDayExceptionResponse addDayException(AccessControl.addDayException request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/modifyDayExceptionRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/modifyDayExceptionResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.modifyDayExceptionResponse modifyDayException(AccessControl.modifyDayException request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeDayExceptionRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeDayExceptionResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeDayExceptionResponse removeDayException(AccessControl.removeDayException request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/getDayExceptionGroupIdsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/getDayExceptionGroupIdsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.getDayExceptionGroupIdsResponse getDayExceptionGroupIds(AccessControl.getDayExceptionGroupIds request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/findDayExceptionGroupsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/findDayExceptionGroupsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.findDayExceptionGroupsResponse findDayExceptionGroups(AccessControl.findDayExceptionGroups request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/addDayExceptionGroupRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/addDayExceptionGroupResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.addDayExceptionGroupResponse addDayExceptionGroup(AccessControl.addDayExceptionGroup request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/modifyDayExceptionGroupRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/modifyDayExceptionGroupResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.modifyDayExceptionGroupResponse modifyDayExceptionGroup(AccessControl.modifyDayExceptionGroup request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeDayExceptionGroupRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeDayExceptionGroupResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeDayExceptionGroupResponse removeDayExceptionGroup(AccessControl.removeDayExceptionGroup request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeDayExceptionFromDayExceptionGroupRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeDayExceptionFromDayExceptionGroupResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeDayExceptionFromDayExceptionGroupResponse removeDayExceptionFromDayExceptionGroup(AccessControl.removeDayExceptionFromDayExceptionGroup request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeDayExceptionGroupFromScheduleRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeDayExceptionGroupFromScheduleResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeDayExceptionGroupFromScheduleResponse removeDayExceptionGroupFromSchedule(AccessControl.removeDayExceptionGroupFromSchedule request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/getDayPeriodIdsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/getDayPeriodIdsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.getDayPeriodIdsResponse getDayPeriodIds(AccessControl.getDayPeriodIds request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/findDayPeriodsRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/findDayPeriodsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.findDayPeriodsResponse findDayPeriods(AccessControl.findDayPeriods request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/addDayPeriodRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/addDayPeriodResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.addDayPeriodResponse addDayPeriod(AccessControl.addDayPeriod request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/modifyDayPeriodRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/modifyDayPeriodResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.modifyDayPeriodResponse modifyDayPeriod(AccessControl.modifyDayPeriod request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeDayPeriodRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeDayPeriodResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeDayPeriodResponse removeDayPeriod(AccessControl.removeDayPeriod request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/removeDayPeriodFromScheduleRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/removeDayPeriodFromScheduleResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.removeDayPeriodFromScheduleResponse removeDayPeriodFromSchedule(AccessControl.removeDayPeriodFromSchedule request);
}
