using System;

namespace GalleLin.Common
{
    /// <summary>
    /// The system service name of a Services member, which can differ from the member name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ServiceNameAttribute : Attribute
    {
        public string ServiceName { get; private set; }

        public ServiceNameAttribute(string serviceName)
        {
            this.ServiceName = serviceName;
        }
    }
}
