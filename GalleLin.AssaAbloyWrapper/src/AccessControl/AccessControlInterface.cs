#pragma warning disable
#pragma warning restore
namespace GalleLin.AssaAbloyWrapper.AccessControl {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", ConfigurationName="GalleLin.AssaAbloyWrapper.AccessControl.AccessControlInterface")]
    public interface AccessControlInterface {
        
        // CODEGEN: Generating message contract since the operation modifyDayExceptionGroup is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionGroupRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionGroupResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionGroup/" +
            "Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.modifyDayExceptionGroupResponse modifyDayExceptionGroup(GalleLin.AssaAbloyWrapper.AccessControl.modifyDayExceptionGroup request);
        
        // CODEGEN: Generating message contract since the operation findSchedules is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findSchedulesRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findSchedulesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findSchedules/Faul" +
            "t/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="schedules")]
        GalleLin.AssaAbloyWrapper.AccessControl.findSchedulesResponse findSchedules(GalleLin.AssaAbloyWrapper.AccessControl.findSchedules request);
        
        // CODEGEN: Generating message contract since the operation removeSchedule is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeScheduleRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeScheduleRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeSchedule/Faul" +
            "t/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeScheduleResponse removeSchedule(GalleLin.AssaAbloyWrapper.AccessControl.removeSchedule request);
        
        // CODEGEN: Generating message contract since the operation removeDayPeriodFromSchedule is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodFromScheduleRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodFromScheduleRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodFromSch" +
            "edule/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeDayPeriodFromScheduleResponse removeDayPeriodFromSchedule(GalleLin.AssaAbloyWrapper.AccessControl.removeDayPeriodFromSchedule request);
        
        // CODEGEN: Generating message contract since the operation removeAccessPointMode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointModeReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointModeRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointMode" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeAccessPointModeResponse removeAccessPointMode(GalleLin.AssaAbloyWrapper.AccessControl.removeAccessPointMode request);
        
        // CODEGEN: Generating message contract since the operation pulseOpen is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/pulseOpenRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/pulseOpenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/pulseOpen/Fault/" +
            "DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.pulseOpenResponse pulseOpen(GalleLin.AssaAbloyWrapper.AccessControl.pulseOpen request);
        
        // CODEGEN: Generating message contract since the operation modifyDayPeriod is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayPeriodRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayPeriodRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayPeriod/Fau" +
            "lt/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.modifyDayPeriodResponse modifyDayPeriod(GalleLin.AssaAbloyWrapper.AccessControl.modifyDayPeriod request);
        
        // CODEGEN: Generating message contract since the operation setDateTime is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setDateTimeRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setDateTimeRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setDateTime/Faul" +
            "t/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.setDateTimeResponse setDateTime(GalleLin.AssaAbloyWrapper.AccessControl.setDateTime request);
        
        // CODEGEN: Generating message contract since the operation findAuthorizations is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAuthorizationsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAuthorizationsRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAuthorizatio" +
            "ns/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="authorizations")]
        GalleLin.AssaAbloyWrapper.AccessControl.findAuthorizationsResponse findAuthorizations(GalleLin.AssaAbloyWrapper.AccessControl.findAuthorizations request);
        
        // CODEGEN: Generating message contract since the operation removeAccessPointsFromAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointsFromAutho" +
            "rizationRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPoints" +
            "FromAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointsFr" +
            "omAuthorization/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeAccessPointsFromAuthorizationResponse removeAccessPointsFromAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.removeAccessPointsFromAuthorization request);
        
        // CODEGEN: Generating message contract since the operation removeAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAuthorizationReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAuthorizationResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAuthorizatio" +
            "n/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeAuthorizationResponse removeAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.removeAuthorization request);
        
        // CODEGEN: Generating message contract since the operation addAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAuthorizationRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAuthorization" +
            "Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAuthorization" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.addAuthorizationResponse addAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.addAuthorization request);
        
        // CODEGEN: Generating message contract since the operation addDayExceptionToDayExceptionGroup is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionToDayExcep" +
            "tionGroupRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayException" +
            "ToDayExceptionGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayException" +
            "ToDayExceptionGroup/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.addDayExceptionToDayExceptionGroupResponse addDayExceptionToDayExceptionGroup(GalleLin.AssaAbloyWrapper.AccessControl.addDayExceptionToDayExceptionGroup request);
        
