/*
 * Keeps the app's settings and theme lists on disk and re-pushes the last chosen theme when a
 * device connects. LoadConfigData fills App.mainModelData, then adds to its CustomThemeItems list:
 * first the ".short" theme files, then the titles from the saved theme list. SaveConfigData and
 * SaveCustomThemeConfigData write the same two files back. A one-second timer started by
 * ConnectSheBei polls the connection and calls SendData on a new connection. SendData picks the
 * theme by LastThemeType and LastThemeIndex.
 */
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
        /// handler and adds custom themes.
        /// </summary>
        private void LoadConfigData()
        {
            // There is no catch here, so the finally block runs whether or not Load throws, and
            // any exception from Load still propagates after the finally block completes.
            try
            {
                App.mainModelData = MainModel.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigPath"));
            }
            finally
            {
                App.mainModelData.PropertyChanged += this.MainData_PropertyChanged;
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigCustomThemePath");
                if (Directory.Exists(path))
                {
                    foreach (FileInfo fileInfo in new DirectoryInfo(path).GetFiles())
                    {
                        // The comparison is exact and case-sensitive, so "Blue.SHORT" is skipped
                        // while "Blue.short" is added.
                        if (fileInfo.Extension == ".short")
                        {
                            List<ThemeComboxItem> customThemeItems = App.mainModelData.CustomThemeItems;
                            ThemeComboxItem themeComboxItem = new ThemeComboxItem();
                            // Every occurrence of ".short" is removed, so "Blue.short" is listed
                            // as "Blue".
                            themeComboxItem.Name = fileInfo.Name.Replace(".short", "");
                            themeComboxItem.FilePath = fileInfo.FullName;
                            customThemeItems.Add(themeComboxItem);
                        }
                    }
                }
                // The settings file itself is BaseDirectory\ConfigPath, so the theme list sits beside
                // it rather than in a folder of that name.
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigFilePath");
                if (File.Exists(path))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<DefaultThemeModel>));
                    // Opening cannot fail for a missing file here because File.Exists was checked
                    // just above.
                    FileStream fileStream = new FileStream(path, FileMode.Open);
                    try
                    {
                        App.mainModelData.CustomDefaultThemeItems = (List<DefaultThemeModel>)xmlSerializer.Deserialize(fileStream);
                    }
                    finally
                    {
                        if (fileStream != null)
                        {
                            fileStream.Dispose();
                        }
                    }
                    // These entries are appended after the file-based ones. LastThemeIndex counts
                    // across both groups, so a stored index depends on how many ".short" files
                    // were present at load time.
                    foreach (DefaultThemeModel defaultThemeModel in App.mainModelData.CustomDefaultThemeItems)
                    {
                        List<ThemeComboxItem> customThemeItems = App.mainModelData.CustomThemeItems;
                        ThemeComboxItem themeComboxItem = new ThemeComboxItem();
                        // Saved copies are found again by their title.
                        themeComboxItem.Name = defaultThemeModel.ThemeTitle;
                        // Entries built from the serialized list carry an empty FilePath, unlike
                        // entries backed by a ".short" file.
                        themeComboxItem.FilePath = "";
                        customThemeItems.Add(themeComboxItem);
                    }
                }
            }
        }

        public static void SaveConfigData()
        {
            App.mainModelData.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigPath"));
        }

        public static void SaveCustomThemeConfigData()
        {
            // Beside the settings file BaseDirectory\ConfigPath, as LoadConfigData reads it.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigFilePath");
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<DefaultThemeModel>));
            // FileMode.Create overwrites any existing list, so the file always holds exactly the
            // current CustomDefaultThemeItems.
            FileStream fileStream = new FileStream(path, FileMode.Create);
            try
            {
                xmlSerializer.Serialize(fileStream, App.mainModelData.CustomDefaultThemeItems);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Only the two property names below have an effect; every other change is ignored.
        /// </summary>
        private void MainData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsOpenStart":
                    // Windows starts the program with it, or no longer does.
                    SetAutoRun(App.mainModelData.IsOpenStart);
                    return;
                case "PlayType":
                    // Any play mode other than 关闭 runs Timer_Play, and switching back to 关闭 stops
                    // it.
                    if (App.mainModelData.PlayType != PlayTypeWay.关闭)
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
            // Ticks run on the UI dispatcher once per second until the timer is stopped.
            this.dispatcherTimer = new DispatcherTimer();
            this.dispatcherTimer.Interval = TimeSpan.FromSeconds(1.0);
            this.dispatcherTimer.Tick += this.SearchPortTimer_Tick;
            this.dispatcherTimer.IsEnabled = true;
            this.dispatcherTimer.Start();
        }

        private void SearchPortTimer_Tick(object sender, EventArgs e)
        {
            // While StopSend21 is set, each tick does nothing, so neither the connection check nor
            // the counter runs.
            if (StopSend21)
            {
                return;
            }
            try
            {
                // On a new connection the screen is set up and the last theme pushed once.
                if (ADBFileHelper.ConnectTick(ref this.isPushData, mainModelData.LanguageIndex, mainModelData.BrightnessIndex))
                {
                    SendData();
                }
                if (!IsConnection)
                {
                    // This counts the ticks that pass while IsConnection is false.
                    this.sendLength++;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("推送数据异常 " + ex);
            }
        }

        /// <summary>
        /// 推送上次选择的主题
        /// </summary>
        private static void SendData()
        {
            // Default themes are indexed in defaultTheme_List, while all other theme types are
            // indexed in CustomThemeItems. An index outside the chosen list pushes nothing.
            if (mainModelData.LastThemeType == ThemeType.DefaultTheme)
            {
                if (mainModelData.LastThemeIndex >= 0 && mainModelData.LastThemeIndex < mainModelData.defaultTheme_List.Count)
                {
                    PushTheme(mainModelData.defaultTheme_List[mainModelData.LastThemeIndex], false);
                }
            }
            else if (mainModelData.LastThemeIndex >= 0 && mainModelData.LastThemeIndex < mainModelData.CustomThemeItems.Count)
            {
                ThemeComboxItem item = mainModelData.CustomThemeItems[mainModelData.LastThemeIndex];
                // An empty FilePath marks an entry that came from the saved list. Its model is
                // looked up by title, and the first match wins. If no title matches,
                // FirstOrDefault yields null, and that is what PushTheme receives.
                if (item.FilePath == "")
                {
                    PushTheme(mainModelData.CustomDefaultThemeItems.FirstOrDefault(theme => theme.ThemeTitle == item.Name), false);
                }
                else
                {
                    // Entries backed by a ".short" file are pushed through PushCustomeTheme with
                    // the item itself.
                    PushCustomeTheme(item);
                }
            }
        }
    }
}
