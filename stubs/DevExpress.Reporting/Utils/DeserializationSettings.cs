// Stand-in for DevExpress.Utils.DeserializationSettings: the assemblies whose types saved report layouts may
// carry.
using System.Collections.Generic;
using System.Reflection;

namespace DevExpress.Utils
{
    public static class DeserializationSettings
    {
        private static readonly HashSet<Assembly> trustedAssemblies = new HashSet<Assembly>();

        public static void RegisterTrustedAssembly(Assembly assembly)
        {
            lock (trustedAssemblies)
            {
                trustedAssemblies.Add(assembly);
            }
        }
    }
}
