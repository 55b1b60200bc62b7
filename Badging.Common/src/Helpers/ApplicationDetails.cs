/*
 * Reads the title attribute of the process's entry assembly and caches it in a static field, so
 * later reads return the stored string without reflection.
 */
using System.Reflection;

namespace Badging.Common.Helpers
{
    public class ApplicationDetails
    {
        private static string productTitle = string.Empty;

        public static string ProductTitle
        {
            get
            {
                // An empty cache means no title has been found yet, so the lookup repeats on each
                // read until a non-empty title is stored.
                if (!string.IsNullOrEmpty(productTitle))
                {
                    return productTitle;
                }
                else
                {
                    Assembly currentAssembly = Assembly.GetEntryAssembly();

                    // With no entry assembly, the property returns an empty string.
                    if (currentAssembly != null)
                    {
                        object[] attributeList = currentAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);

                        if (attributeList != null && attributeList.Length > 0)
                        {
                            productTitle = ((AssemblyTitleAttribute)attributeList[0]).Title;
                        }
                    }

                    return productTitle;
                }
            }
        }
    }
}
