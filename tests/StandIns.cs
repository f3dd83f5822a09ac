extern alias screen;
using System;
using System.IO;
using screen::ScreenStandIn;

namespace Tests
{
    /// <summary>
    /// The adb and screen stand-ins as a program finds them: adb.exe under the app folder's
    /// Assets\ADB, the screen on 127.0.0.1 at the ServerPort of the app's SysInfo.xml.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        public const string Serial = "SELBETRA0001";
        public readonly string AdbDir = Path.Combine(Path.GetTempPath(), "adb-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        public Screen Screen;

        public StandIns(string appDir, string sysInfoFile)
        {
            Directory.CreateDirectory(Path.Combine(appDir, "Assets", "ADB"));
            File.Copy(typeof(AdbStandIn.Program).Assembly.Location, Path.Combine(appDir, "Assets", "ADB", "adb.exe"), true);
            Environment.SetEnvironmentVariable(AdbStandIn.Program.DirSetting, AdbDir);
            ListDevice(true);
            Port = Screen.ServerPort(sysInfoFile);
            Screen = new Screen(Port);
        }

        /// <summary>The screen's app started again on the same port.</summary>
        public void StartScreen()
        {
            Screen = new Screen(Port);
        }

        public void ListDevice(bool listed)
        {
            Environment.SetEnvironmentVariable(AdbStandIn.Program.SerialSetting, listed ? Serial : null);
        }

        /// <summary>The command lines adb was started with.</summary>
        public string[] AdbCommands
        {
            get
            {
                string log = Path.Combine(AdbDir, "commands.log");
                return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
            }
        }

        public void Dispose()
        {
            Screen.Dispose();
            ListDevice(false);
            if (Directory.Exists(AdbDir))
                Directory.Delete(AdbDir, true);
        }
    }
}
