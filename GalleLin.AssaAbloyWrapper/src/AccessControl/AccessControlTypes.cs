#pragma warning disable 1591

// Data contracts of the AccessControl service that its client and the communicator use, written
// from their callers (svcutil style, XmlSerializer). Entities carry their id as an attribute.
// WeekDay follows the bit order of a time period's Days (bit 0 Sunday ... bit 6 Saturday).
// EntityType names the entity kinds above. FaultCode, bulkImportType and DsrEntityEventType are read
// by no caller: each has the one value the XmlSerializer needs to build the contract.
namespace GalleLin.AssaAbloyWrapper.AccessControl {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Cardholder))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccessPointMode))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DayExceptionGroup))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DayException))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DayPeriod))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Schedule))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Authorization))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(User))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public abstract partial class Entity : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string idField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class DsrUUID : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string requestIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string requestId {
            get {
                return this.requestIdField;
            }
            set {
                this.requestIdField = value;
                this.RaisePropertyChanged("requestId");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class Authorization : Entity {
        
        private string scheduleIdField;
        
        private AuthorizationType[] authorizationTypeField;
        
        private string[] userIdField;
        
        private string[] accessPointIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string scheduleId {
            get {
                return this.scheduleIdField;
            }
            set {
                this.scheduleIdField = value;
                this.RaisePropertyChanged("scheduleId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("authorizationType", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public AuthorizationType[] authorizationType {
            get {
                return this.authorizationTypeField;
            }
            set {
                this.authorizationTypeField = value;
                this.RaisePropertyChanged("authorizationType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("userId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string[] userId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
                this.RaisePropertyChanged("userId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("accessPointId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string[] accessPointId {
            get {
                return this.accessPointIdField;
            }
            set {
                this.accessPointIdField = value;
                this.RaisePropertyChanged("accessPointId");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class AccessPointMode : Entity {
        
        private string scheduleIdField;
        
        private AccessPointModeType accessPointModeTypeField;
        
        private string[] accessPointIdsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string scheduleId {
            get {
                return this.scheduleIdField;
            }
            set {
                this.scheduleIdField = value;
                this.RaisePropertyChanged("scheduleId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public AccessPointModeType accessPointModeType {
            get {
                return this.accessPointModeTypeField;
            }
            set {
                this.accessPointModeTypeField = value;
                this.RaisePropertyChanged("accessPointModeType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("accessPointIds", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string[] accessPointIds {
            get {
                return this.accessPointIdsField;
            }
            set {
                this.accessPointIdsField = value;
                this.RaisePropertyChanged("accessPointIds");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class Schedule : Entity {
        
        private string[] dayPeriodIdsField;
        
        private string[] dayExceptionGroupIdsField;
        
        [System.Xml.Serialization.XmlElementAttribute("dayPeriodIds", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string[] dayPeriodIds {
            get {
                return this.dayPeriodIdsField;
            }
            set {
                this.dayPeriodIdsField = value;
                this.RaisePropertyChanged("dayPeriodIds");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("dayExceptionGroupIds", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string[] dayExceptionGroupIds {
            get {
                return this.dayExceptionGroupIdsField;
            }
            set {
                this.dayExceptionGroupIdsField = value;
                this.RaisePropertyChanged("dayExceptionGroupIds");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class DayPeriod : Entity {
        
        private LocalTime startTimeField;
        
        private LocalTime endTimeField;
        
        private WeekDay[] daysField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public LocalTime startTime {
            get {
                return this.startTimeField;
            }
            set {
                this.startTimeField = value;
                this.RaisePropertyChanged("startTime");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public LocalTime endTime {
            get {
                return this.endTimeField;
            }
            set {
                this.endTimeField = value;
                this.RaisePropertyChanged("endTime");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("days", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public WeekDay[] days {
            get {
                return this.daysField;
            }
            set {
                this.daysField = value;
                this.RaisePropertyChanged("days");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class DayException : Entity {
        
        private LocalDate localDateField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public LocalDate localDate {
            get {
                return this.localDateField;
            }
            set {
                this.localDateField = value;
                this.RaisePropertyChanged("localDate");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class DayExceptionGroup : Entity {
        
        private string[] dayExceptionIdsField;
        
        [System.Xml.Serialization.XmlElementAttribute("dayExceptionIds", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string[] dayExceptionIds {
            get {
                return this.dayExceptionIdsField;
            }
            set {
                this.dayExceptionIdsField = value;
                this.RaisePropertyChanged("dayExceptionIds");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class Cardholder : Entity {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class orphanedEntities : object, System.ComponentModel.INotifyPropertyChanged {
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class DeviceSpecificCommandType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string commandNameField;
        
        private System.Xml.XmlElement commandPayloadField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string commandName {
            get {
                return this.commandNameField;
            }
            set {
                this.commandNameField = value;
                this.RaisePropertyChanged("commandName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public System.Xml.XmlElement commandPayload {
            get {
                return this.commandPayloadField;
            }
            set {
                this.commandPayloadField = value;
                this.RaisePropertyChanged("commandPayload");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class LogEntry : object, System.ComponentModel.INotifyPropertyChanged {
        
        private LogOrigin originField;
        
        private LogFamily familyField;
        
        private LogCode codeField;
        
        private System.DateTime timeStampField;
        
        private DsrUUID requestIdField;
        
        private LogData[] logDataField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public LogOrigin origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
                this.RaisePropertyChanged("origin");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public LogFamily family {
            get {
                return this.familyField;
            }
            set {
                this.familyField = value;
                this.RaisePropertyChanged("family");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public LogCode code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
                this.RaisePropertyChanged("code");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public System.DateTime timeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
                this.RaisePropertyChanged("timeStamp");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public DsrUUID requestId {
            get {
                return this.requestIdField;
            }
            set {
                this.requestIdField = value;
                this.RaisePropertyChanged("requestId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("logData", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public LogData[] logData {
            get {
                return this.logDataField;
            }
            set {
                this.logDataField = value;
                this.RaisePropertyChanged("logData");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class LogOrigin : object, System.ComponentModel.INotifyPropertyChanged {
        
        private LogOriginType logOriginTypeField;
        
        private string originIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public LogOriginType logOriginType {
            get {
                return this.logOriginTypeField;
            }
            set {
                this.logOriginTypeField = value;
                this.RaisePropertyChanged("logOriginType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string originId {
            get {
                return this.originIdField;
            }
            set {
                this.originIdField = value;
                this.RaisePropertyChanged("originId");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class LogData : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string nameField;
        
        private LogDataType valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("name");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public LogDataType value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                this.RaisePropertyChanged("value");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public partial class LogDataType : object, System.ComponentModel.INotifyPropertyChanged {
        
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
                this.RaisePropertyChanged("intValue");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool intValueSpecified {
            get {
                return this.intValueFieldSpecified;
            }
            set {
                this.intValueFieldSpecified = value;
                this.RaisePropertyChanged("intValueSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string stringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
                this.RaisePropertyChanged("stringValue");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum AuthorizationType {
        
        GENERAL,
        
        CLOCK,
        
        LOCKOUT,
        
        MASTER,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum AccessPointModeType {
        
        Normal,
        
        Scanonly,
        
        Lockedout,
        
        Unsecure,
        
        AutoUnlock,
        
        FirstPerson,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum WeekDay {
        
        SUNDAY,
        
        MONDAY,
        
        TUESDAY,
        
        WEDNESDAY,
        
        THURSDAY,
        
        FRIDAY,
        
        SATURDAY,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum UserFlag {
        
        DEADMAN,
        
        FREEZE,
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
        
        LOGORIGINTYPE_APPLICATION,
        
        LOGORIGINTYPE_ALARM,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum LogCode {
        
        LogCodeAccessGranted,
        
        LogCodeInvalidCard,
        
        LogCodeAccessDenied,
        
        LogCodeAccessDeniedTimezone,
        
        LogCodeAccessDeniedAntipass,
        
        LogCodeAccessDoorForced,
        
        LogCodeAccessDoorProp,
        
        LogCodeAccessTimeout,
        
        LogCodeAccessAbort,
        
        LogCodeAccessRespons,
        
        LogCodeAccessOutput,
        
        LogCodeAccessInput,
        
        LogCodeAccessOn,
        
        LogCodeAccessOff,
        
        LogCodeOfflineMode,
        
        LogCodeOnlineMode,
        
        LogCodeLostCommunication,
        
        LogCodeOfflineModeTamper,
        
        LogCodeSecurityEvent,
        
        LogCodeAlarmActivated,
        
        LogCodeUserPresenceRequest,
        
        LogCodeShutdown,
        
        LogCodeReset,
        
        LogCodeAccessControllerEnrollment,
        
        LogCodeManualEmergencyOpen,
        
        LogCodeManualEmergencyRelock,
        
        LogCodeServiceModeOn,
        
        LogCodeServiceModeOff,
        
        LogCodeAttendedModeOn,
        
        LogCodeAttendedModeOff,
        
        LogCodeLockdown,
        
        LogCodeBatteryLevelOk,
        
        LogCodeBatteryWarning,
        
        LogCodeBatteryLow,
        
        LogCodePowerLost,
        
        LogCodePowerRestored,
        
        LogCodeIllegalFunction,
        
        LogCodeActDeactRequest,
        
        LogCodeUserChanged,
        
        LogCodeTamperStatusOk,
        
        LogCodeTamperStatusWarning,
        
        LogCodeChallenge,
        
        LogCodeAlarmEvent,
        
        LogCodeAlarmRestore,
        
        AlarmData,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum EntityType {
        
        USER,
        
        AUTHORIZATION,
        
        SCHEDULE,
        
        DAY_PERIOD,
        
        DAY_EXCEPTION,
        
        DAY_EXCEPTION_GROUP,
        
        ACCESS_POINT_MODE,
        
        CARDHOLDER,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum FaultCode {
        
        UNKNOWN,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum bulkImportType {
        
        UNKNOWN,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum DsrEntityEventType {
        
        UNKNOWN,
    }
}
#pragma warning restore 1591
