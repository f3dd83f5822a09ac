using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using LibreHardwareMonitor.Hardware;
using SoldeRo.Base;
using Tests;
using Xunit;

namespace SoldeRo.Tests
{
    /// <summary>SoldeRo's work with the screen, against the adb, screen and sensor stand-ins.</summary>
    public class ScreenTests : IDisposable
    {
        private static readonly string App = AppDomain.CurrentDomain.BaseDirectory;
        private readonly StandIns standIns;

        static ScreenTests()
        {
            // As App.Init_Config_Info sets it at start.
            StaticConfig.config_Info.SysInfo_File = "/Assets/Xml/SysInfo.xml";
        }

        public ScreenTests()
        {
            standIns = new StandIns(App, Path.Combine(App, "Assets", "Xml", "SysInfo.xml"));
            // A fresh link, as at program start.
            StaticConfig.IsConnection = false;
            ADBFileHelper._sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        private static int U16(byte[] payload, int offset) => BitConverter.ToUInt16(payload, offset);

        [Fact]
        public void ConnectTick_ConnectsAndSetsUpTheScreenOnce()
        {
            bool pushed = false;

            Assert.True(ADBFileHelper.ConnectTick(ref pushed, 1, 3));

            Assert.True(StaticConfig.IsConnection);
            Assert.Contains($"-s {StandIns.Serial} forward tcp:{standIns.Port} tcp:19530", standIns.AdbCommands);
            Assert.Contains("shell dat shell setbrightness 3", standIns.AdbCommands);
            var frames = standIns.Screen.Frames;
            Assert.Equal(new byte[] { 0x36, 0x30, 0x2E, 0x33 }, frames.Select(f => f.Command));
            Assert.Equal(new byte[] { 1 }, frames[1].Payload);
            Assert.Equal("1", StaticConfig.FanVersion);

            Assert.False(ADBFileHelper.ConnectTick(ref pushed, 1, 3));
            Assert.Equal(4, standIns.Screen.Frames.Count);
        }

        [Fact]
        public void ConnectTick_WithoutADevice_StaysDisconnected()
        {
            standIns.ListDevice(false);
            bool pushed = true;

            Assert.False(ADBFileHelper.ConnectTick(ref pushed, 0, 3));

            Assert.False(StaticConfig.IsConnection);
            Assert.False(pushed);
            Assert.Equal(new[] { "devices" }, standIns.AdbCommands);
            Assert.Empty(standIns.Screen.Frames);
        }

        [Fact]
        public void SensorPass_SendsTheReadingsInA0x15Frame()
        {
            string sensors = Path.Combine(Path.GetTempPath(), "sensors-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(sensors,
                "<Computer><Hardware Type='Cpu' Name='Intel Core i5'>" +
                "<Sensor Type='Temperature' Name='CPU Package' Value='61'/><Sensor Type='Load' Name='CPU Total' Value='30'/>" +
                "<Sensor Type='Clock' Name='CPU Core #1' Value='4200'/><Sensor Type='Voltage' Name='CPU Core' Value='1.3'/></Hardware>" +
                "<Hardware Type='Memory' Name='RAM'><Sensor Type='Load' Name='Memory' Value='40'/>" +
                "<Sensor Type='Data' Name='Used Memory' Value='6'/><Sensor Type='Data' Name='Available Memory' Value='10'/></Hardware></Computer>");
            Environment.SetEnvironmentVariable(Computer.SensorsSetting, sensors);
            GetCPUTemp.GetCpuOpen();
            StaticConfig.IsConnection = true;

            ADBFileHelper.SensorPass(ShareData.Default, 1, true);
            Environment.SetEnvironmentVariable(Computer.SensorsSetting, null);
            File.Delete(sensors);

            var frame = standIns.Screen.Frames.Single();
            Assert.Equal(0x15, frame.Command);
            Assert.True(frame.SumOk);
            byte[] p = frame.Payload;
            Assert.Equal(new[] { 610, 610 }, new[] { U16(p, 0), U16(p, 4) });
            Assert.Equal(1300, p[6] | p[7] << 8 | p[8] << 16);
            Assert.Equal(new[] { 30, 40, 4200, 16 }, new[] { U16(p, 11), U16(p, 13), U16(p, 15), U16(p, 27) });
            Assert.True(StaticConfig.IsConnection);
        }
    }
}
