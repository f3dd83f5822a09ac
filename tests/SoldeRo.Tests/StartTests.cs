/*
 * Tests that settings fall back to defaults when the file is missing or cannot be parsed, and that
 * values written with Save come back through Load. Further tests check that a message published on
 * the bus reaches a subscriber of the same topic, and that the shipped SysInfo file gives the
 * expected start values. The static constructor sets the SysInfo path once, before any test runs.
 */
using System;
using System.IO;
using SoldeRo;
using SoldeRo.Base;
using SoldeRo.Model;
using Xunit;

namespace SoldeRo.Tests
{
    public class StartTests
    {
        static StartTests()
        {
            // As App.Init_Config_Info sets it at start.
            StaticConfig.config_Info.SysInfo_File = "/Assets/Xml/SysInfo.xml";
        }

        [Fact]
        public void Settings_DefaultsWhenMissing_AndReadBackAsSaved()
        {
            // A new GUID-based name in the temp folder means the file does not exist yet, so Load
            // has to fall back to its defaults, and tests never share a file.
            string file = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

            MainModel model = MainModel.Load(file);
            Assert.Equal(9, model.defaultTheme_List.Count);
            Assert.Equal(new object[] { 1, 0, 3, PlayTypeWay.关闭, true }, new object[] { model.Temperature, model.LanguageIndex, model.BrightnessIndex, model.PlayType, model.IsMinOrClose });

            model.LanguageIndex = 1;
            model.PlayType = PlayTypeWay.随机播放;
            model.LastThemeType = ThemeType.CustomTheme;
            model.LastThemeIndex = 2;
            model.Save(file);
            MainModel loaded = MainModel.Load(file);
            File.Delete(file);

            Assert.Equal(new object[] { 1, PlayTypeWay.随机播放, ThemeType.CustomTheme, 2 }, new object[] { loaded.LanguageIndex, loaded.PlayType, loaded.LastThemeType, loaded.LastThemeIndex });
            Assert.Equal(9, loaded.defaultTheme_List.Count);
        }

        [Fact]
        public void Settings_UnreadableFileGivesTheDefaults()
        {
            string file = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
            // The XML is cut off and LanguageIndex holds a non-number, so it cannot be read. The
            // test expects index 0 and the nine default themes, with no exception.
            File.WriteAllText(file, "<MainModel><LanguageIndex>x</LanguageIndex>");

            MainModel model = MainModel.Load(file);
            File.Delete(file);

            Assert.Equal(0, model.LanguageIndex);
            Assert.Equal(9, model.defaultTheme_List.Count);
        }

        [Fact]
        public void LanguageSwitch_ReachesTheTrayMenuSubscriber()
        {
            object received = null;
            // The handler keeps whatever content arrives, so the final assertion shows that the
            // published value reached it.
            MessageBus.Instance.Subscribe("Language_update", content => received = content);

            MessageBus.Instance.Publish("Language_update", (object)1);

            Assert.Equal(1, received);
        }

        [Fact]
        public void ShippedSysInfo_HoldsTheStartKeys()
        {
            Assert.Equal("19531", XmlHelper.GetServerPort());
            Assert.Equal("19530", XmlHelper.GetClientPort());
            Assert.Equal("SoldeRo", XmlHelper.SysName());
            Assert.Equal(3, XmlHelper.GetBrightness());
            Assert.False(XmlHelper.GetAutoRestart());
            Assert.Equal("1.0", XmlHelper.ReadFanVersion());
        }
    }
}
