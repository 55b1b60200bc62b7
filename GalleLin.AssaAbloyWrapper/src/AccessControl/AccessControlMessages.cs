#pragma warning disable 1591

// Message contracts of AccessControlInterface: the request and response wrapper of each operation, with the
// parts its client sends and reads.
namespace GalleLin.AssaAbloyWrapper.AccessControl {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyDayExceptionGroup", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyDayExceptionGroup {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public DayExceptionGroup dayExceptionGroup;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyDayExceptionGroupResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyDayExceptionGroupResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findSchedules", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findSchedules {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("scheduleIds")]
        public string[] scheduleIds;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findSchedulesResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findSchedulesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("schedules")]
        public Schedule[] schedules;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSchedule", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeSchedule {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string schedule;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeScheduleResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeScheduleResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayPeriodFromSchedule", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayPeriodFromSchedule {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string scheduleId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string dayPeriodId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayPeriodFromScheduleResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayPeriodFromScheduleResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAccessPointMode", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeAccessPointMode {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointModeId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAccessPointModeResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeAccessPointModeResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="pulseOpen", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class pulseOpen {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public long miliseconds;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="pulseOpenResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class pulseOpenResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyDayPeriod", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyDayPeriod {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public DayPeriod dayPeriod;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyDayPeriodResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyDayPeriodResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setDateTime", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class setDateTime {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public System.DateTime date;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setDateTimeResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class setDateTimeResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAuthorizations", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findAuthorizations {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("authorizationIds")]
        public string[] authorizationIds;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAuthorizationsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findAuthorizationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("authorizations")]
        public Authorization[] authorizations;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAccessPointsFromAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeAccessPointsFromAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("accessPointId")]
        public string[] accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string authorizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAccessPointsFromAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeAccessPointsFromAuthorizationResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string authorization;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeAuthorizationResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public Authorization authorization;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addAuthorizationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayExceptionToDayExceptionGroup", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayExceptionToDayExceptionGroup {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string dayExceptionGroupId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string dayExceptionId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayExceptionToDayExceptionGroupResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayExceptionToDayExceptionGroupResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLogsByDate", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getLogsByDate {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public System.DateTime logEntryStartDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public System.DateTime logEntryEndDate;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLogsByDateResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getLogsByDateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("logEntry")]
        public LogEntry[] logEntry;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getNewLogs", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getNewLogs {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getNewLogsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getNewLogsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("logEntry")]
        public LogEntry[] logEntry;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyAccessPointMode", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyAccessPointMode {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public AccessPointMode accessPointMode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyAccessPointModeResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyAccessPointModeResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDayExceptionGroups", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findDayExceptionGroups {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("dayExceptionGroupIds")]
        public string[] dayExceptionGroupIds;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDayExceptionGroupsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findDayExceptionGroupsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("dayExceptionGroups")]
        public DayExceptionGroup[] dayExceptionGroups;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayException", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayException {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string dayExceptionId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayExceptionResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayExceptionResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDayPeriods", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findDayPeriods {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("dayPeriodIds")]
        public string[] dayPeriodIds;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDayPeriodsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findDayPeriodsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("dayPeriods")]
        public DayPeriod[] dayPeriods;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAccessPointModes", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findAccessPointModes {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("accessPointModeIds")]
        public string[] accessPointModeIds;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAccessPointModesResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findAccessPointModesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("accessPointModes")]
        public AccessPointMode[] accessPointModes;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteAllOrphanEntities", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class deleteAllOrphanEntities {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteAllOrphanEntitiesResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class deleteAllOrphanEntitiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return")]
        public orphanedEntities[] @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAuthorizationTypeForAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class setAuthorizationTypeForAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string authorizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public AuthorizationType authorizationType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setAuthorizationTypeForAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class setAuthorizationTypeForAuthorizationResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setNewScheduleInAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class setNewScheduleInAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string scheduleId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string authorizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setNewScheduleInAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class setNewScheduleInAuthorizationResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getEntityIdCountForAccessPoint", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getEntityIdCountForAccessPoint {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public EntityType entityType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public bool allowDuplicates;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getEntityIdCountForAccessPointResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getEntityIdCountForAccessPointResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public long count;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findUsers", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findUsers {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("userIds")]
        public string[] userIds;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findUsersResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findUsersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("users")]
        public User[] users;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deviceSpecificCommand", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class deviceSpecificCommand {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DeviceSpecificCommandType deviceSpecificCommandType;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deviceSpecificCommandResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class deviceSpecificCommandResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="reloadAccessPointProvisioningData", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class reloadAccessPointProvisioningData {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="reloadAccessPointProvisioningDataResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class reloadAccessPointProvisioningDataResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeUsersFromAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeUsersFromAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("userId")]
        public string[] userId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string authorizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeUsersFromAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeUsersFromAuthorizationResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayPeriod", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayPeriod {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string dayPeriodId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayPeriodResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayPeriodResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="unlock", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class unlock {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="unlockResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class unlockResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayExceptionGroupFromSchedule", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayExceptionGroupFromSchedule {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string scheduleId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string dayExceptionGroupId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayExceptionGroupFromScheduleResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayExceptionGroupFromScheduleResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDateTime", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getDateTime {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDateTimeResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getDateTimeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public System.DateTime @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEntityIdsForAccessPoint", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findEntityIdsForAccessPoint {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public EntityType entityType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public bool allowDuplicates;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEntityIdsForAccessPointResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findEntityIdsForAccessPointResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public string[] entity;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthorizationIds", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getAuthorizationIds {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthorizationIdsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getAuthorizationIdsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public string[] entity;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayPeriodToSchedule", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayPeriodToSchedule {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string scheduleId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string dayPeriodId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayPeriodToScheduleResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayPeriodToScheduleResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUsersToAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addUsersToAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("userId")]
        public string[] userId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string authorizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUsersToAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addUsersToAuthorizationResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addAccessPointMode", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addAccessPointMode {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public AccessPointMode accessPointMode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addAccessPointModeResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addAccessPointModeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayPeriod", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayPeriod {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public DayPeriod dayPeriod;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayPeriodResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayPeriodResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDayExceptionIds", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getDayExceptionIds {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDayExceptionIdsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getDayExceptionIdsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public string[] entity;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayExceptionGroup", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayExceptionGroup {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public DayExceptionGroup dayExceptionGroup;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayExceptionGroupResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayExceptionGroupResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUserIds", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getUserIds {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUserIdsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getUserIdsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public string[] entity;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyDayException", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyDayException {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public DayException dayException;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyDayExceptionResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyDayExceptionResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="reset", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class reset {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class resetResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getScheduleIds", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getScheduleIds {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getScheduleIdsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getScheduleIdsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public string[] entity;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAllAuthorizationsFromAccessPoint", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeAllAuthorizationsFromAccessPoint {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAllAuthorizationsFromAccessPointResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeAllAuthorizationsFromAccessPointResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return")]
        public string[] @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayExceptionFromDayExceptionGroup", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayExceptionFromDayExceptionGroup {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string dayExceptionGroupId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string dayExceptionId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayExceptionFromDayExceptionGroupResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayExceptionFromDayExceptionGroupResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessPointModeIds", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getAccessPointModeIds {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessPointModeIdsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getAccessPointModeIdsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public string[] entity;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addAccessPointsToAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addAccessPointsToAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("accessPointId")]
        public string[] accessPointId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string authorizationId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addAccessPointsToAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addAccessPointsToAuthorizationResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifySchedule", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifySchedule {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public Schedule schedule;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyScheduleResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyScheduleResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeUserCascading", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeUserCascading {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string userId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeUserCascadingResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeUserCascadingResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUser", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addUser {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public User user;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUserResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayExceptionGroupToSchedule", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayExceptionGroupToSchedule {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string scheduleId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public string dayExceptionGroupId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayExceptionGroupToScheduleResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayExceptionGroupToScheduleResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="clearAll", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class clearAll {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="clearAllResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class clearAllResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSchedule", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addSchedule {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public Schedule schedule;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addScheduleResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addScheduleResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDayExceptionGroupIds", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getDayExceptionGroupIds {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDayExceptionGroupIdsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getDayExceptionGroupIdsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public string[] entity;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayExceptionGroup", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayExceptionGroup {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string dayExceptionGroupId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayExceptionGroupResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeDayExceptionGroupResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyUser", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyUser {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public User user;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyUserResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyUserResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayException", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayException {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public DayException dayException;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayExceptionResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addDayExceptionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeUser", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeUser {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string userId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeUserResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class removeUserResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="uploadBulkProvisioningDataFile", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class uploadBulkProvisioningDataFile {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("arg0")]
        public byte[] arg0;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public bulkImportType bulkImportType;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="uploadBulkProvisioningDataFileResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class uploadBulkProvisioningDataFileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public bool @return;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyAuthorization", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyAuthorization {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public Authorization authorization;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyAuthorizationResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class modifyAuthorizationResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDayExceptions", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findDayExceptions {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("dayExceptionIds")]
        public string[] dayExceptionIds;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDayExceptionsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class findDayExceptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("dayExceptions")]
        public DayException[] dayExceptions;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="lock", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class @lock {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public string accessPointId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="lockResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class lockResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addOrUpdateCardholder", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addOrUpdateCardholder {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        public Cardholder cardholder;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=1)]
        public DsrEntityEventType cardholderEvent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=2)]
        public DsrUUID requestId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addOrUpdateCardholderResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class addOrUpdateCardholderResponse {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDayPeriodIds", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getDayPeriodIds {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDayPeriodIdsResponse", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
    public partial class getDayPeriodIdsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public string[] entity;
    }

}
#pragma warning restore 1591