        // CODEGEN: Generating message contract since the operation getLogsByDate is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getLogsByDateRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getLogsByDateRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getLogsByDat" +
            "e/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="logEntry")]
        GalleLin.AssaAbloyWrapper.AccessControl.getLogsByDateResponse getLogsByDate(GalleLin.AssaAbloyWrapper.AccessControl.getLogsByDate request);
        
        // CODEGEN: Generating message contract since the operation getNewLogs is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getNewLogsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getNewLogsRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getNewLogs/Faul" +
            "t/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="logEntry")]
        GalleLin.AssaAbloyWrapper.AccessControl.getNewLogsResponse getNewLogs(GalleLin.AssaAbloyWrapper.AccessControl.getNewLogs request);
        
        // CODEGEN: Generating message contract since the operation modifyAccessPointMode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAccessPointModeRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAccessPointModeResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAccessPointM" +
            "ode/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.modifyAccessPointModeResponse modifyAccessPointMode(GalleLin.AssaAbloyWrapper.AccessControl.modifyAccessPointMode request);
        
        // CODEGEN: Generating message contract since the operation findDayExceptionGroups is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionGroupsReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionGroupsResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionG" +
            "roups/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="dayExceptionGroups")]
        GalleLin.AssaAbloyWrapper.AccessControl.findDayExceptionGroupsResponse findDayExceptionGroups(GalleLin.AssaAbloyWrapper.AccessControl.findDayExceptionGroups request);
        
        // CODEGEN: Generating message contract since the operation removeDayException is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExcepti" +
            "on/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeDayExceptionResponse removeDayException(GalleLin.AssaAbloyWrapper.AccessControl.removeDayException request);
        
        // CODEGEN: Generating message contract since the operation findDayPeriods is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayPeriodsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayPeriodsRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayPeriods" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="dayPeriods")]
        GalleLin.AssaAbloyWrapper.AccessControl.findDayPeriodsResponse findDayPeriods(GalleLin.AssaAbloyWrapper.AccessControl.findDayPeriods request);
        
