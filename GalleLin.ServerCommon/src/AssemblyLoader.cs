using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace GalleLin.ServerCommon
{
    /// <summary>
    /// A collectible load context for one module file (a communicator, an ExTask, a helper). Callers
    /// keep only the weak reference, so after Unload the module goes once its objects are dropped.
    /// </summary>
    public class AssemblyLoader : AssemblyLoadContext
    {
        private readonly string dllPath;

        private readonly AssemblyDependencyResolver? resolver;

        private static readonly HashSet<string> HostAssemblies = new HashSet<string>(
            ((string?)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES") ?? "").Split(Path.PathSeparator).Select(Path.GetFileNameWithoutExtension).OfType<string>(),
            StringComparer.OrdinalIgnoreCase);

        // Each object Load creates holds its loader: a collectible context that nothing references
        // is finalized, and its finalizer starts the unload while the module still runs.
        private static readonly ConditionalWeakTable<object, AssemblyLoader> Owners = new ConditionalWeakTable<object, AssemblyLoader>();

        public static WeakReference GetWeakContext(string DllPath)
        {
            return new WeakReference(new AssemblyLoader(DllPath));
        }

        private AssemblyLoader(string DllPath)
            : base(true)
        {
            dllPath = DllPath;
            try
            {
                resolver = new AssemblyDependencyResolver(dllPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the module file and creates an object of the named class; null when the module has
        /// no such class. A missing file throws.
        /// </summary>
        public object? Load(string ClassName)
        {
            var type = LoadFromAssemblyPath(dllPath).GetType(ClassName);
            var instance = type != null ? Activator.CreateInstance(type) : null;
            if (instance != null)
                Owners.Add(instance, this);
            return instance;
        }

        protected override Assembly? Load(AssemblyName assemblyName)
        {
            // What the host has loaded already or ships itself (its shared contracts) comes from the
            // default context, so the module's classes implement the host's own interfaces.
            if (Default.Assemblies.Any(x => string.Equals(x.GetName().Name, assemblyName.Name, StringComparison.OrdinalIgnoreCase))
                || HostAssemblies.Contains(assemblyName.Name ?? ""))
            {
                return null;
            }

            string? assemblyPath = resolver?.ResolveAssemblyToPath(assemblyName);
            return assemblyPath != null ? LoadFromAssemblyPath(assemblyPath) : null;
        }

        protected override IntPtr LoadUnmanagedDll(string unmanagedDllName)
        {
            string? libraryPath = resolver?.ResolveUnmanagedDllToPath(unmanagedDllName);
            return libraryPath != null ? LoadUnmanagedDllFromPath(libraryPath) : IntPtr.Zero;
        }
    }
}
