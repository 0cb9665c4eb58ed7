/*
 * Resolves assemblies the runtime cannot find by serving copies embedded as manifest resources in
 * this assembly. Attach hooks ResolveAssembly onto the current AppDomain's AssemblyResolve event
 * once. Each request is first matched against assemblies already loaded, then looked up by a
 * lowercase, culture-prefixed key in the name tables filled by the static constructor. Resources
 * ending in .compressed are inflated with Deflate into memory before Assembly.Load, and a symbol
 * resource under the same key is loaded alongside when present. Names that resolve to nothing are
 * remembered in a locked cache so later requests for them return null at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace Costura
{
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, since AssemblyResolve can be raised on several threads at the same
        /// time.
        /// </summary>
        static object nullCacheLock = new object();
        /// <summary>
        /// Full requested names (e.Name) that produced no assembly; only the keys are consulted,
        /// and the stored value is always true.
        /// </summary>
        static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        /// <summary>
        /// Maps a lookup key (optional culture name and a dot, then the lowercase simple name) to
        /// the manifest resource name of the embedded assembly.
        /// </summary>
        static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Same keys as assemblyNames, mapped to embedded symbol files; only some assemblies have
        /// an entry here, and a missing one just means loading without symbols.
        /// </summary>
        static Dictionary<string, string> symbolNames = new Dictionary<string, string>();

        /// <summary>
        /// Fills both tables once before first use; keys must match what ReadFromEmbeddedResources
        /// builds, and a duplicate key would make Add throw and the type fail to initialise.
        /// </summary>
        static AssemblyLoader()
        {
            #region Assembly and Symbol Names

            assemblyNames.Add("costura", "costura.costura.dll.compressed");
            symbolNames.Add("costura", "costura.costura.pdb.compressed");

            assemblyNames.Add("de.devexpress.data.v19.2.resources", "costura.de.devexpress.data.v19.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.pdf.v19.2.core.resources", "costura.de.devexpress.pdf.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.printing.v19.2.core.resources", "costura.de.devexpress.printing.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.sparkline.v19.2.core.resources", "costura.de.devexpress.sparkline.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.utils.v19.2.resources", "costura.de.devexpress.utils.v19.2.resources.dll.compressed");
            assemblyNames.Add("de.devexpress.xtraeditors.v19.2.resources", "costura.de.devexpress.xtraeditors.v19.2.resources.dll.compressed");
            assemblyNames.Add("devexpress.data.v19.2", "costura.devexpress.data.v19.2.dll.compressed");
            assemblyNames.Add("devexpress.pdf.v19.2.core", "costura.devexpress.pdf.v19.2.core.dll.compressed");
            assemblyNames.Add("devexpress.printing.v19.2.core", "costura.devexpress.printing.v19.2.core.dll.compressed");
            assemblyNames.Add("devexpress.sparkline.v19.2.core", "costura.devexpress.sparkline.v19.2.core.dll.compressed");
            assemblyNames.Add("devexpress.utils.v19.2", "costura.devexpress.utils.v19.2.dll.compressed");
            assemblyNames.Add("devexpress.xtraeditors.v19.2", "costura.devexpress.xtraeditors.v19.2.dll.compressed");
            assemblyNames.Add("es.devexpress.data.v19.2.resources", "costura.es.devexpress.data.v19.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.pdf.v19.2.core.resources", "costura.es.devexpress.pdf.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.printing.v19.2.core.resources", "costura.es.devexpress.printing.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.sparkline.v19.2.core.resources", "costura.es.devexpress.sparkline.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.utils.v19.2.resources", "costura.es.devexpress.utils.v19.2.resources.dll.compressed");
            assemblyNames.Add("es.devexpress.xtraeditors.v19.2.resources", "costura.es.devexpress.xtraeditors.v19.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.data.v19.2.resources", "costura.ja.devexpress.data.v19.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.pdf.v19.2.core.resources", "costura.ja.devexpress.pdf.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.printing.v19.2.core.resources", "costura.ja.devexpress.printing.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.sparkline.v19.2.core.resources", "costura.ja.devexpress.sparkline.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.utils.v19.2.resources", "costura.ja.devexpress.utils.v19.2.resources.dll.compressed");
            assemblyNames.Add("ja.devexpress.xtraeditors.v19.2.resources", "costura.ja.devexpress.xtraeditors.v19.2.resources.dll.compressed");
            assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.compressed");
            symbolNames.Add("newtonsoft.json", "costura.newtonsoft.json.pdb.compressed");
            assemblyNames.Add("revitapi", "costura.revitapi.dll.compressed");
            assemblyNames.Add("ru.devexpress.data.v19.2.resources", "costura.ru.devexpress.data.v19.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.pdf.v19.2.core.resources", "costura.ru.devexpress.pdf.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.printing.v19.2.core.resources", "costura.ru.devexpress.printing.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.sparkline.v19.2.core.resources", "costura.ru.devexpress.sparkline.v19.2.core.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.utils.v19.2.resources", "costura.ru.devexpress.utils.v19.2.resources.dll.compressed");
            assemblyNames.Add("ru.devexpress.xtraeditors.v19.2.resources", "costura.ru.devexpress.xtraeditors.v19.2.resources.dll.compressed");
            assemblyNames.Add("system.diagnostics.diagnosticsource", "costura.system.diagnostics.diagnosticsource.dll.compressed");

            #endregion

        }

        /// <summary>
        /// Maps a null culture to an empty name so that it compares equal to a neutral culture,
        /// whose Name is also empty.
        /// </summary>
        private static string CultureToString(System.Globalization.CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Returns the first loaded assembly whose simple name and culture match, ignoring case;
        /// version and public key token are not compared, and null comes back when nothing matches.
        /// </summary>
        private static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();

                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) &&
                    string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies until Read returns 0, which marks the end of the source; each write uses only the
        /// count just read, because a read may fill less than the whole buffer.
        /// </summary>
        private static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int bytes;
            while ((bytes = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, bytes);
            }
        }

        /// <summary>
        /// Opens an embedded resource of this assembly by its full name; the caller owns the
        /// returned stream and disposes it.
        /// </summary>
        private static Stream LoadStream(string fullName)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();

            // Compressed resources are inflated entirely into a MemoryStream, so the result has a
            // Length that ReadStream can size its buffer from.
            if (fullName.EndsWith(".compressed"))
            {
                using (var input = thisAssembly.GetManifestResourceStream(fullName))
                using (var decompressStream = new DeflateStream(input, CompressionMode.Decompress))
                {
                    var output = new MemoryStream();

                    CopyTo(decompressStream, output);

                    // The copy left the position at the end; rewinding lets the caller read the
                    // data from the first byte.
                    output.Position = 0;
                    return output;
                }
            }

            // Uncompressed resources are handed back as the raw manifest stream, or null when no
            // resource has that name.
            return thisAssembly.GetManifestResourceStream(fullName);
        }

        /// <summary>
        /// Looks the key up in the given table and opens its resource; returns null when the key is
        /// absent, which callers read as not embedded.
        /// </summary>
        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        /// <summary>
        /// Sizes the buffer from the stream's Length and fills it with one Read call.
        /// </summary>
        private static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Builds the lookup key, loads the assembly bytes, and pairs them with symbol bytes when
        /// the symbol table has the same key; returns null when the assembly itself is not
        /// embedded.
        /// </summary>
        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            var name = requestedAssemblyName.Name.ToLowerInvariant();

            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                // Example: DevExpress.Data.v19.2.resources requested for culture de becomes
                // de.devexpress.data.v19.2.resources, the key of a satellite entry; a neutral
                // request keeps just the lowercase name.
                name = requestedAssemblyName.CultureInfo.Name + "." + name;
            }

            byte[] assemblyData;
            using (var assemblyStream = LoadStream(assemblyNames, name))
            {
                if (assemblyStream == null)
                {
                    return null;
                }

                // The bytes are copied out while the stream is open, so the later Assembly.Load
                // works on the array after the stream is disposed.
                assemblyData = ReadStream(assemblyStream);
            }

            using (var pdbStream = LoadStream(symbolNames, name))
            {
                if (pdbStream != null)
                {
                    var pdbData = ReadStream(pdbStream);
                    // Loading the symbol bytes together with the image lets debuggers map the
                    // embedded code back to source.
                    return Assembly.Load(assemblyData, pdbData);
                }

            }

            return Assembly.Load(assemblyData);
        }

        /// <summary>
        /// AssemblyResolve handler; the runtime calls it after its own probing fails, and a null
        /// return leaves the name unresolved.
        /// </summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                // A name that failed before is answered without repeating the loaded-assembly scan
                // and the resource lookups.
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            var requestedAssemblyName = new AssemblyName(e.Name);
            // Reusing an already-loaded match avoids loading a second copy of the same assembly
            // from bytes.
            var existingAssembly = ReadExistingAssembly(requestedAssemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            existingAssembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);

            if (existingAssembly == null)
            {
                lock (nullCacheLock)
                {
                    // Written under the lock because other threads may be resolving and reading
                    // the cache at the same time.
                    nullCache[e.Name] = true;
                }

                // Retargetable names are passed back to Assembly.Load so the runtime's own binding
                // can map them; other unresolved names just return null.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    // This is needed to load retargetable assemblies
                    existingAssembly = Assembly.Load(requestedAssemblyName);
                }
            }

            return existingAssembly;
        }

        /// <summary>
        /// 0 until Attach has run once, then 1; an int so that Interlocked.Exchange can set it
        /// atomically.
        /// </summary>
        static int isAttached;

        public static void Attach()
        {
            // Exchange stores 1 and returns the previous value, so among repeated or concurrent
            // calls only the first sees 0 and subscribes the handler.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            // Must run before any code needs an embedded assembly, since the handler only sees
            // resolve requests raised after subscription.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
