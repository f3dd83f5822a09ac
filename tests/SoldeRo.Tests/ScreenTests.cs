/*
 * Exercises the program's connect tick, sensor pass, theme pushes, video size reading and screen
 * update against the adb program and the Screen listener. The static constructor sets SysInfo_File
 * and APP_Path once. Each test instance builds a fresh StandIns and resets
 * StaticConfig.IsConnection and ADBFileHelper's socket, which is static state shared by every
 * test. The checks read the adb command log and the recorded frames, decoding fields at fixed
 * payload offsets.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Xml.Serialization;
using SoldeRo.Model;
using SoldeRo.View;
using LibreHardwareMonitor.Hardware;
using SoldeRo.Base;
using Tests;
using Xunit;

namespace SoldeRo.Tests
{
    /// <summary>SoldeRo's work with the screen, against the adb, screen and sensor stand-ins.</summary>
    public class ScreenTests : IDisposable
    {
        // The program's folder, with the separator at its end as the program has it.
        private static readonly string App = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        private readonly StandIns standIns;

        static ScreenTests()
        {
            // As App.Init_Config_Info sets it at start.
            StaticConfig.config_Info.SysInfo_File = "/Assets/Xml/SysInfo.xml";
            StaticConfig.APP_Path = App;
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

        /// <summary>
        /// Reads two payload bytes in the machine's byte order, which is little-endian on x86 and
        /// x64.
        /// </summary>
        private static int U16(byte[] payload, int offset) => BitConverter.ToUInt16(payload, offset);

        [Fact]
        public void ConnectTick_ConnectsAndSetsUpTheScreenOnce()
        {
            bool pushed = false;

            Assert.True(ADBFileHelper.ConnectTick(ref pushed, 1, 3));

            Assert.True(StaticConfig.IsConnection);
            // The first tick lists the device, forwards the port, sets brightness to the 3 passed
            // in and turns the screen on.
            Assert.Contains($"-s {StandIns.Serial} forward tcp:{standIns.Port} tcp:19530", standIns.AdbCommands);
            Assert.Contains("shell dat shell setbrightness 3", standIns.AdbCommands);
            Assert.Contains($"-s {StandIns.Serial} shell am broadcast -a mmi.turn.on.screen", standIns.AdbCommands);
            var frames = standIns.Screen.Frames;
            // The frames arrive in the order 0x36, 0x30, 0x2E, 0x33. The Screen answers 0x2E with
            // its default version 1, which ends up in FanVersion.
            Assert.Equal(new byte[] { 0x36, 0x30, 0x2E, 0x33 }, frames.Select(f => f.Command));
            Assert.Equal(new byte[] { 1 }, frames[1].Payload);
            Assert.Equal("1", StaticConfig.FanVersion);

            // A second tick on a live link sends nothing more, so the frame count stays at 4.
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
            // Memory lists Used 6 and Available 10, and these reach the frame as 16 at offset 27.
            File.WriteAllText(sensors,
                "<Computer><Hardware Type='Cpu' Name='Intel Core i5'>" +
                "<Sensor Type='Temperature' Name='CPU Package' Value='61'/><Sensor Type='Load' Name='CPU Total' Value='30'/>" +
                "<Sensor Type='Clock' Name='CPU Core #1' Value='4200'/><Sensor Type='Voltage' Name='CPU Core' Value='1.3'/></Hardware>" +
                "<Hardware Type='Memory' Name='RAM'><Sensor Type='Load' Name='Memory' Value='40'/>" +
                "<Sensor Type='Data' Name='Used Memory' Value='6'/><Sensor Type='Data' Name='Available Memory' Value='10'/></Hardware></Computer>");
            Environment.SetEnvironmentVariable(Computer.SensorsSetting, sensors);
            GetCPUTemp.GetCpuOpen();
            StaticConfig.IsConnection = true;

            // Called with the link already marked up and no connect tick before it.
            ADBFileHelper.SensorPass(ShareData.Default, 1, true);
            Environment.SetEnvironmentVariable(Computer.SensorsSetting, null);
            File.Delete(sensors);

            var frame = standIns.Screen.Frames.Single();
            Assert.Equal(0x15, frame.Command);
            Assert.True(frame.SumOk);
            byte[] p = frame.Payload;
            // 61 degrees arrives as 610 at both temperature offsets, 0 and 4.
            Assert.Equal(new[] { 610, 610 }, new[] { U16(p, 0), U16(p, 4) });
            // Voltage 1.3 arrives as 1300 in three little-endian bytes.
            Assert.Equal(1300, p[6] | p[7] << 8 | p[8] << 16);
            // From offset 11: CPU load 30, memory load 40 and clock 4200; offset 27 holds 16.
            Assert.Equal(new[] { 30, 40, 4200, 16 }, new[] { U16(p, 11), U16(p, 13), U16(p, 15), U16(p, 27) });
            Assert.True(StaticConfig.IsConnection);
        }

        [Fact]
        public void SensorPass_ReachesTheScreenAgainAfterItRestarts()
        {
            bool pushed = false;
            ADBFileHelper.ConnectTick(ref pushed, 1, 3);
            // Dispose stops the listener and closes every accepted socket, so the following sends
            // fail.
            standIns.Screen.Dispose();
            // Each second, as App's connect and sensor timers run.
            for (int second = 0; second < 5; second++)
            {
                ADBFileHelper.ConnectTick(ref pushed, 1, 3);
                ADBFileHelper.SensorPass(ShareData.Default, 1, StaticConfig.IsConnection);
            }
            Assert.False(StaticConfig.IsConnection);

            standIns.StartScreen();
            ADBFileHelper.ConnectTick(ref pushed, 1, 3);
            ADBFileHelper.SensorPass(ShareData.Default, 1, StaticConfig.IsConnection);

            // The reconnecting tick sends no setup frames to the new screen, so the sensor frame
            // is the only one it records.
            Assert.Equal(0x15, standIns.Screen.Frames.Single().Command);
            Assert.True(StaticConfig.IsConnection);
        }

        /// <summary>
        /// Writes a four-byte file under the program's tempPic folder, creating the folder if
        /// needed, and returns the file's path.
        /// </summary>
        private static string Picture(string name)
        {
            string file = Path.Combine(App, "tempPic", name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            return file;
        }

        private static string Text(byte[] bytes, int offset, int count) => Encoding.UTF8.GetString(bytes, offset, count).TrimEnd('\0');

        [Fact]
        public void PresetPush_SendsThePictureThenItsColoursAndName()
        {
            // The presets as the program lists them, with the pictures it ships.
            var model = new MainModel();
            model.Init();
            var theme = model.defaultTheme_List.Single(t => t.ThemeName == "三合一001");
            StaticConfig.IsConnection = ADBHelper.ConnectDevice();

            // A unit longer than its 3 bytes, and a type 18 text longer than its 25.
            var data = new List<(int, int, string)> { (2, 480, "C"), (30, 1200, "KB/s"), (18, 0, "一二三四五六七八九十") };
            Assert.True(ADBFileHelper.PushDefaultTheme(theme, data, "000000", "FF8000"));

            // The adb program stores a push under storage/ plus the target with its leading slash
            // trimmed, so /storage/emulated/0/stat-8.jpg lands in storage/storage/emulated/0.
            string pushed = Path.Combine(standIns.AdbDir, "storage", "storage", "emulated", "0", "stat-8.jpg");
            Assert.Equal(File.ReadAllBytes(Path.Combine(App, "Resources", "默认", "stat-8.jpg")), File.ReadAllBytes(pushed));
            var frame = standIns.Screen.Frames.Single(f => f.Command == 0x35);
            Assert.True(frame.SumOk);
            // The length field is 120: 80, plus 6 per entry, plus 22 because the type 18 entry
            // takes 28 bytes instead of 6. The Screen reads 0x35 by its entries, not by this
            // field.
            Assert.Equal(80 + 3 * 6 + 22, frame.Length);
            byte[] p = frame.Payload;
            // Count 3, then 25, then the first entry's type 2. An entry is a type byte, a two-byte
            // value and a 3-byte unit; for type 18 the unit is replaced by 25 bytes of text.
            Assert.Equal(new byte[] { 3, 25, 2 }, p.Take(3));
            // 480 at offset 3 and 1200 at offset 9, because the entries start at offsets 2, 8 and
            // 14.
            Assert.Equal(new[] { 480, 1200 }, new[] { U16(p, 3), U16(p, 9) });
            // KB/s does not fit the 3-byte unit field, so that field arrives empty.
            Assert.Equal("", Text(p, 11, 3));
            // Ten CJK characters take 30 UTF-8 bytes. The text is cut to seven of them (21 bytes)
            // plus ..., which fits in 25 bytes.
            Assert.Equal("一二三四五六七...", Text(p, 17, 25));
            // After the text, which ends at offset 41, come the 32-byte picture name and the two
            // 6-byte colours.
            Assert.Equal("stat-8.jpg", Text(p, 42, 32));
            Assert.Equal("000000", Text(p, 74, 6));
            Assert.Equal("FF8000", Text(p, 80, 6));
        }

        [Fact]
        public void CustomThemePush_SendsTheBackgroundThenTheDataElementsScaled()
        {
            string background = Picture("custom-bg.png");
            var theme = new ThemeModel();
            // The background (type 3) and the text element (type 1) are left out of the data
            // frame, whose count is 2.
            theme.ThemeElements.Add(new ThemeElement { ElementType = 3, ImageFilePath = background, ZIndex = 0 });
            theme.ThemeElements.Add(new ThemeElement { ElementType = 1, Content = "title", ColorString = "#FFFFFF", ZIndex = 1 });
            theme.ThemeElements.Add(new ThemeElement { ElementType = 4, DataType = (int)DataType.CPU温度, Content = "C", ColorString = "#00FF00", X = 50, Y = 10, ZIndex = 3 });
            theme.ThemeElements.Add(new ThemeElement { ElementType = 2, DataType = (int)DataType.GPU温度, DataUnit = "C", ColorString = "#FF8000", X = 100, Y = 50, ScaleX = 1.25, ZIndex = 2 });
            // The .short file is the XmlSerializer form of the ThemeModel built above.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".short");
            using (var stream = File.Create(file))
                new XmlSerializer(typeof(ThemeModel)).Serialize(stream, theme);
            StaticConfig.IsConnection = true;

            ADBFileHelper.PushCustomTheme(file);
            File.Delete(file);

            Assert.Contains(standIns.AdbCommands, c => c.EndsWith("/storage/emulated/0/custom-bg.png"));
            var frames = standIns.Screen.Frames;
            // Two 0x39 frames: the first names the background, the second lists the data elements.
            Assert.Equal(new byte[] { 0x39, 0x39 }, frames.Select(f => f.Command));
            Assert.Equal("custom-bg.png", Text(frames[0].Payload, 3, 32));
            byte[] p = frames[1].Payload;
            Assert.Equal(new byte[] { 2, 0 }, p.Take(2));
            // GPU temperature (device code 13) first by ZIndex, as a data element (1), at 1.6 times its place and size.
            Assert.Equal(new byte[] { 1, 13 }, p.Skip(2).Take(2));
            // Place and size are multiplied by 1.6: X 100 gives 160 and Y 50 gives 80. The colour
            // goes without its #.
            Assert.Equal(new[] { 160, 80, 28 }, new[] { U16(p, 7), U16(p, 9), U16(p, 11) });
            Assert.Equal("FF8000", Text(p, 13, 6));
            // The second entry starts 17 bytes after the first, at 19. Its place 50, 10 arrives at
            // offsets 24 and 26 as 80 and 16.
            Assert.Equal(new byte[] { 2, 2 }, p.Skip(19).Take(2));
            Assert.Equal(new[] { 80, 16 }, new[] { U16(p, 24), U16(p, 26) });
        }

        [Fact]
        public void VideoResolution_IsReadWithFfmpeg()
        {
            // The video size reader is expected to run resource/ffmpeg.exe under the program's
            // folder, so the system's ffmpeg is copied there.
            string ffmpeg = Path.Combine(App, "resource", "ffmpeg.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(ffmpeg));
            File.Copy("/usr/bin/ffmpeg", ffmpeg, true);
            string video = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp4");
            // A one-second, 320x240, solid red clip made with ffmpeg's lavfi source.
            Process.Start(new ProcessStartInfo("ffmpeg", $"-v quiet -f lavfi -i color=c=red:s=320x240:d=1 \"{video}\"") { UseShellExecute = false }).WaitForExit();

            VideoHelper.GetMovWidthAndHeight(video, out int? width, out int? height);
            File.Delete(video);

            Assert.Equal(320, width);
            Assert.Equal(240, height);
        }

        /// <summary>
        /// The Screen answers 0x2E and 0x33 from these two settings. Both are cleared afterwards so
        /// that later tests get its default of 1.
        /// </summary>
        private string UpdateWithScreenVersions(string apk, string ota)
        {
            Environment.SetEnvironmentVariable("SCREEN_VERSION", apk);
            Environment.SetEnvironmentVariable("SCREEN_OTA_VERSION", ota);
            StaticConfig.IsConnection = true;
            try
            {
                // The identity translator makes the result the message key itself, such as
                // APK_Update_Success.
                return ADBFileHelper.UpdateAPKAndOTA(key => key);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SCREEN_VERSION", null);
                Environment.SetEnvironmentVariable("SCREEN_OTA_VERSION", null);
            }
        }

        [Fact]
        public void UpdateAPKAndOTA_InstallsTheDownloadedApkOnlyWhenItsVersionIsNewer()
        {
            // SysInfo.xml ships APK (RMON) and OTA versions 1.0; the update check downloads
            // update\Version.xml and update\Fan.apk.
            string update = Path.Combine(App, "update");
            Directory.CreateDirectory(update);
            File.WriteAllText(Path.Combine(update, "Fan.apk"), "apk");
            File.WriteAllText(Path.Combine(update, "update.zip"), "ota");
            try
            {
                File.WriteAllText(Path.Combine(update, "Version.xml"), "<package><fanVersion>1.5</fanVersion></package>");
                // The downloaded 1.5 against a screen at 1.5 is not newer, so there is no install
                // and the result is empty.
                Assert.Equal("", UpdateWithScreenVersions("1.5", "1.0"));
                Assert.DoesNotContain(standIns.AdbCommands, c => c.Contains(" install "));

                File.WriteAllText(Path.Combine(update, "Version.xml"), "<package><fanVersion>2.5</fanVersion></package>");
                // Now the download is 2.5 against 1.5, and the screen reports its OTA version as
                // 0, below the shipped 1.0.
                string result = UpdateWithScreenVersions("1.5", "0");

                Assert.Equal("APK_Update_Success", result.Trim());
                Assert.Contains(standIns.AdbCommands, c => c.Contains(" install -r -d ") && c.EndsWith("update/Fan.apk"));
                Assert.Contains(standIns.AdbCommands, c => c.EndsWith(" reboot"));
                Assert.Contains(standIns.AdbCommands, c => c.Contains(" push ") && c.EndsWith("/storage/emulated/0/ota_package/update.zip"));
                Assert.Equal("2.5", StaticConfig.FanVersion);
                // The first call's 0x2E and 0x33 frames are skipped; the second call adds a 0x32
                // frame after its own two.
                Assert.Equal(new byte[] { 0x2E, 0x33, 0x32 }, standIns.Screen.Frames.Skip(2).Select(f => f.Command));
            }
            finally
            {
                Directory.Delete(update, true);
            }
        }

        [Fact]
        public void UpdateAPKAndOTA_LeavesAScreenOfTheSameVersionAlone()
        {
            // The screen reports 1 and 1.0, matching the 1.0 versions that SysInfo.xml ships.
            // Neither an install nor a push follows, and only the two version queries reach the
            // screen.
            Assert.Equal("", UpdateWithScreenVersions("1", "1.0"));

            Assert.DoesNotContain(standIns.AdbCommands, c => c.Contains(" install ") || c.Contains(" push "));
            Assert.Equal(new byte[] { 0x2E, 0x33 }, standIns.Screen.Frames.Select(f => f.Command));
        }
    }
}
