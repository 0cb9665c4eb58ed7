/*
 * Resolves the add-in's resource folders next to the executing assembly, recomputing the path on
 * each access. The template folder is taken from the directory of the application's default
 * project template.
 */
using System.IO;
using System.Reflection;

namespace Braberex.Utilities
{
    public static class Paths
    {
        static string AssemblyFolder()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static string Families => Path.Combine(AssemblyFolder(), "Families");
        public static string Images => Path.Combine(AssemblyFolder(), "Images");
        public static string Languages => Path.Combine(AssemblyFolder(), "Languages");
        public static string Schedules => Path.Combine(AssemblyFolder(), "Schedules");
        public static string Templates => Path.GetDirectoryName(ApiCache.Application.DefaultProjectTemplate);
    }
}