        // CODEGEN: Generating message contract since the operation findAccessPointModes is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAccessPointModesRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAccessPointModesResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAccessPointM" +
            "odes/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPointModes")]
        GalleLin.AssaAbloyWrapper.AccessControl.findAccessPointModesResponse findAccessPointModes(GalleLin.AssaAbloyWrapper.AccessControl.findAccessPointModes request);
        
        // CODEGEN: Generating message contract since the operation deleteAllOrphanEntities is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deleteAllOrphanEntitiesRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deleteAllOrphanEntitiesRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deleteAllOrphanEn" +
            "tities/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.deleteAllOrphanEntitiesResponse deleteAllOrphanEntities(GalleLin.AssaAbloyWrapper.AccessControl.deleteAllOrphanEntities request);
        
        // CODEGEN: Generating message contract since the operation setAuthorizationTypeForAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setAuthorizationTypeForAut" +
            "horizationRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setAuthorizatio" +
            "nTypeForAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setAuthorizati" +
            "onTypeForAuthorization/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.setAuthorizationTypeForAuthorizationResponse setAuthorizationTypeForAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.setAuthorizationTypeForAuthorization request);
        
        // CODEGEN: Generating message contract since the operation setNewScheduleInAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setNewScheduleInAuthoriza" +
            "tionRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setNewScheduleInAut" +
            "horizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setNewSchedule" +
            "InAuthorization/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.setNewScheduleInAuthorizationResponse setNewScheduleInAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.setNewScheduleInAuthorization request);
        
        // CODEGEN: Generating message contract since the operation getEntityIdCountForAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getEntityIdCountForAccess" +
            "PointRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getEntityIdCountF" +
            "orAccessPointResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getEntityIdC" +
            "ountForAccessPoint/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="count")]
        GalleLin.AssaAbloyWrapper.AccessControl.getEntityIdCountForAccessPointResponse getEntityIdCountForAccessPoint(GalleLin.AssaAbloyWrapper.AccessControl.getEntityIdCountForAccessPoint request);
        
        // CODEGEN: Generating message contract since the operation findUsers is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findUsersRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findUsersRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findUsers" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="users")]
        GalleLin.AssaAbloyWrapper.AccessControl.findUsersResponse findUsers(GalleLin.AssaAbloyWrapper.AccessControl.findUsers request);
        
        // CODEGEN: Generating message contract since the operation deviceSpecificCommand is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deviceSpecificCommandRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deviceSpecificCommandResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deviceSpecific" +
            "Command/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.deviceSpecificCommandResponse deviceSpecificCommand(GalleLin.AssaAbloyWrapper.AccessControl.deviceSpecificCommand request);
        
        // CODEGEN: Generating message contract since the operation reloadAccessPointProvisioningData is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reloadAccessPointProvisio" +
            "ningDataRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reloadAccessPoin" +
            "tProvisioningDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reloadAcces" +
            "sPointProvisioningData/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.reloadAccessPointProvisioningDataResponse reloadAccessPointProvisioningData(GalleLin.AssaAbloyWrapper.AccessControl.reloadAccessPointProvisioningData request);
        
        // CODEGEN: Generating message contract since the operation removeUsersFromAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUsersFromAuthoriza" +
            "tionRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUsersFromAut" +
            "horizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUser" +
            "sFromAuthorization/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeUsersFromAuthorizationResponse removeUsersFromAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.removeUsersFromAuthorization request);
        
        // CODEGEN: Generating message contract since the operation removeDayPeriod is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriod/Fau" +
            "lt/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeDayPeriodResponse removeDayPeriod(GalleLin.AssaAbloyWrapper.AccessControl.removeDayPeriod request);
        
        // CODEGEN: Generating message contract since the operation unlock is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/unlockRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/unlockResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/unlock/Fault/" +
            "DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.unlockResponse unlock(GalleLin.AssaAbloyWrapper.AccessControl.unlock request);
        
        // CODEGEN: Generating message contract since the operation removeDayExceptionGroupFromSchedule is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupFr" +
            "omScheduleRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExce" +
            "ptionGroupFromScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayEx" +
            "ceptionGroupFromSchedule/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeDayExceptionGroupFromScheduleResponse removeDayExceptionGroupFromSchedule(GalleLin.AssaAbloyWrapper.AccessControl.removeDayExceptionGroupFromSchedule request);
        
        // CODEGEN: Generating message contract since the operation getDateTime is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDateTimeRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDateTimeRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDateTime/Faul" +
            "t/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.getDateTimeResponse getDateTime(GalleLin.AssaAbloyWrapper.AccessControl.getDateTime request);
        
        // CODEGEN: Generating message contract since the operation findEntityIdsForAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findEntityIdsFor" +
            "AccessPointRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findEntit" +
            "yIdsForAccessPointResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findEntit" +
            "yIdsForAccessPoint/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="entity")]
        GalleLin.AssaAbloyWrapper.AccessControl.findEntityIdsForAccessPointResponse findEntityIdsForAccessPoint(GalleLin.AssaAbloyWrapper.AccessControl.findEntityIdsForAccessPoint request);
        
        // CODEGEN: Generating message contract since the operation getAuthorizationIds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAuthorizationIdsRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAuthorizationIdsRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAuthori" +
            "zationIds/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="entity")]
        GalleLin.AssaAbloyWrapper.AccessControl.getAuthorizationIdsResponse getAuthorizationIds(GalleLin.AssaAbloyWrapper.AccessControl.getAuthorizationIds request);
        
        // CODEGEN: Generating message contract since the operation addDayPeriodToSchedule is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodToScheduleR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodToSchedule" +
            "Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPerio" +
            "dToSchedule/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.addDayPeriodToScheduleResponse addDayPeriodToSchedule(GalleLin.AssaAbloyWrapper.AccessControl.addDayPeriodToSchedule request);
        
        // CODEGEN: Generating message contract since the operation addUsersToAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUsersToAuthorizatio" +
            "nRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUsersToAuthori" +
            "zationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUsersTo" +
            "Authorization/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.addUsersToAuthorizationResponse addUsersToAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.addUsersToAuthorization request);
        
        // CODEGEN: Generating message contract since the operation addAccessPointMode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointModeReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointModeRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointMode" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.addAccessPointModeResponse addAccessPointMode(GalleLin.AssaAbloyWrapper.AccessControl.addAccessPointMode request);
        
        // CODEGEN: Generating message contract since the operation addDayPeriod is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriod/Fault" +
            "/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.addDayPeriodResponse addDayPeriod(GalleLin.AssaAbloyWrapper.AccessControl.addDayPeriod request);
        
        // CODEGEN: Generating message contract since the operation getDayExceptionIds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionIdsReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionIdsResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExcepti" +
            "onIds/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="entity")]
        GalleLin.AssaAbloyWrapper.AccessControl.getDayExceptionIdsResponse getDayExceptionIds(GalleLin.AssaAbloyWrapper.AccessControl.getDayExceptionIds request);
        
        // CODEGEN: Generating message contract since the operation addDayExceptionGroup is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExcepti" +
            "onGroup/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.addDayExceptionGroupResponse addDayExceptionGroup(GalleLin.AssaAbloyWrapper.AccessControl.addDayExceptionGroup request);
        
        // CODEGEN: Generating message contract since the operation getUserIds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getUserIdsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getUserIdsRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getUserIds/Faul" +
            "t/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="entity")]
        GalleLin.AssaAbloyWrapper.AccessControl.getUserIdsResponse getUserIds(GalleLin.AssaAbloyWrapper.AccessControl.getUserIds request);
        
        // CODEGEN: Generating message contract since the operation modifyDayException is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExc" +
            "eption/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.modifyDayExceptionResponse modifyDayException(GalleLin.AssaAbloyWrapper.AccessControl.modifyDayException request);
        
        // CODEGEN: Generating message contract since the operation reset is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/resetRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/resetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reset/Fault/D" +
            "oorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.resetResponse reset(GalleLin.AssaAbloyWrapper.AccessControl.reset request);
        
        // CODEGEN: Generating message contract since the operation getScheduleIds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getScheduleIdsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getScheduleIdsRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getSchedule" +
            "Ids/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="entity")]
        GalleLin.AssaAbloyWrapper.AccessControl.getScheduleIdsResponse getScheduleIds(GalleLin.AssaAbloyWrapper.AccessControl.getScheduleIds request);
        
        // CODEGEN: Generating message contract since the operation removeAllAuthorizationsFromAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAllAuthorizations" +
            "FromAccessPointRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeA" +
            "llAuthorizationsFromAccessPointResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAllA" +
            "uthorizationsFromAccessPoint/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.removeAllAuthorizationsFromAccessPointResponse removeAllAuthorizationsFromAccessPoint(GalleLin.AssaAbloyWrapper.AccessControl.removeAllAuthorizationsFromAccessPoint request);
        
        // CODEGEN: Generating message contract since the operation removeDayExceptionFromDayExceptionGroup is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionFromD" +
            "ayExceptionGroupRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDa" +
            "yExceptionFromDayExceptionGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayEx" +
            "ceptionFromDayExceptionGroup/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeDayExceptionFromDayExceptionGroupResponse removeDayExceptionFromDayExceptionGroup(GalleLin.AssaAbloyWrapper.AccessControl.removeDayExceptionFromDayExceptionGroup request);
        
        // CODEGEN: Generating message contract since the operation getAccessPointModeIds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAccessPointModeIdsR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAccessPointModeIdsRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAccess" +
            "PointModeIds/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="entity")]
        GalleLin.AssaAbloyWrapper.AccessControl.getAccessPointModeIdsResponse getAccessPointModeIds(GalleLin.AssaAbloyWrapper.AccessControl.getAccessPointModeIds request);
        
        // CODEGEN: Generating message contract since the operation addAccessPointsToAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointsToAuth" +
            "orizationRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPoint" +
            "sToAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessP" +
            "ointsToAuthorization/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.addAccessPointsToAuthorizationResponse addAccessPointsToAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.addAccessPointsToAuthorization request);
        
        // CODEGEN: Generating message contract since the operation modifySchedule is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyScheduleRequest" +
            "", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyScheduleRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifySchedule" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.modifyScheduleResponse modifySchedule(GalleLin.AssaAbloyWrapper.AccessControl.modifySchedule request);
        
        // CODEGEN: Generating message contract since the operation removeUserCascading is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserCascadingRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserCascadingResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserCasc" +
            "ading/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeUserCascadingResponse removeUserCascading(GalleLin.AssaAbloyWrapper.AccessControl.removeUserCascading request);
        
        // CODEGEN: Generating message contract since the operation addUser is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUserRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUser/Fault/D" +
            "oorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.addUserResponse addUser(GalleLin.AssaAbloyWrapper.AccessControl.addUser request);
        
        // CODEGEN: Generating message contract since the operation addDayExceptionGroupToSchedule is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupToSc" +
            "heduleRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionG" +
            "roupToScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExce" +
            "ptionGroupToSchedule/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.addDayExceptionGroupToScheduleResponse addDayExceptionGroupToSchedule(GalleLin.AssaAbloyWrapper.AccessControl.addDayExceptionGroupToSchedule request);
        
        // CODEGEN: Generating message contract since the operation clearAll is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/clearAllRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/clearAllResponse" +
            "")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.clearAllResponse clearAll(GalleLin.AssaAbloyWrapper.AccessControl.clearAll request);
        
        // CODEGEN: Generating message contract since the operation addSchedule is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addScheduleRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addScheduleResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addSchedule/" +
            "Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.addScheduleResponse addSchedule(GalleLin.AssaAbloyWrapper.AccessControl.addSchedule request);
        
        // CODEGEN: Generating message contract since the operation getDayExceptionGroupIds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionGroupIds" +
            "Request", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionGrou" +
            "pIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExc" +
            "eptionGroupIds/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="entity")]
        GalleLin.AssaAbloyWrapper.AccessControl.getDayExceptionGroupIdsResponse getDayExceptionGroupIds(GalleLin.AssaAbloyWrapper.AccessControl.getDayExceptionGroupIds request);
        
        // CODEGEN: Generating message contract since the operation removeDayExceptionGroup is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroup" +
            "Request", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGr" +
            "oupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDay" +
            "ExceptionGroup/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeDayExceptionGroupResponse removeDayExceptionGroup(GalleLin.AssaAbloyWrapper.AccessControl.removeDayExceptionGroup request);
        
        // CODEGEN: Generating message contract since the operation modifyUser is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyUserRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyUserRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyUser/Faul" +
            "t/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.modifyUserResponse modifyUser(GalleLin.AssaAbloyWrapper.AccessControl.modifyUser request);
        
        // CODEGEN: Generating message contract since the operation addDayException is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionRequest" +
            "", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExcepti" +
            "on/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.addDayExceptionResponse addDayException(GalleLin.AssaAbloyWrapper.AccessControl.addDayException request);
        
        // CODEGEN: Generating message contract since the operation removeUser is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUser/Fault" +
            "/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.removeUserResponse removeUser(GalleLin.AssaAbloyWrapper.AccessControl.removeUser request);
        
        // CODEGEN: Generating message contract since the operation uploadBulkProvisioningDataFile is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/uploadBulkProvisioningDa" +
            "taFileRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/uploadBulkProvisi" +
            "oningDataFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/uploadBulkPr" +
            "ovisioningDataFile/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.AccessControl.uploadBulkProvisioningDataFileResponse uploadBulkProvisioningDataFile(GalleLin.AssaAbloyWrapper.AccessControl.uploadBulkProvisioningDataFile request);
        
        // CODEGEN: Generating message contract since the operation modifyAuthorization is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAuthorizationRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAuthorizationResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAuthoriza" +
            "tion/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.modifyAuthorizationResponse modifyAuthorization(GalleLin.AssaAbloyWrapper.AccessControl.modifyAuthorization request);
        
        // CODEGEN: Generating message contract since the operation findDayExceptions is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionsReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionsRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExcep" +
            "tions/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="dayExceptions")]
        GalleLin.AssaAbloyWrapper.AccessControl.findDayExceptionsResponse findDayExceptions(GalleLin.AssaAbloyWrapper.AccessControl.findDayExceptions request);
        
        // CODEGEN: Generating message contract since the operation lock is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/lockRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/lockResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/lock/Fault/D" +
            "oorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.lockResponse @lock(GalleLin.AssaAbloyWrapper.AccessControl.@lock request);
        
        // CODEGEN: Generating message contract since the operation addOrUpdateCardholder is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addOrUpdateCardholderReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addOrUpdateCardholde" +
            "rResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addOrUpda" +
            "teCardholder/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.AccessControl.addOrUpdateCardholderResponse addOrUpdateCardholder(GalleLin.AssaAbloyWrapper.AccessControl.addOrUpdateCardholder request);
        
        // CODEGEN: Generating message contract since the operation getDayPeriodIds is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayPeriodIdsReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayPeriodIdsResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayPeri" +
            "odIds/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="entity")]
        GalleLin.AssaAbloyWrapper.AccessControl.getDayPeriodIdsResponse getDayPeriodIds(GalleLin.AssaAbloyWrapper.AccessControl.getDayPeriodIds request);
    }
}
