using System.Diagnostics;
using System.IO;
using CustomActionForWix;
using Xunit;

// KillDaemonService looks through every process on the machine: the tests here run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoUpdater.Tests
{
    public class CustomActionsTests
    {
        [Fact]
        public void KillDaemonService_EndsTheDaemonService()
        {
            // A copy of sleep named DaemonService stands for the daemon's process.
            string exe = Path.Combine(Path.GetTempPath(), "DaemonService");
            File.Copy("/bin/sleep", exe, true);
            using (var daemon = Process.Start(exe, "60"))
            {
                CustomActions.KillDaemonService();

                Assert.True(daemon.WaitForExit(5000));
            }
        }
    }
}
