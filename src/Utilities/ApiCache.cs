using System.IO;
using System.Linq;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

namespace Braberex.Utilities
{
    /// <summary>
    /// The running Revit session, as the plugin's context provider got it from the first Idling
    /// event. Everything is null until then.
    /// </summary>
    public static class ApiCache
    {
        public static UIApplication UIApplication => RevitPlugin.Instance?.Context?.UIApplication;

        public static Application Application => UIApplication?.Application;

        /// <summary>
        /// The active document's UIDocument, or null when no document is open.
        /// </summary>
        public static UIDocument UIDocument => UIApplication?.ActiveUIDocument;

        /// <summary>
        /// The Families subfolder for the running Revit: the newest version folder that is not newer
        /// than Revit itself, so a Revit without families of its own uses the last ones before it.
        /// </summary>
        public static string LatestSupportedVersion
        {
            get
            {
                var running = int.Parse(Application.VersionNumber);
                return Directory.GetDirectories(Paths.Families)
                    .Select(Path.GetFileName)
                    .Where(name => int.TryParse(name, out var version) && version <= running)
                    .OrderBy(int.Parse)
                    .LastOrDefault() ?? Application.VersionNumber;
            }
        }
    }
}
