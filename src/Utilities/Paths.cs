using System.IO;
using System.Reflection;

namespace Braberex.Utilities
{
    public static class Paths
    {
        static string Stem()
        {
            // The folder containing the add-in assembly. The resource folders below are resolved
            // from it on every access.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static string Families => Path.Combine(Stem(), "Families");
        public static string Images => Path.Combine(Stem(), "Images");
        public static string Languages => Path.Combine(Stem(), "Languages");
        public static string Schedules => Path.Combine(Stem(), "Schedules");
        /// <summary>
        /// The folder of the default project template, which is not below the assembly folder.
        /// </summary>
        public static string Templates => Path.GetDirectoryName(ApiCache.Application.DefaultProjectTemplate);
    }
}
