#pragma warning disable 1591

namespace GalleLin.AssaAbloyWrapper.Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ManagementInterfaceClient : System.ServiceModel.ClientBase<ManagementInterface>, ManagementInterface {
        
        public ManagementInterfaceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getSupportedCredentialFormatsResponse ManagementInterface.getSupportedCredentialFormats(getSupportedCredentialFormats request) {
            return base.Channel.getSupportedCredentialFormats(request);
        }
        
        public CredentialFormat[] getSupportedCredentialFormats(string accessPointTypeId) {
            getSupportedCredentialFormats inValue = new getSupportedCredentialFormats();
            inValue.accessPointTypeId = accessPointTypeId;
            getSupportedCredentialFormatsResponse retVal = ((ManagementInterface)(this)).getSupportedCredentialFormats(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        listAccessPointsOnlineResponse ManagementInterface.listAccessPointsOnline(listAccessPointsOnline request) {
            return base.Channel.listAccessPointsOnline(request);
        }
        
        public AccessPoint[] listAccessPointsOnline(string accessPointType) {
            listAccessPointsOnline inValue = new listAccessPointsOnline();
            inValue.accessPointType = accessPointType;
            listAccessPointsOnlineResponse retVal = ((ManagementInterface)(this)).listAccessPointsOnline(inValue);
            return retVal.accessPoints;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeAccessPointResponse ManagementInterface.removeAccessPoint(removeAccessPoint request) {
            return base.Channel.removeAccessPoint(request);
        }
        
        public void removeAccessPoint(string accessPointId) {
            removeAccessPoint inValue = new removeAccessPoint();
            inValue.accessPointId = accessPointId;
            removeAccessPointResponse retVal = ((ManagementInterface)(this)).removeAccessPoint(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        disableAccessPointResponse ManagementInterface.disableAccessPoint(disableAccessPoint request) {
            return base.Channel.disableAccessPoint(request);
        }
        
        public void disableAccessPoint(string accessPointId) {
            disableAccessPoint inValue = new disableAccessPoint();
            inValue.accessPointId = accessPointId;
            disableAccessPointResponse retVal = ((ManagementInterface)(this)).disableAccessPoint(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        unRegisterCallbackResponse ManagementInterface.unRegisterCallback(unRegisterCallback request) {
            return base.Channel.unRegisterCallback(request);
        }
        
        public void unRegisterCallback(string callbackURL) {
            unRegisterCallback inValue = new unRegisterCallback();
            inValue.callbackURL = callbackURL;
            unRegisterCallbackResponse retVal = ((ManagementInterface)(this)).unRegisterCallback(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findAccessPointBySerialNumberResponse ManagementInterface.findAccessPointBySerialNumber(findAccessPointBySerialNumber request) {
            return base.Channel.findAccessPointBySerialNumber(request);
        }
        
        public accessPointBySerialNumber findAccessPointBySerialNumber(string serialNumber) {
            findAccessPointBySerialNumber inValue = new findAccessPointBySerialNumber();
            inValue.serialNumber = serialNumber;
            findAccessPointBySerialNumberResponse retVal = ((ManagementInterface)(this)).findAccessPointBySerialNumber(inValue);
            return retVal.accessPointBySerialNumber;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessPointTypesResponse ManagementInterface.getAccessPointTypes(getAccessPointTypes request) {
            return base.Channel.getAccessPointTypes(request);
        }
        
        public AccessPointType[] getAccessPointTypes() {
            getAccessPointTypes inValue = new getAccessPointTypes();
            getAccessPointTypesResponse retVal = ((ManagementInterface)(this)).getAccessPointTypes(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        listAllAccessPointsResponse ManagementInterface.listAllAccessPoints(listAllAccessPoints request) {
            return base.Channel.listAllAccessPoints(request);
        }
        
        public AccessPoint[] listAllAccessPoints() {
            listAllAccessPoints inValue = new listAllAccessPoints();
            listAllAccessPointsResponse retVal = ((ManagementInterface)(this)).listAllAccessPoints(inValue);
            return retVal.accessPoints;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        listCallbackEndpointsResponse ManagementInterface.listCallbackEndpoints(listCallbackEndpoints request) {
            return base.Channel.listCallbackEndpoints(request);
        }
        
        public CallbackEndpoint[] listCallbackEndpoints() {
            listCallbackEndpoints inValue = new listCallbackEndpoints();
            listCallbackEndpointsResponse retVal = ((ManagementInterface)(this)).listCallbackEndpoints(inValue);
            return retVal.accessPoints;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        disableEnhancedModeResponse ManagementInterface.disableEnhancedMode(disableEnhancedMode request) {
            return base.Channel.disableEnhancedMode(request);
        }
        
        public void disableEnhancedMode(bool applyToAll, string[] accessPointIds) {
            disableEnhancedMode inValue = new disableEnhancedMode();
            inValue.applyToAll = applyToAll;
            inValue.accessPointIds = accessPointIds;
            disableEnhancedModeResponse retVal = ((ManagementInterface)(this)).disableEnhancedMode(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        enableAccessPointResponse ManagementInterface.enableAccessPoint(enableAccessPoint request) {
            return base.Channel.enableAccessPoint(request);
        }
        
        public void enableAccessPoint(string accessPointId) {
            enableAccessPoint inValue = new enableAccessPoint();
            inValue.accessPointId = accessPointId;
            enableAccessPointResponse retVal = ((ManagementInterface)(this)).enableAccessPoint(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        clearAccessPointResponse ManagementInterface.clearAccessPoint(clearAccessPoint request) {
            return base.Channel.clearAccessPoint(request);
        }
        
        public void clearAccessPoint(string accessPointId) {
            clearAccessPoint inValue = new clearAccessPoint();
            inValue.accessPointId = accessPointId;
            clearAccessPointResponse retVal = ((ManagementInterface)(this)).clearAccessPoint(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        registerCallbackResponse ManagementInterface.registerCallback(registerCallback request) {
            return base.Channel.registerCallback(request);
        }
        
        public void registerCallback(string callbackURL) {
            registerCallback inValue = new registerCallback();
            inValue.callbackURL = callbackURL;
            registerCallbackResponse retVal = ((ManagementInterface)(this)).registerCallback(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        verifyAccessPointOnlineResponse ManagementInterface.verifyAccessPointOnline(verifyAccessPointOnline request) {
            return base.Channel.verifyAccessPointOnline(request);
        }
        
        public bool verifyAccessPointOnline(string accessPointId) {
            verifyAccessPointOnline inValue = new verifyAccessPointOnline();
            inValue.accessPointId = accessPointId;
            verifyAccessPointOnlineResponse retVal = ((ManagementInterface)(this)).verifyAccessPointOnline(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        confirmAccessPointResponse ManagementInterface.confirmAccessPoint(confirmAccessPoint request) {
            return base.Channel.confirmAccessPoint(request);
        }
        
        public void confirmAccessPoint(string accessPointId, bool confirmed) {
            confirmAccessPoint inValue = new confirmAccessPoint();
            inValue.accessPointId = accessPointId;
            inValue.confirmed = confirmed;
            confirmAccessPointResponse retVal = ((ManagementInterface)(this)).confirmAccessPoint(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        listAccessPointsResponse ManagementInterface.listAccessPoints(listAccessPoints request) {
            return base.Channel.listAccessPoints(request);
        }
        
        public AccessPoint[] listAccessPoints(string accessPointType) {
            listAccessPoints inValue = new listAccessPoints();
            inValue.accessPointType = accessPointType;
            listAccessPointsResponse retVal = ((ManagementInterface)(this)).listAccessPoints(inValue);
            return retVal.accessPoints;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        replaceAccessPointResponse ManagementInterface.replaceAccessPoint(replaceAccessPoint request) {
            return base.Channel.replaceAccessPoint(request);
        }
        
        public void replaceAccessPoint(string accessPointId, string newSerialNumber) {
            replaceAccessPoint inValue = new replaceAccessPoint();
            inValue.accessPointId = accessPointId;
            inValue.newSerialNumber = newSerialNumber;
            replaceAccessPointResponse retVal = ((ManagementInterface)(this)).replaceAccessPoint(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        setAccessPointEndpointParamsResponse ManagementInterface.setAccessPointEndpointParams(setAccessPointEndpointParams request) {
            return base.Channel.setAccessPointEndpointParams(request);
        }
        
        public void setAccessPointEndpointParams(string accessPointId, EndpointParam endpointParam) {
            setAccessPointEndpointParams inValue = new setAccessPointEndpointParams();
            inValue.accessPointId = accessPointId;
            inValue.endpointParam = endpointParam;
            setAccessPointEndpointParamsResponse retVal = ((ManagementInterface)(this)).setAccessPointEndpointParams(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessPointStatusResponse ManagementInterface.getAccessPointStatus(getAccessPointStatus request) {
            return base.Channel.getAccessPointStatus(request);
        }
        
        public accessPointStatus getAccessPointStatus(string accessPointId) {
            getAccessPointStatus inValue = new getAccessPointStatus();
            inValue.accessPointId = accessPointId;
            getAccessPointStatusResponse retVal = ((ManagementInterface)(this)).getAccessPointStatus(inValue);
            return retVal.accessPointStatus;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getStatusResponse ManagementInterface.getStatus(getStatus request) {
            return base.Channel.getStatus(request);
        }
        
        public OnlineSince getStatus() {
            getStatus inValue = new getStatus();
            getStatusResponse retVal = ((ManagementInterface)(this)).getStatus(inValue);
            return retVal.onlineSince;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addAndConfirmAccessPointResponse ManagementInterface.addAndConfirmAccessPoint(addAndConfirmAccessPoint request) {
            return base.Channel.addAndConfirmAccessPoint(request);
        }
        
        public string addAndConfirmAccessPoint(string doorTypeId, string serialNumber) {
            addAndConfirmAccessPoint inValue = new addAndConfirmAccessPoint();
            inValue.doorTypeId = doorTypeId;
            inValue.serialNumber = serialNumber;
            addAndConfirmAccessPointResponse retVal = ((ManagementInterface)(this)).addAndConfirmAccessPoint(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getVersionInfoResponse ManagementInterface.getVersionInfo(getVersionInfo request) {
            return base.Channel.getVersionInfo(request);
        }
        
        public versionInfo getVersionInfo() {
            getVersionInfo inValue = new getVersionInfo();
            getVersionInfoResponse retVal = ((ManagementInterface)(this)).getVersionInfo(inValue);
            return retVal.versionInfo;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        enableEnhancedModeResponse ManagementInterface.enableEnhancedMode(enableEnhancedMode request) {
            return base.Channel.enableEnhancedMode(request);
        }
        
        public void enableEnhancedMode(bool applyToAll, string[] accessPointIds) {
            enableEnhancedMode inValue = new enableEnhancedMode();
            inValue.applyToAll = applyToAll;
            inValue.accessPointIds = accessPointIds;
            enableEnhancedModeResponse retVal = ((ManagementInterface)(this)).enableEnhancedMode(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addReaderDescriptionResponse ManagementInterface.addReaderDescription(addReaderDescription request) {
            return base.Channel.addReaderDescription(request);
        }
        
        public void addReaderDescription(string accessPointId, string readerName) {
            addReaderDescription inValue = new addReaderDescription();
            inValue.accessPointId = accessPointId;
            inValue.readerName = readerName;
            addReaderDescriptionResponse retVal = ((ManagementInterface)(this)).addReaderDescription(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
    }
}
#pragma warning restore 1591
