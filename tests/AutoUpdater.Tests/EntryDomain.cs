using System;
using System.IO;

namespace AutoUpdater.Tests
{
    /// <summary>
    /// Updater reads the running program's version from the entry assembly, which the test host
    /// does not have. This creates T in an AppDomain whose entry assembly is AutoUpdater.exe, as
    /// when the updater runs.
    /// </summary>
    public static class EntryDomain
    {
        public static T Create<T>(string entryExe = "AutoUpdater.exe") where T : MarshalByRefObject
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var domain = AppDomain.CreateDomain(entryExe, null, new AppDomainSetup { ApplicationBase = dir });
            try
            {
                domain.ExecuteAssembly(Path.Combine(dir, entryExe), new string[0]);
            }
            catch (FileNotFoundException)
            {
                // Main names WPF types, which Mono lacks; the entry assembly is set by then.
            }
            return (T)domain.CreateInstanceFromAndUnwrap(typeof(T).Assembly.Location, typeof(T).FullName);
        }
    }
}
