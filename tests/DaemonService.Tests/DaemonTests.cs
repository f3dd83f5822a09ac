/*
 * Drives the daemon's device connect, sensor pass, session-end frame and file watcher against the
 * adb program, the Screen listener and a sensor XML file, then checks what they recorded. The
 * static constructor sets the paths once. Each test instance builds a fresh StandIns, writes its
 * own sensor file and gives ADBFileHelper a new unconnected socket, which is static state that
 * every test shares.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Base;
using CommLibs;
using DaemonService.CommLibs;
using LibreHardwareMonitor.Hardware;
using SoldeRo.Base;
using Tests;
using Xunit;

namespace DaemonService.Tests
{
    /// <summary>The daemon's jobs against the adb, screen and sensor stand-ins.</summary>
    public class DaemonTests : IDisposable
    {
        private static readonly string App = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        private readonly StandIns standIns;
        private readonly string sensors = Path.Combine(Path.GetTempPath(), "sensors-" + Guid.NewGuid().ToString("N") + ".xml");

        static DaemonTests()
        {
            // What App.InitData sets before the helpers read SysInfo.xml.
            CommLib.APP_Path = App;
            CommLib.config_Info.SysInfo_File = "/Assets/Xml/SysInfo.xml";
        }

        public DaemonTests()
        {
            standIns = new StandIns(App, Path.Combine(App, "Assets", "Xml", "SysInfo.xml"));
            // The fan reading sits in hardware nested inside the motherboard. The 0x15 test
            // expects its 1101 at payload offset 37.
            File.WriteAllText(sensors,
                "<Computer>" +
                "<Hardware Type='Cpu' Name='Intel Core i7-9700'>" +
                "<Sensor Type='Temperature' Name='CPU Package' Value='48.2'/><Sensor Type='Temperature' Name='Core Average' Value='52'/>" +
                "<Sensor Type='Load' Name='CPU Total' Value='50'/><Sensor Type='Clock' Name='CPU Core #1' Value='3165'/>" +
                "<Sensor Type='Power' Name='CPU Package' Value='38.4'/><Sensor Type='Voltage' Name='CPU Core' Value='1.2'/></Hardware>" +
                "<Hardware Type='Memory' Name='RAM'><Sensor Type='Load' Name='Memory' Value='45'/></Hardware>" +
                "<Hardware Type='Motherboard' Name='Board'><Hardware Type='SuperIO' Name='Chip'><Sensor Type='Fan' Name='CPU Fan' Value='1101'/></Hardware></Hardware>" +
                "<Hardware Type='GpuNvidia' Name='GPU'><Sensor Type='Temperature' Name='GPU Core' Value='50'/><Sensor Type='Load' Name='GPU Core' Value='5'/></Hardware>" +
                "</Computer>");
            // The setting is in place before GetCpuOpen so that it opens this file.
            Environment.SetEnvironmentVariable(Computer.SensorsSetting, sensors);
            GetCPUTemp.GetCpuOpen();
            // The helpers' socket as at program start.
            ADBFileHelper._sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Computer.SensorsSetting, null);
            File.Delete(sensors);
            standIns.Dispose();
        }

        private static int U16(byte[] payload, int offset) => BitConverter.ToUInt16(payload, offset);

        [Fact]
        public void ConnectDevice_ForwardsThePortOfTheListedScreen()
        {
            // With no device listed, the connect fails after a single devices call. Once a device
            // is listed, it runs devices again and then forwards the port.
            standIns.ListDevice(false);
            Assert.False(ADBHelper.ConnectDevice());

            standIns.ListDevice(true);
            Assert.True(ADBHelper.ConnectDevice());

            // The log holds both calls' commands in order. The forward names the serial,
            // standIns.Port on the local side and 19530 on the device side.
            Assert.Equal(new[] { "devices", "devices", $"-s {StandIns.Serial} forward tcp:{standIns.Port} tcp:19530" }, standIns.AdbCommands);
        }

        [Fact]
        public void SensorPass_SendsTheReadingsAndTheReplyConnects()
        {
            TaskManager.SendHardWareInfo();

            var frame = standIns.Screen.Frames.Last();
            Assert.Equal(0x15, frame.Command);
            Assert.True(frame.SumOk);
            byte[] p = frame.Payload;
            // Temperatures arrive as whole degrees times ten: 48.2 as 480, 52 as 520, and the
            // package reading again at offset 4.
            Assert.Equal(new[] { 480, 520, 480 }, new[] { U16(p, 0), U16(p, 2), U16(p, 4) });
            // Voltage is a three-byte little-endian value: 1.2 becomes 1200.
            Assert.Equal(1200, p[6] | p[7] << 8 | p[8] << 16);
            // Power 38.4 arrives as 38, then CPU load 50, memory load 45 and clock 3165.
            Assert.Equal(new[] { 38, 50, 45, 3165 }, new[] { U16(p, 9), U16(p, 11), U16(p, 13), U16(p, 15) });
            // From offset 29: GPU temperature 50 as 500, GPU load 5, two zero fields and the fan's
            // 1101.
            Assert.Equal(new[] { 500, 5, 0, 0, 1101 }, new[] { U16(p, 29), U16(p, 31), U16(p, 33), U16(p, 35), U16(p, 37) });
            Assert.True(CommLib.SystemSettingModel.IsConnection);
        }

        [Fact]
        public void SensorPass_ReachesTheScreenAgainAfterItRestarts()
        {
            TaskManager.SendHardWareInfo();
            standIns.Screen.Dispose();
            // Five passes with the screen gone drop the link flag. The restarted screen then
            // records only the next pass's frame.
            for (int second = 0; second < 5; second++)
                TaskManager.SendHardWareInfo();
            Assert.False(CommLib.SystemSettingModel.IsConnection);

            standIns.StartScreen();
            TaskManager.SendHardWareInfo();

            Assert.Equal(0x15, standIns.Screen.Frames.Single().Command);
            Assert.True(CommLib.SystemSettingModel.IsConnection);
        }

        [Fact]
        public void SensorPass_GivesUpOnAScreenThatNeverAnswers()
        {
            standIns.Screen.Dispose();
            // ReuseAddress lets this listener take the port the Screen just released. It never
            // accepts, so the pass gets no reply and must return within 10 s.
            var silent = new TcpListener(IPAddress.Loopback, standIns.Port);
            silent.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            silent.Start();
            try
            {
                Assert.True(Task.Run(() => TaskManager.SendHardWareInfo()).Wait(10000));
                Assert.False(CommLib.SystemSettingModel.IsConnection);
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void SessionEnd_TellsTheScreenToDropTheCloseClip()
        {
            // A sensor pass runs first so that the link to the screen is up.
            TaskManager.SendHardWareInfo();

            ADBFileHelper.Set_ImageVideoOrDelete(0, CommLib.CloseScreen);

            var frame = standIns.Screen.Frames.Last();
            Assert.Equal(0x1F, frame.Command);
            Assert.True(frame.SumOk);
            // The clip name fills a 32-byte field padded with NUL bytes.
            Assert.Equal("CloseDefault.mp4".PadRight(32, '\0'), Encoding.UTF8.GetString(frame.Payload));
        }

        [Fact]
        public void Watcher_StopsTheLoopsWhenTheWatchedFileGoes()
        {
            string watched = Path.Combine(Path.GetTempPath(), "watched-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(watched, "");
            CommLib.AppFile = watched;
            var tasks = new TaskManager();
            Thread.Sleep(1500);
            Assert.False(tasks.GetHardwareInfoStop);

            File.Delete(watched);

            // Deleting the file must set both stop flags within 5 s. StopCheckSelfUnload is then
            // set by the test itself.
            Assert.True(SpinWait.SpinUntil(() => tasks.CheckConnectionStop && tasks.GetHardwareInfoStop, 5000));
            tasks.StopCheckSelfUnload = true;
        }
    }

    public class DataHandleTests
    {
        [Fact]
        public void CheckSumAndPadding_OnAFrameBuiltByHand()
        {
            var frame = new System.Collections.Generic.List<byte> { 0xAA, 0xF5, 0x04, 0x00, 0x01, 0x07, 0x00, 0xC8 };
            // CheckSum sums count bytes from start and keeps the low byte: AA+F5+04+00+01+07+00+C8
            // is 627, and 627 mod 256 is 115, which is 0x73.
            Assert.Equal(0x73, DataHandle.CheckSum(frame.ToArray(), frame.Count, 0));
            // A single byte taken from index 7 sums to that byte, 0xC8.
            Assert.Equal(0xC8, DataHandle.CheckSum(frame.ToArray(), 1, 7));

            // List_Add appends the value count times: 3 zeros, then none for 0, so 8 bytes become
            // 11.
            DataHandle.List_Add(frame, 0x00, 3);
            DataHandle.List_Add(frame, 0x00, 0);
            Assert.Equal(11, frame.Count);
            Assert.Equal(new byte[] { 0, 0, 0 }, frame.Skip(8));
        }
    }
}
