// Stand-in for adb.exe (Android Debug Bridge) and the screen's Android side, which are not
// rebuilt here. ADBHelper.SendAdbCmd can start it in place of Assets\ADB\adb.exe. Settings:
//   ADB_STANDIN_SERIAL  the serial that "devices" lists (no device when unset)
//   ADB_STANDIN_DIR     the folder for commands.log (one command line per call) and storage/,
//                       which stands for the screen's storage (default: adb-standin beside this exe)
// It never reads its standard input: the caller redirects it and never closes it.
using System;
using System.IO;

namespace AdbStandIn
{
    public static class Program
    {
        public const string SerialSetting = "ADB_STANDIN_SERIAL";
        public const string DirSetting = "ADB_STANDIN_DIR";

        public static string Dir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(DirSetting);
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adb-standin") : dir;
            }
        }

        public static int Main(string[] args)
        {
            Directory.CreateDirectory(Dir);
            File.AppendAllText(Path.Combine(Dir, "commands.log"), string.Join(" ", args) + Environment.NewLine);

            int i = 0;
            if (args.Length > 1 && args[0] == "-s")
                i = 2;
            string command = args.Length > i ? args[i] : "";
            switch (command)
            {
                case "devices":
                    string serial = Environment.GetEnvironmentVariable(SerialSetting);
                    Console.Write("List of devices attached\r\n");
                    if (!string.IsNullOrEmpty(serial))
                        Console.Write(serial + "\tdevice\r\n");
                    Console.Write("\r\n");
                    return 0;
                case "push":
                    string target = Path.Combine(Dir, "storage", args[i + 2].TrimStart('/'));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(args[i + 1], target, true);
                    Console.Write(args[i + 1] + ": 1 file pushed.\r\n");
                    return 0;
                case "install":
                case "uninstall":
                    Console.Write("Success\r\n");
                    return 0;
                default:
                    return 0;
            }
        }
    }
}
