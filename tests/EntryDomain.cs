using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// The programs read their version and folder (StartupPath) from the entry assembly, which the
    /// test host does not have. This creates T in an AppDomain whose entry assembly is the given
    /// program, as when it runs.
    /// </summary>
    public static class EntryDomain
    {
        public static T Create<T>(string entryExe) where T : MarshalByRefObject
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
