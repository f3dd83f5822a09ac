using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using CommonServiceLocator;
using SoldeRo.Base;
using SoldeRo.Model;
using SoldeRo.ViewModel;

namespace SoldeRo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Loads settings, falls back to defaults on any failure, then always attaches the change
        /// handler, adds custom themes, subscribes to messages and applies the language.
        /// </summary>
        private void LoadConfigData()
        {
            try
            {
                string text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigPath");
                if (!File.Exists(text))
                {
                    App.MainData = new MainModel();
                    ConfigHelper.InitConfig(App.MainData);
                }
                else
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(MainModel));
                    FileStream fileStream = new FileStream(text, FileMode.Open);
                    try
                    {
                        App.MainData = (MainModel)xmlSerializer.Deserialize(fileStream);
                    }
                    finally
                    {
                        if (fileStream != null)
                        {
                            fileStream.Dispose();
                        }
                    }
                }
                // This runs for both a freshly initialised model and a deserialised one, so a
                // saved file with an empty default-theme list gets the built-in themes again.
                if (App.MainData.defaultTheme_List.Count <= 0)
                {
                    App.MainData.InitDefaultThemeList(App.MainData.defaultTheme_List);
                }
                // CheckConfig runs after defaults are filled in, so it sees a complete theme list.
                ConfigHelper.CheckConfig(App.MainData);
            }
            catch (Exception ex)
            {
                // Any exception above, including a malformed XML file, replaces the whole model
                // with defaults. Partially loaded values are discarded.
                App.MainData = new MainModel();
                ConfigHelper.InitConfig(App.MainData);
                LogHelper.SaveError("LoadConfigDataError" + ex);
            }
            finally
            {
                // This block is in finally so that both the loaded path and the fallback path get
                // the handler, theme list and subscriptions.
                App.MainData.PropertyChanged += this.MainData_PropertyChanged;
                string text2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigCustomThemePath");
                if (Directory.Exists(text2))
                {
                    foreach (FileInfo fileInfo in new DirectoryInfo(text2).GetFiles())
                    {
                        // Only files ending in ".short" become custom themes. Other files in the
                        // folder are ignored.
                        if (fileInfo.Extension == ".short")
                        {
                            List<ThemeComboxItem> customThemeItems = App.MainData.CustomThemeItems;
                            ThemeComboxItem themeComboxItem = new ThemeComboxItem();
                            // The display name is the file name with ".short" removed, e.g.
                            // "Wave.short" becomes "Wave".
                            themeComboxItem.Name = fileInfo.Name.Replace(".short", "");
                            themeComboxItem.Path = fileInfo.FullName;
                            customThemeItems.Add(themeComboxItem);
                        }
                    }
                }
                text2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigPath");
                if (!Directory.Exists(text2))
                {
                    Directory.CreateDirectory(text2);
                }
                text2 = Path.Combine(text2, "ConfigFilePath");
                // Custom theme definitions are optional. With no file, only the ".short" themes
                // are listed.
                if (File.Exists(text2))
                {
                    XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(List<DefaultThemeModel>));
                    FileStream fileStream2 = new FileStream(text2, FileMode.Open);
                    try
                    {
                        App.MainData.CustomDefaultThemeItems = (List<DefaultThemeModel>)xmlSerializer2.Deserialize(fileStream2);
                    }
                    finally
                    {
                        if (fileStream2 != null)
                        {
                            fileStream2.Dispose();
                        }
                    }
                    foreach (DefaultThemeModel defaultThemeModel in App.MainData.CustomDefaultThemeItems)
                    {
                        List<ThemeComboxItem> customThemeItems2 = App.MainData.CustomThemeItems;
                        ThemeComboxItem themeComboxItem2 = new ThemeComboxItem();
                        themeComboxItem2.Name = defaultThemeModel.ThemeName;
                        // Entries built from the serialized list carry an empty Path, unlike
                        // entries backed by a ".short" file.
                        themeComboxItem2.Path = "";
                        customThemeItems2.Add(themeComboxItem2);
                    }
                }
                MessageBus.Default.Subscribe("ConnectSheBei", OnConnectSheBeiMessage);
                MessageBus.Default.Subscribe("Send21Data", OnSend21DataMessage);
                ServiceLocator.Current.GetInstance<PageXSViewModel>().XSFS(false);
                // With LANGUAGE 0, the saved selection drives LanguageIndex. Otherwise it sets
                // CurrentLanguage directly and LanguageIndex is cleared to -1.
                if (App.MainData.LANGUAGE == 0)
                {
                    App.MainData.LanguageIndex = App.MainData.MyLanguageSelect;
                    ServiceLocator.Current.GetInstance<PageXSViewModel>().XSFS(true);
                }
                else
                {
                    App.MainData.CurrentLanguage = App.MainData.MyLanguageSelect;
                    App.MainData.LanguageIndex = -1;
                }
            }
        }

        public static void SaveConfigData()
        {
            string text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigPath");
            XmlSerializer xmlSerializer = new XmlSerializer(App.MainData.GetType());
            // FileMode.Create truncates an existing file, so the saved XML fully replaces the
            // previous settings.
            FileStream fileStream = new FileStream(text, FileMode.Create);
            try
            {
                xmlSerializer.Serialize(fileStream, App.MainData);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }

        public static void SaveCustomThemeConfigData()
        {
            string text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigPath");
            // The directory is created before the file path inside it is opened, because
            // FileStream does not create missing folders.
            if (!Directory.Exists(text))
            {
                Directory.CreateDirectory(text);
            }
            text = Path.Combine(text, "ConfigFilePath");
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<DefaultThemeModel>));
            FileStream fileStream = new FileStream(text, FileMode.Create);
            try
            {
                xmlSerializer.Serialize(fileStream, App.MainData.CustomDefaultThemeItems);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }

        private void MainData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DarkMode":
                    ThemeHelper.SetDarkMode(App.MainData.DarkMode);
                    return;
                case "为了提供数据":
                    DataHelper.PrepareData();
                    MessageBus.Default.Publish("UpdateData", null);
                    return;
                case "CurrentTheme":
                    {
                        // The base interval per speed step is scaled by 1.5: speed 0 gives 45, 1
                        // gives 75, 2 gives 120, and any other value gives 150.
                        double num3 = 1.5;
                        int num2;
                        if (App.MainData.PlaySpeed == 0)
                        {
                            num2 = Convert.ToInt32(30.0 * num3);
                        }
                        else if (App.MainData.PlaySpeed == 1)
                        {
                            num2 = Convert.ToInt32(50.0 * num3);
                        }
                        else if (App.MainData.PlaySpeed == 2)
                        {
                            num2 = Convert.ToInt32(80.0 * num3);
                        }
                        else
                        {
                            num2 = Convert.ToInt32(100.0 * num3);
                        }
                        PlayerHelper.SetInterval(num2);
                        return;
                    }
                case "PlayType":
                    // The play timer runs for every play type except 关闭.
                    if (App.MainData.PlayType != App.PlayTypeWay.关闭)
                    {
                        App.Timer_Play.Start();
                    }
                    else
                    {
                        App.Timer_Play.Stop();
                    }
                    return;
                default:
                    return;
            }
        }

        public void ConnectSheBei()
        {
            // The search timer ticks once per second.
            this.SD7up75Qc.Interval = TimeSpan.FromSeconds(1.0);
            this.SD7up75Qc.Tick += this.SearchPortTimer_Tick;
            this.SD7up75Qc.IsEnabled = true;
            this.SD7up75Qc.Start();
        }

        private void SearchPortTimer_Tick(object sender, EventArgs e)
        {
            // While StopSend21 is set, ticks do nothing, and the connection state and push flag
            // stay as they are.
            if (StopSend21)
            {
                return;
            }
            if (!DeviceHelper.IsConnected())
            {
                // isPushData is reset on disconnect, so the next tick after a reconnect pushes
                // configuration and data again.
                this.FyGABLEEf++;
                this.isPushData = false;
                return;
            }
            try
            {
                // After one successful push, later ticks skip the device until a disconnect resets
                // the flag.
                if (this.isPushData)
                {
                    return;
                }
                // The device is initialised only once, before the first push.
                if (!DeviceHelper.IsInitialized())
                {
                    DeviceHelper.Initialize();
                }
                PlayerHelper.SetInterval(this.GetPushInterval());
                DeviceHelper.SendConfig();
                App.SendData();
                // The flag is set only after every send succeeds. If any step throws, the next
                // tick retries the whole push.
                this.isPushData = true;
            }
            catch (Exception ex)
            {
                LogHelper.SaveError("推送数据异常 " + ex);
            }
        }

        /// <summary>
        /// Checks the fan firmware and then the wireless (OTA) firmware, installing a bundled file
        /// only when its version is strictly greater than the device's.
        /// </summary>
        public static void UpdateAPKAndOTA_org()
        {
            byte[] fanData = DeviceHelper.ReadFanVersion();
            // The device reply is padded with NUL bytes, which are trimmed so the text can be
            // parsed as an integer.
            string fanVersion = Encoding.Default.GetString(fanData).Trim('\0');
            App.FanVersion = fanVersion;
            string newFanVersion = DeviceHelper.GetFanFileVersion();
            LogHelper.SaveInfo("FanFileVersion:" + newFanVersion + " FanVersion:" + fanVersion);
            int newFan = 0;
            int currentFan = 0;
            // If either version is not a plain integer, the fan update is skipped silently. Equal
            // versions are not reinstalled.
            if (int.TryParse(newFanVersion, out newFan) && int.TryParse(fanVersion, out currentFan) && newFan > currentFan)
            {
                string fanPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/FAN_Update.bin";
                // The .bin file is preferred, and the .hex file is used only when no .bin exists.
                if (!File.Exists(fanPath))
                {
                    fanPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/FAN_Update.hex";
                }
                if (File.Exists(fanPath))
                {
                    if (DeviceHelper.LoadFanFile(fanPath))
                    {
                        DeviceHelper.UpdateFan();
                        MessageBox.Show((string)App.Lan["WF_100048"]);
                    }
                    else
                    {
                        MessageBox.Show((string)App.Lan["WF_100076"]);
                    }
                }
            }
            // The OTA check runs whether or not the fan was updated.
            byte[] otaData = DeviceHelper.ReadOtaVersion();
            string otaVersion = Encoding.Default.GetString(otaData).Trim('\0');
            App.OtaVersion = otaVersion;
            // A leading "V" is stripped so that, for example, "V12" compares as 12.
            string newOtaVersion = DeviceHelper.GetOtaFileVersion().Replace("V", "");
            LogHelper.SaveInfo("OtaFileVersion:" + newOtaVersion + " OtaVersion:" + otaVersion);
            int newOta = 0;
            int currentOta = 0;
            if (!int.TryParse(newOtaVersion, out newOta) || !int.TryParse(otaVersion, out currentOta) || newOta <= currentOta)
            {
                return;
            }
            string otaPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/OTA_Update.bin";
            if (!File.Exists(otaPath))
            {
                otaPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/OTA_Update.hex";
            }
            if (!File.Exists(otaPath))
            {
                return;
            }
            if (!DeviceHelper.LoadOtaFile(otaPath))
            {
                MessageBox.Show((string)App.Lan["WF_100079"]);
                return;
            }
            byte[] result = DeviceHelper.UpdateOta();
            // Success is reported only when the device answers exactly "OK" after NUL padding is
            // trimmed.
            if (Encoding.Default.GetString(result).Trim('\0') == "OK")
            {
                MessageBox.Show((string)App.Lan["WF_100077"]);
            }
            else
            {
                MessageBox.Show((string)App.Lan["WF_100078"]);
            }
        }
    }
}
