/*
 * Loads one workbook's plugin assembly into its own collectible load context and creates its entry
 * type. The static factory builds a context that is only weakly referenced. The constructor picks
 * a client or server naming scheme and locates the DLL. A resolver tied to that DLL then serves
 * the overrides that load managed and native dependencies. Load() after that finds the assembly,
 * gets the expected type and returns a weakly referenced instance of it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace GalleLin.ExTasks.Tableau.Common
{
    public class PluginLoadContext : AssemblyLoadContext
    {
        public const string DefaultPliginFolder = "Tableau";

        private readonly string dllPath;

        private readonly string workbookName;

        private AssemblyDependencyResolver resolver;

        private readonly string dllPartName;
        private readonly string typePartName;
        private readonly string pefixName;

        public static WeakReference GetWeakContext(string WorkbookName, bool IsClient, string PluginFolder = "")
        {
            return new WeakReference(new PluginLoadContext(WorkbookName, IsClient, PluginFolder));
        }

        /// <summary>
        /// Passing true to the base constructor makes the context collectible, so its assemblies
        /// can be unloaded once nothing references them.
        /// </summary>
        private PluginLoadContext(string WorkbookName, bool IsClient, string PluginFolder = "")
            : base(true)
        {
            // For workbook Sales, a client loads Tableau.Sales.UI.dll and a server loads
            // Tableau.Sales.Server.dll. The matching type names are Tableau.Sales.UI.Filter and
            // GalleLin.ExTasks.Tableau.Sales.Server.DataExport.
            if (IsClient)
            {
                dllPartName = "UI";
                typePartName = "UI.Filter";
                pefixName = string.Empty;
            }
            else
            {
                dllPartName = "Server";
                typePartName = "Server.DataExport";
                pefixName = "GalleLin.ExTasks.";
            }

            workbookName = WorkbookName;
            var DLLName = $"Tableau.{WorkbookName}.{dllPartName}.dll";

            if (!string.IsNullOrEmpty(PluginFolder))
            {
                dllPath = Path.Combine(PluginFolder, DLLName);
            }
            else
            {
                dllPath = FindDirectoryHelper.FindDirectory(AppContext.BaseDirectory, DefaultPliginFolder, DLLName);
            }

            // This also covers the empty string the upward search returns on a miss, so dllPath
            // ends up as a path under the application base directory, whether or not that file
            // exists there.
            if (!File.Exists(dllPath))
            {
                dllPath = Path.Combine(AppContext.BaseDirectory, DefaultPliginFolder, DLLName);
            }

            // If the resolver cannot be built, it stays null and both overrides return no result.
            try
            {
                resolver = new AssemblyDependencyResolver(dllPath);
            }
            catch
            {
            }
        }

        public WeakReference Load()
        {
            if (string.IsNullOrEmpty(dllPath))
            {
                return null;
            }

            // The overridden Load resolves the assembly through the resolver, so it is loaded into
            // this context and not the default one.
            var dll = Load(AssemblyName.GetAssemblyName(dllPath));
            var type = dll?.GetType($"{pefixName}Tableau.{workbookName}.{typePartName}");
            if (type != null)
            {
                // The type needs a public parameterless constructor.
                return new WeakReference(Activator.CreateInstance(type));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A null result lets the runtime fall back to the default context, which is how shared
        /// framework assemblies resolve.
        /// </summary>
        protected override Assembly Load(AssemblyName assemblyName)
        {
            if (resolver == null)
            {
                return null;
            }

            string assemblyPath = resolver.ResolveAssemblyToPath(assemblyName);
            if (assemblyPath != null)
            {
                return LoadFromAssemblyPath(assemblyPath);
            }

            return null;
        }

        /// <summary>
        /// IntPtr.Zero hands the native library lookup back to the runtime's default probing.
        /// </summary>
        protected override IntPtr LoadUnmanagedDll(string unmanagedDllName)
        {
            if (resolver == null)
            {
                return IntPtr.Zero;
            }

            string libraryPath = resolver.ResolveUnmanagedDllToPath(unmanagedDllName);
            if (libraryPath != null)
            {
                return LoadUnmanagedDllFromPath(libraryPath);
            }

            return IntPtr.Zero;
        }
    }
}
