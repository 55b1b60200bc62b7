/*
 * Loads a workbook's filter control from a plug-in assembly in the Tableau subfolder and creates
 * its Filter type. The static constructor registers a resolver before the first lookup, so
 * referenced assemblies with the Tableau. prefix are found in that subfolder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace GalleLin.ExTasks.Tableau.Common.UI
{
    public static class FilterHelper
    {
        static FilterHelper()
        {
            AppDomain.CurrentDomain.AssemblyResolve += LoadFromSameFolder;
        }

        private static Assembly? LoadFromSameFolder(object? sender, ResolveEventArgs args)
        {
            // Returning null leaves every other assembly to the default resolution.
            if (!args.Name.StartsWith("Tableau.")) return null;

            var dll = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? AppContext.BaseDirectory,
                "Tableau",
                new AssemblyName(args.Name).Name + ".dll");

            return File.Exists(dll) ? Assembly.LoadFrom(dll) : null;
        }

        public static FilterControl GetFilterForWorkbook(string WorkbookName)
        {
            try
            {
                // For workbook Sales, this loads Tableau/Tableau.Sales.UI.dll and then looks for
                // the type Tableau.Sales.UI.Filter.
                var resolvedAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(
                   Path.Combine(AppContext.BaseDirectory, "Tableau", "Tableau." + WorkbookName + ".UI.dll"));

                var filterType = resolvedAssembly
                    .GetType("Tableau." + WorkbookName + ".UI.Filter");

                if (filterType != null)
                {
                    // The result is null when the type does not derive from FilterControl.
                    return Activator.CreateInstance(filterType) as FilterControl;
                }
                return null;
            }
            catch
            {
                throw;
            }
        }
    }
}
