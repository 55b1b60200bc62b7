namespace GalleLin.AssaAbloyWrapper.AccessControl
{
    using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
public class User : Entity {
    
    private UserFlag[] userFlagsField;
    
    private Credential[] credentialsField;
    
    private DateTimePeriod validityField;
    
    private string cardholderIdField;
    
    private long timeToLiveInSecondsField;



        public override string ToString()
        {
            string vCredentials = "";

            if (this.credentials != null)
            {
                if (this.credentials.Length > 0)
                {
                    foreach (Credential vCredential in this.credentials)
                    {
                        vCredentials += vCredential.ToString() + Environment.NewLine;
                    }

                    vCredentials = vCredentials.TrimEnd(Environment.NewLine.ToCharArray());
                }
            }

            return string.Format("Card:\r\n\tCredential={0}\r\n,"
                        ,vCredentials);
        }
    [System.Xml.Serialization.XmlElementAttribute("userFlags", Order=0)]
    public UserFlag[] userFlags {
        get {
            return this.userFlagsField;
        }
        set {
            this.userFlagsField = value;
            this.RaisePropertyChanged("userFlags");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("credentials", Order=1)]
    public Credential[] credentials {
        get {
            return this.credentialsField;
        }
        set {
            this.credentialsField = value;
            this.RaisePropertyChanged("credentials");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=2)]
    public DateTimePeriod validity {
        get {
            return this.validityField;
        }
        set {
            this.validityField = value;
            this.RaisePropertyChanged("validity");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=3)]
    public string cardholderId {
        get {
            return this.cardholderIdField;
        }
        set {
            this.cardholderIdField = value;
            this.RaisePropertyChanged("cardholderId");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Order=4)]
    public long timeToLiveInSeconds {
        get {
            return this.timeToLiveInSecondsField;
        }
        set {
            this.timeToLiveInSecondsField = value;
            this.RaisePropertyChanged("timeToLiveInSeconds");
        }
    }
}
}
