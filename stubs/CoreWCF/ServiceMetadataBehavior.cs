// Stand-in for CoreWCF.Description.ServiceMetadataBehavior (package CoreWCF.Primitives): whether the
// service answers HTTP GET with its metadata (WSDL).
namespace CoreWCF.Description
{
    public class ServiceMetadataBehavior
    {
        public bool HttpGetEnabled { get; set; }

        public bool HttpsGetEnabled { get; set; }
    }
}
