namespace GalleLin.AssaAbloyWrapper.Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum LogCode {
        
        PROPRIETARY,
        
        DOOR_FORCED,
        
        DOOR_HELD,
        
        DOOR_BOLTTHROWN,
        
        DOOR_BOLTRETRACTED,
        
        MODE_PROGRAMMING,
        
        MODE_LOCKOUT,
        
        MODE_LOCKOUT_TIMED,
        
        MODE_LOCKOUT_USER,
        
        MODE_RELOCK,
        
        MODE_EMERGENCY,
        
        MODE_PANIC,
        
        MODE_RESET,
        
        MODE_NORMAL,
        
        MODE_PASSAGE,
        
        MODE_PASSAGE_TIMED,
        
        MODE_PASSAGE_USER,
        
        MODE_LOCKED,
        
        MODE_LOCKED_TIMED,
        
        MODE_LOCKED_USER,
        
        MODE_SECURED,
        
        MODE_PANIC_END,
        
        BATTERY_DEPLETED,
        
        BATTERY_REPLACED,
        
        BATTERY_CRITICAL,
        
        BATTERY_WARN,
        
        BATTERY_CHECK_ERROR,
        
        USER_MODIFY,
        
        USER_REVOKE,
        
        USER_ADD,
        
        USER_BADTIME,
        
        USER_INVALID,
        
        USER_OK,
        
        ACCESS_DENIED,
        
        ACCESS_DENIED_INVALID_PIN,
        
        ACCESS_DENIED_SCHEDULE,
        
        ACCESS_DENIED_LOCKOUT,
        
        ACCESS_DENIED_BOLTED,
        
        ACCESS_DENIED_EXPIRED,
        
        ACCESS_DENIED_BUSY,
        
        ACCESS_DENIED_SUSPENDED,
        
        ACCESS_DENIED_PANIC,
        
        ACCESS_DENIED_PASSAGE,
        
        ACCESS_GRANTED,
        
        ACCESS_GRANTED_REMOTEUNLOCK,
        
        ACCESS_GRANTED_ONE_TIME_USER,
        
        ACCESS_GRANTED_NOTIFY,
        
        ACCESS_GRANTED_DEADBOLT_OVERRIDE,
        
        ACCESS_KEYOVERRIDE,
        
        ACCESS_INVALIDENTRY,
        
        AUTHORIZATION_SUCCESS_COMMUSER,
        
        AUTHORIZATION_DENY_COMMUSER,
        
        AUTHORIZATION_SUCCESS_MASTER,
        
        AUTHORIZATION_FAIL_MASTER,
        
        LOG_LOGCLEARED,
        
        LOG_LOGWRAPPED,
        
        FIRMWARE_UPDATE_ABORT,
        
        FIRMWARE_UPDATE_ERROR,
        
        FIRMWARE_UPDATE_TIMEOUT,
        
        FIRMWARE_UPDATE_SUCCESS,
        
        FIRMWARE_UPDATE_FAIL,
        
        DB_USERDB_RESET,
        
        DB_USERDB_RESET_USER,
        
        CLOCK_DATETIMESET,
        
        CLOCK_DSTFORWARD,
        
        CLOCK_DSTBACK,
        
        CLOCK_ERROR,
        
        CLOCK_RESET,
        
        NVRAM_CLEAR,
        
        NVRAM_OK,
        
        NVRAM_CLEAR_USER,
        
        NVRAM_LAYUT_CHANGED,
        
        NVRAM_CHECKSUM,
        
        HW_MORTISE_ERROR,
        
        HW_POWER_ERROR,
        
        HW_DPAC_ERROR,
        
        COMMUNICATION_ERROR,
        
        COMMUNICATION_TIMEOUT,
        
        COMMUNICATION_HW_DISABLED,
        
        COMMUNICATION_START,
        
        COMMUNICATION_END,
        
        RESET_PERFORMED,
        
        REMOTE_AUTHORIZATION_REQUEST,
        
        RXOVERRUN,
        
        ACCESSPOINT_RXHELD,
        
        ACCESSPOINT_DELETED,
        
        ACCESSPOINT_CREATED,
        
        ACCESSPOINT_REPLACED,
        
        ACCESSPOINT_CONFIRMED,
        
        ACCESSPOINT_UNCONFIRMED,
        
        ACCESSPOINT_ONLINE,
        
        ACCESSPOINT_OFFLINE,
        
        ACCESSPOINT_REQUEST_CLOCK_RESET,
        
        INTERNAL_ERROR,
        
        LOG_RETRIEVED,
        
        FIRMWARE_TAMPERED,
        
        LOCK_TAMPERED,
        
        AUDIT_LOG,
        
