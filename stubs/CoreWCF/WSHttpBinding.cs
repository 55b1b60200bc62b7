// Stand-in for CoreWCF.WSHttpBinding, CoreWCF.SecurityMode and CoreWCF.Channels.Binding (packages
// CoreWCF.Http, CoreWCF.Primitives): the binding settings the service endpoint is given.
// WSHttpBinding speaks SOAP 1.2 with WS-Addressing 1.0.
using System.Xml;

namespace CoreWCF
{
    public enum SecurityMode
    {
        None,
        Transport,
        Message,
        TransportWithMessageCredential,
    }

    public class WSHttpBinding : Channels.Binding
    {
        public WSHttpBinding(SecurityMode securityMode)
        {
            SecurityMode = securityMode;
        }

        public SecurityMode SecurityMode { get; }

        public long MaxBufferPoolSize { get; set; }

        public long MaxReceivedMessageSize { get; set; } = 65536;

        public XmlDictionaryReaderQuotas ReaderQuotas { get; set; } = new XmlDictionaryReaderQuotas();

        internal System.ServiceModel.Channels.MessageVersion MessageVersion => System.ServiceModel.Channels.MessageVersion.Soap12WSAddressing10;
    }
}

namespace CoreWCF.Channels
{
    public abstract class Binding
    {
    }
}
