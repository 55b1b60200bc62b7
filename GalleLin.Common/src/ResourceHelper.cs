/*
 * Loads an embedded resource as text or as bytes. Each public method takes the calling assembly
 * itself and hands it to Open. Open looks there first, then in the other loaded assemblies, and
 * returns the first stream it finds. The public method disposes that stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace GalleLin.Common
{
    /// <summary>
    /// Reads resources embedded in the calling assembly under the name "namespace.fileName"; other
    /// loaded assemblies are searched when the caller has none of that name. Null when none has it.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// NoInlining keeps this method its own frame, so GetCallingAssembly names the assembly
        /// that called GetResource and not that caller's caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetResource(string nameSpace, string fileName)
        {
            using var stream = Open(Assembly.GetCallingAssembly(), nameSpace, fileName);
            if (stream == null) return null;
            // StreamReader reads UTF-8 unless a byte-order mark says otherwise.
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Same reason as for GetResource: GetCallingAssembly must see this frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetResourceAsBytes(string nameSpace, string fileName)
        {
            using var stream = Open(Assembly.GetCallingAssembly(), nameSpace, fileName);
            if (stream == null) return null;
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        private static Stream Open(Assembly caller, string nameSpace, string fileName)
        {
            string name = nameSpace + "." + fileName;
            var stream = caller.GetManifestResourceStream(name);
            if (stream != null) return stream;
            // Dynamic assemblies are skipped because GetManifestResourceStream throws
            // NotSupportedException on them.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != caller))
            {
                stream = assembly.GetManifestResourceStream(name);
                // The first match wins, so when two assemblies hold the same name, the order
                // GetAssemblies returns decides.
                if (stream != null) return stream;
            }
            return null;
        }
    }
}
