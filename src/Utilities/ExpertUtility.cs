using System;
using System.IO;

namespace Braberex.Utilities
{
    /// <summary>
    /// Where the Expert program is installed: the setting EXPERT_PATH names its program file.
    /// </summary>
    public static class ExpertUtility
    {
        public static string ProgramPath => Environment.GetEnvironmentVariable("EXPERT_PATH") ?? "";

        public static bool IsInstalled => File.Exists(ProgramPath);
    }
}
