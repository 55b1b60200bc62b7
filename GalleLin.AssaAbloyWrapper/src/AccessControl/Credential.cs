#pragma warning disable 1591

namespace GalleLin.AssaAbloyWrapper.AccessControl {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public class Credential : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int ordinalField;
        
        private CredentialValue valueField;
        
        private CredentialFormat formatField;
        
        private int facilityCodeField;
        
        public override string ToString()
        {
            return $"Credential: ordinal={ordinal}, format={format}, {this.value}";
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ordinal {
            get {
                return this.ordinalField;
            }
            set {
                this.ordinalField = value;
                this.RaisePropertyChanged("ordinal");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public CredentialValue value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                this.RaisePropertyChanged("value");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public CredentialFormat format {
            get {
                return this.formatField;
            }
            set {
                this.formatField = value;
                this.RaisePropertyChanged("format");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int facilityCode {
            get {
                return this.facilityCodeField;
            }
            set {
                this.facilityCodeField = value;
                this.RaisePropertyChanged("facilityCode");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public class CredentialValue : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long intValueField;
        
        private bool intValueFieldSpecified;
        
        private string stringValueField;
        
        public override string ToString()
        {
            return $"Value: intValue={this.intValue}, strValue={this.stringValue}, intValueSpecified={this.intValueSpecified}";
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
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
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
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
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public class LocalDate : object, System.IEquatable<LocalDate>, System.ComponentModel.INotifyPropertyChanged {
        
        private int yearField;
        
        private int monthField;
        
        private int dayOfMonthField;
        
        public bool Equals(LocalDate other)
        {
            if ((other == null))
            {
                return false;
            }
            
            if ((object.ReferenceEquals(this, other) == true))
            {
                return true;
            }

            return (((((year == other.year) && (month == other.month)) 
                        && (dayOfMonth == other.dayOfMonth)) == true));
        }
        
        public override bool Equals(object obj)
        {
            if ((obj is LocalDate))
            {
                return this.Equals((obj as LocalDate));
            }
            return false;
        }
        
        public override int GetHashCode()
        {
            int output = 0;
            output = (output ^ this.year.GetHashCode());
            output = (output ^ this.month.GetHashCode());
            return (output ^ this.dayOfMonth.GetHashCode());
        }
        
        public static bool operator ==(LocalDate val1, LocalDate val2)
        {
            if ((object.ReferenceEquals(val1, null) == true))
            {
                return (object.ReferenceEquals(val2, null) == true);
            }
            return val1.Equals(val2);
        }
        
        public static bool operator !=(LocalDate val1, LocalDate val2)
        {
            return (val1 == val2) == false;
        }
        
        public static implicit operator System.DateTime(LocalDate obj)
        {
            if ((obj == null))
            {
                return new System.DateTime(0);
            }
            return new System.DateTime(obj.year, obj.month, obj.dayOfMonth);
        }
        
        public override string ToString()
        {
            System.DateTime d = new System.DateTime(this.year, this.month, this.dayOfMonth);
            return d.ToLongDateString();
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int year {
            get {
                return this.yearField;
            }
            set {
                this.yearField = value;
                this.RaisePropertyChanged("year");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int month {
            get {
                return this.monthField;
            }
            set {
                this.monthField = value;
                this.RaisePropertyChanged("month");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int dayOfMonth {
            get {
                return this.dayOfMonthField;
            }
            set {
                this.dayOfMonthField = value;
                this.RaisePropertyChanged("dayOfMonth");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public class LocalTime : object, System.IEquatable<LocalTime>, System.ComponentModel.INotifyPropertyChanged {
        
        private int hourField;
        
        private int minuteField;
        
        private int secondField;

        private int millisecondField;
        
        public bool Equals(LocalTime other)
        {
            if ((other == null))
            {
                return false;
            }
            
            if ((object.ReferenceEquals(this, other) == true))
            {
                return true;
            }

            return (((((hour == other.hour) && (minute == other.minute)) 
                        && (second == other.second)) 
                        && (millisecond == other.millisecond)) == true);
        }
        
        public override bool Equals(object obj)
        {
            if ((obj is LocalTime))
            {
                return this.Equals((obj as LocalTime));
            }
            return false;
        }
        
        public override int GetHashCode()
        {
            int output = 0;
            output = (output ^ this.hour.GetHashCode());
            output = (output ^ this.minute.GetHashCode());
            output = (output ^ this.second.GetHashCode());
            return (output ^ this.millisecond.GetHashCode());
        }
        
        public static bool operator ==(LocalTime val1, LocalTime val2)
        {
            if ((object.ReferenceEquals(val1, null) == true))
            {
                return (object.ReferenceEquals(val2, null) == true);
            }
            return val1.Equals(val2);
        }
        
        public static bool operator !=(LocalTime val1, LocalTime val2)
        {
            return (val1 == val2) == false;
        }
                
        public override string ToString()
        {
            System.DateTime d = new System.DateTime(2010, 1, 1, hour, minute, second);
            return d.ToLongTimeString();
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int hour {
            get {
                return this.hourField;
            }
            set {
                this.hourField = value;
                this.RaisePropertyChanged("hour");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int minute {
            get {
                return this.minuteField;
            }
            set {
                this.minuteField = value;
                this.RaisePropertyChanged("minute");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int second {
            get {
                return this.secondField;
            }
            set {
                this.secondField = value;
                this.RaisePropertyChanged("second");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int millisecond {
            get {
                return this.millisecondField;
            }
            set {
                this.millisecondField = value;
                this.RaisePropertyChanged("millisecond");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public class LocalDateTime : object, System.IEquatable<LocalDateTime>, System.ComponentModel.INotifyPropertyChanged {
        
        private LocalDate localDateField;
        
        private LocalTime localTimeField;
        
        public bool Equals(LocalDateTime other)
        {
            if ((other == null))
            {
                return false;
            }
            
            if ((object.ReferenceEquals(this, other) == true))
            {
                return true;
            }

            return (((localDate == other.localDate) 
                        && (localTime == other.localTime)) == true);
        }

        public override bool Equals(object obj)
        {
            if ((obj is LocalDateTime))
            {
                return this.Equals((obj as LocalDateTime));
            }
            return false;
        }
        
        public override int GetHashCode()
        {
            int output = 0;
            output = (output ^ this.localDate.GetHashCode());
            return (output ^ this.localTime.GetHashCode());
        }
        
        public static bool operator ==(LocalDateTime val1, LocalDateTime val2)
        {
            if ((object.ReferenceEquals(val1, null) == true))
            {
                return (object.ReferenceEquals(val2, null) == true);
            }
            return val1.Equals(val2);
        }
        
        public static bool operator !=(LocalDateTime val1, LocalDateTime val2)
        {
            return (val1 == val2) == false;
        }
        
        public override string ToString()
        {
            return $"{this.localDate} {this.localTime}";
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public LocalDate localDate {
            get {
                return this.localDateField;
            }
            set {
                this.localDateField = value;
                this.RaisePropertyChanged("localDate");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public LocalTime localTime {
            get {
                return this.localTimeField;
            }
            set {
                this.localTimeField = value;
                this.RaisePropertyChanged("localTime");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public class DateTimePeriod : object, System.IEquatable<DateTimePeriod>, System.ComponentModel.INotifyPropertyChanged {
        
        private LocalDateTime startField;
        
        private LocalDateTime endField;
        
        public static DateTimePeriod Convert(System.DateTime start, System.DateTime end)
        {
            DateTimePeriod obj = new DateTimePeriod();
            obj.start = GalleLin.AssaAbloyWrapper.DSR.DateTimeUtil.ToHardwareLocalDateTime(start);
            obj.end = GalleLin.AssaAbloyWrapper.DSR.DateTimeUtil.ToHardwareLocalDateTime(end);
            return obj;
        }
        
        public bool Equals(DateTimePeriod other)
        {
            if ((other == null))
            {
                return false;
            }
            
            if ((object.ReferenceEquals(this, other) == true))
            {
                return true;
            }

            return (((start == other.start) 
                        && (end == other.end)) == true);
        }
        
        public override bool Equals(object obj)
        {
            if ((obj is DateTimePeriod))
            {
                return this.Equals((obj as DateTimePeriod));
            }
            return false;
        }
        
        public override int GetHashCode()
        {
            int output = 0;
            output = (output ^ this.start.GetHashCode());
            return (output ^ this.end.GetHashCode());
        }
        
        public static bool operator ==(DateTimePeriod val1, DateTimePeriod val2)
        {
            if ((object.ReferenceEquals(val1, null) == true))
            {
                return (object.ReferenceEquals(val2, null) == true);
            }
            return val1.Equals(val2);
        }
        
        public static bool operator !=(DateTimePeriod val1, DateTimePeriod val2)
        {
            return (val1 == val2) == false;
        }
        
        public override string ToString()
        {
            return $"Start: {this.start}, End: {this.end}";
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public LocalDateTime start {
            get {
                return this.startField;
            }
            set {
                this.startField = value;
                this.RaisePropertyChanged("start");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public LocalDateTime end {
            get {
                return this.endField;
            }
            set {
                this.endField = value;
                this.RaisePropertyChanged("end");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public class DoorServiceRouterException : System.ComponentModel.INotifyPropertyChanged {

        private EntityType? typeField;

        private FaultCode? faultCodeField;
        
        private string doorIdField;
        
        private string[] entityIdsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=0)]
        public EntityType? type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("type");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=1)]
        public FaultCode? faultCode {
            get {
                return this.faultCodeField;
            }
            set {
                this.faultCodeField = value;
                this.RaisePropertyChanged("faultCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=2)]
        public string doorId {
            get {
                return this.doorIdField;
            }
            set {
                this.doorIdField = value;
                this.RaisePropertyChanged("doorId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("entityIds", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string[] entityIds {
            get {
                return this.entityIdsField;
            }
            set {
                this.entityIdsField = value;
                this.RaisePropertyChanged("entityIds");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
#pragma warning restore 1591