        MISSED_CALLBACKS_FROM_DSR,
        
        INTEGRITY_CHECK_FAILED,
        
        PRESENT_ON_BLACKLIST,
        
        BLACKLIST_CLEARED,
        
        BLACKLIST_LOADED,
        
        ESCAPE_RETURN_START,
        
        ESCAPE_RETURN_END,
        
        ACCESSPOINT_ENABLE_ENHANCED_MODE,
        
        ACCESSPOINT_DISABLE_ENHANCED_MODE,
        
        ACCESSPOINT_CHANGE_POWER_TYPE,
        
        BULK_IMPORT_STATUS,
        
        PRIVACY_START,
        
        PRIVACY_END,
        
        ACCESS_DENIED_PRIVACY,
        
        DOOR_OPEN,
        
        DOOR_CLOSE,
        
        DOOR_EXIT,
        
        ACCESS_DENIED_NOTACTIVATED,
        
        ACCESS_DENIED_DEACTIVATED,
        
        RESPONSETYPE_PINEXISTS,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum LogFamily {
        
        ACCESS,
        
        ALARM,
        
        GENERAL,
        
        AUDIT,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum LogOriginType {
        
        CONTROLLER,
        
        DOOR,
        
        EXTENSION,
        
        DSR,
        
        CYLINDER,
        
        KEY,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", ConfigurationName="GalleLin.AssaAbloyWrapper.Management.ManagementInterface")]
    public interface ManagementInterface {
        
        // CODEGEN: Generating message contract since operation getSupportedCredentialFormats is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getSupportedCredentialFormatsReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getSupportedCredentialFormatsResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getSupportedCredentialFormats" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.Management.getSupportedCredentialFormatsResponse getSupportedCredentialFormats(GalleLin.AssaAbloyWrapper.Management.getSupportedCredentialFormats request);
        
        // CODEGEN: Generating message contract since operation listAccessPointsOnline is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsOnlineReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsOnlineRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsOnline" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPoints")]
        GalleLin.AssaAbloyWrapper.Management.listAccessPointsOnlineResponse listAccessPointsOnline(GalleLin.AssaAbloyWrapper.Management.listAccessPointsOnline request);
        
        // CODEGEN: Generating message contract since operation removeAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/removeAccessPointReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/removeAccessPointResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/removeAccessPoint/Fault" +
            "/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.removeAccessPointResponse removeAccessPoint(GalleLin.AssaAbloyWrapper.Management.removeAccessPoint request);
        
        // CODEGEN: Generating message contract since operation disableAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableAccessPointRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableAccessPointRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.disableAccessPointResponse disableAccessPoint(GalleLin.AssaAbloyWrapper.Management.disableAccessPoint request);
        
        // CODEGEN: Generating message contract since operation unRegisterCallback is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/unRegisterCallbackReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/unRegisterCallbackRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/unRegisterCallback/" +
            "Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.unRegisterCallbackResponse unRegisterCallback(GalleLin.AssaAbloyWrapper.Management.unRegisterCallback request);
        
        // CODEGEN: Generating message contract since operation findAccessPointBySerialNumber is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/findAccessPointBySerial" +
            "NumberRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/findAccessPointBySeria" +
            "lNumberResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/findAccessPointBySerial" +
            "Number/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPointBySerialNumber")]
        GalleLin.AssaAbloyWrapper.Management.findAccessPointBySerialNumberResponse findAccessPointBySerialNumber(GalleLin.AssaAbloyWrapper.Management.findAccessPointBySerialNumber request);
        
        // CODEGEN: Generating message contract since operation getAccessPointTypes is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointTypesReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointTypesRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.Management.getAccessPointTypesResponse getAccessPointTypes(GalleLin.AssaAbloyWrapper.Management.getAccessPointTypes request);
        
        // CODEGEN: Generating message contract since operation listAllAccessPoints is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAllAccessPointsRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAllAccessPointsRe" +
            "sponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPoints")]
        GalleLin.AssaAbloyWrapper.Management.listAllAccessPointsResponse listAllAccessPoints(GalleLin.AssaAbloyWrapper.Management.listAllAccessPoints request);
        
        // CODEGEN: Generating message contract since operation listCallbackEndpoints is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listCallbackEndpointsRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listCallbackEndpointsRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listCallbackEndpoints" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPoints")]
        GalleLin.AssaAbloyWrapper.Management.listCallbackEndpointsResponse listCallbackEndpoints(GalleLin.AssaAbloyWrapper.Management.listCallbackEndpoints request);
        
        // CODEGEN: Generating message contract since operation disableEnhancedMode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableEnhancedModeR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableEnhancedModeR" +
            "esponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.disableEnhancedModeResponse disableEnhancedMode(GalleLin.AssaAbloyWrapper.Management.disableEnhancedMode request);
        
        // CODEGEN: Generating message contract since operation enableAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableAccessPointReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableAccessPointRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.enableAccessPointResponse enableAccessPoint(GalleLin.AssaAbloyWrapper.Management.enableAccessPoint request);
        
        // CODEGEN: Generating message contract since operation clearAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/clearAccessPointReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/clearAccessPointRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/clearAccessPoint/" +
            "Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.clearAccessPointResponse clearAccessPoint(GalleLin.AssaAbloyWrapper.Management.clearAccessPoint request);
        
        // CODEGEN: Generating message contract since operation registerCallback is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/registerCallbackRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/registerCallbackRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.registerCallbackResponse registerCallback(GalleLin.AssaAbloyWrapper.Management.registerCallback request);
        
        // CODEGEN: Generating message contract since operation verifyAccessPointOnline is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/verifyAccessPointOnli" +
            "neRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/verifyAccessPointOnli" +
            "neResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/verifyAccessPointOnli" +
            "ne/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.Management.verifyAccessPointOnlineResponse verifyAccessPointOnline(GalleLin.AssaAbloyWrapper.Management.verifyAccessPointOnline request);
        
        // CODEGEN: Generating message contract since operation confirmAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/confirmAccessPointRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/confirmAccessPointRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/confirmAccessPoint" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.confirmAccessPointResponse confirmAccessPoint(GalleLin.AssaAbloyWrapper.Management.confirmAccessPoint request);
        
        // CODEGEN: Generating message contract since operation listAccessPoints is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPoints/F" +
            "ault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPoints")]
        GalleLin.AssaAbloyWrapper.Management.listAccessPointsResponse listAccessPoints(GalleLin.AssaAbloyWrapper.Management.listAccessPoints request);
        
        // CODEGEN: Generating message contract since operation replaceAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/replaceAccessPointRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/replaceAccessPointRe" +
            "sponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.replaceAccessPointResponse replaceAccessPoint(GalleLin.AssaAbloyWrapper.Management.replaceAccessPoint request);
        
        // CODEGEN: Generating message contract since operation setAccessPointEndpointParams is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/setAccessPointEndpointP" +
            "aramsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/setAccessPointEndpoint" +
            "ParamsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/setAccessPointEndpoint" +
            "Params/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.setAccessPointEndpointParamsResponse setAccessPointEndpointParams(GalleLin.AssaAbloyWrapper.Management.setAccessPointEndpointParams request);
        
        // CODEGEN: Generating message contract since operation getAccessPointStatus is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointStatusR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointStatusR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointStatus" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPointStatus")]
        GalleLin.AssaAbloyWrapper.Management.getAccessPointStatusResponse getAccessPointStatus(GalleLin.AssaAbloyWrapper.Management.getAccessPointStatus request);
        
        // CODEGEN: Generating message contract since operation getStatus is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getStatusRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="onlineSince")]
        GalleLin.AssaAbloyWrapper.Management.getStatusResponse getStatus(GalleLin.AssaAbloyWrapper.Management.getStatus request);
        
        // CODEGEN: Generating message contract since operation addAndConfirmAccessPoint is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addAndConfirmAccessPoin" +
            "tRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addAndConfirmAccessPoin" +
            "tResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addAndConfirmAccessP" +
            "oint/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GalleLin.AssaAbloyWrapper.Management.addAndConfirmAccessPointResponse addAndConfirmAccessPoint(GalleLin.AssaAbloyWrapper.Management.addAndConfirmAccessPoint request);
        
        // CODEGEN: Generating message contract since operation getVersionInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getVersionInfoReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getVersionInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="versionInfo")]
        GalleLin.AssaAbloyWrapper.Management.getVersionInfoResponse getVersionInfo(GalleLin.AssaAbloyWrapper.Management.getVersionInfo request);
        
        // CODEGEN: Generating message contract since operation enableEnhancedMode is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableEnhancedModeRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableEnhancedModeRe" +
            "sponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.enableEnhancedModeResponse enableEnhancedMode(GalleLin.AssaAbloyWrapper.Management.enableEnhancedMode request);
        
        // CODEGEN: Generating message contract since operation addReaderDescription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addReaderDescriptionR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addReaderDescriptionRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GalleLin.AssaAbloyWrapper.Management.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addReaderDescription" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GalleLin.AssaAbloyWrapper.Management.addReaderDescriptionResponse addReaderDescription(GalleLin.AssaAbloyWrapper.Management.addReaderDescription request);
    }
}
