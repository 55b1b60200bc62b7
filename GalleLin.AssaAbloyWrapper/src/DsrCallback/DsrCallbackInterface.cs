#pragma warning disable 1591

// The callback contract the DSR calls (newEvent, notifyUpdated) with its messages and the data
// contracts the communicator reads, written from their callers (svcutil style, XmlSerializer).
namespace GalleLin.AssaAbloyWrapper.DsrCallback {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", ConfigurationName="GalleLin.AssaAbloyWrapper.DsrCallback.DsrCallbackInterface")]
    public interface DsrCallbackInterface {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/DsrCallbackInterface/newEventRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/DsrCallbackInterface/newEventResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.DsrCallback.newEventResponse newEvent(GalleLin.AssaAbloyWrapper.DsrCallback.newEvent request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/DsrCallbackInterface/notifyUpdatedRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/DsrCallbackInterface/notifyUpdatedResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        GalleLin.AssaAbloyWrapper.DsrCallback.notifyUpdatedResponse notifyUpdated(GalleLin.AssaAbloyWrapper.DsrCallback.notifyUpdated request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="newEvent", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class newEvent {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public LogEntry logEntry;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="newEventResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class newEventResponse {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="notifyUpdated", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class notifyUpdated {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public AccessPoint accessPoint;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="notifyUpdatedResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class notifyUpdatedResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class AccessPoint : Entity {
        
        private bool onlineField;
        
        private AccessPointSynchronizationStatus syncStatusField;
        
        private AccessPointAttributeValue[] accessPointAttributesField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public bool online {
            get {
                return this.onlineField;
            }
            set {
                this.onlineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public AccessPointSynchronizationStatus syncStatus {
            get {
                return this.syncStatusField;
            }
            set {
                this.syncStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("accessPointAttributes", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public AccessPointAttributeValue[] accessPointAttributes {
            get {
                return this.accessPointAttributesField;
            }
            set {
                this.accessPointAttributesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class DsrUUID {
        
        private string requestIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string requestId {
            get {
                return this.requestIdField;
            }
            set {
                this.requestIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class LogData {
        
        private string nameField;
        
        private LogDataType valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public LogDataType value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class LogDataType {
        
        private long intValueField;
        
        private bool intValueFieldSpecified;
        
        private string stringValueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public long intValue {
            get {
                return this.intValueField;
            }
            set {
                this.intValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool intValueSpecified {
            get {
                return this.intValueFieldSpecified;
            }
            set {
                this.intValueFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string stringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum AccessPointSynchronizationStatus {
        
        UNDEFINED,
        
        INITIAL,
        
        OK,
        
        OK_OUT_OF_SYNC,
        
        OK_TAMPERED,
        
        DOWNLOADING,
        
        UPLOADING,
        
        UPLOADING_FAILED,
        
        USER_DEFINED,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum AccessPointAttribute {
        
        SERIAL_NUMBER,
        
        DESCRIPTION,
        
        FIRMWARE_VER,
        
        FIRMWARE_TAMPER,
        
        LOCK_STATUS,
        
        CONTACT_STATUS,
        
        POWER_LEVEL,
        
        POWER_SUPPLY,
        
        POWER_STATUS,
        
        HW_VER,
        
        SENSOR_VALUE,
        
        ACCESS_INTERFACE_ID,
        
        CL_INBOUND,
        
        INV_INBOUND,
        
        DoorPhysicalStateMachineStatus,
        
        DoorLogicalStateMachineStatus,
        
        A255_Whitelist_Feature,
    }
}
#pragma warning restore 1591
