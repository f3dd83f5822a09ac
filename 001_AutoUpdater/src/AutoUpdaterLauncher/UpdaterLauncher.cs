/*
 * Launches the updater's WPF window when started with the -AutoUpdater flag followed by seven
 * positional arguments. Main reads those arguments, logs them, sets Updater.CurLanguage and moves
 * the matching language resource dictionary to the end of the application's merged dictionaries.
 * It then runs a DownFileProcess window built from the remaining arguments. Any exception along
 * the way, including too few arguments, is shown in a message box and the process ends.
 */
using System;
using System.Linq;
using System.Windows;
using AutoUpdater;
using AutoUpdater.Base;
using AutoUpdater.View;

namespace AutoUpdaterLauncher
{
    internal static class UpdaterLauncher
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string callExeName, updateFileDir, appDir, appName, appVersion, desc, language;
            // Any other invocation exits at once, without a window or a log entry.
            if (args == null || args.Length == 0 || args[0] != "-AutoUpdater") return;
            try
            {
                // Arguments 1 to 7 are read by position; with fewer than eight arguments in total
                // the indexer throws and the catch below reports it.
                callExeName = args[1];
                updateFileDir = args[2];
                appDir = args[3];
                appName = args[4];
                appVersion = args[5];
                desc = args[6];
                language = args[7];
                LogFile.Write("callExeName: " + callExeName + ", updateFileDir: " + updateFileDir + ", appDir: " + appDir + ", appName: " + appName + ", appVersion: " + appVersion + ", desc: " + desc);
                // Constructing the application first makes it Application.Current, which the
                // resource lookups below depend on.
                var application = new App();
                // Only this exact value selects the Chinese dictionary; any other value, including
                // an empty one, falls back to English.
                if (language == "klSckt")
                {
                    Updater.CurLanguage = LanguageType.简体中文;
                    var dictionaries = Application.Current.Resources.MergedDictionaries.ToList();
                    var source = "pack://application:,,,/AutoUpdater;component/Base/LangResources/Chinese.xaml";
                    // Matches case-insensitively on the dictionary's source URI; dictionaries
                    // without a source compare as null and never match.
                    var chiDict = dictionaries.FirstOrDefault(e =>
                        ((e.Source == null) ? null : e.Source.OriginalString.ToLower()) == source.ToLower());
                    if (chiDict != null)
                    {
                        // Removing and re-adding moves the dictionary to the end, because later
                        // merged dictionaries win when keys repeat.
                        Application.Current.Resources.MergedDictionaries.Remove(chiDict);
                        Application.Current.Resources.MergedDictionaries.Add(chiDict);
                    }
                    else
                    {
                        var dict = new ResourceDictionary();
                        dict.Source = new Uri(source, UriKind.Absolute);
                        Application.Current.Resources.MergedDictionaries.Add(dict);
                    }
                }
                else
                {
                    Updater.CurLanguage = LanguageType.英文;
                    var dictionaries = Application.Current.Resources.MergedDictionaries.ToList();
                    var source = "pack://application:,,,/AutoUpdater;component/Base/LangResources/English.xaml";
                    var eDict = dictionaries.FirstOrDefault(e =>
                        ((e.Source == null) ? null : e.Source.OriginalString.ToLower()) == source.ToLower());
                    if (eDict != null)
                    {
                        Application.Current.Resources.MergedDictionaries.Remove(eDict);
                        Application.Current.Resources.MergedDictionaries.Add(eDict);
                    }
                    else
                    {
                        var dict = new ResourceDictionary();
                        dict.Source = new Uri(source, UriKind.Absolute);
                        Application.Current.Resources.MergedDictionaries.Add(dict);
                    }
                }

                var downProcess = new DownFileProcess(callExeName, updateFileDir, appDir, appName, appVersion, desc)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                // Run blocks until the application shuts down.
                application.Run(downProcess);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
}
