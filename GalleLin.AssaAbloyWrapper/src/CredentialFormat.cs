#pragma warning disable 1591

// Credential format of the DSR, shared by the Management and AccessControl contracts (the formats
// a reader type supports, and a user's credential), so it stands once in their parent namespace.
// Written from its callers; NULLENTRY is the unset value.
namespace GalleLin.AssaAbloyWrapper {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0")]
    public enum CredentialFormat {
        
        NULLENTRY,
        
        PIN,
        
        DESFire,
        
        ISOProx,
        
        HIDProx,
        
        WIEGAND_STD_64,
    }
}
#pragma warning restore 1591
