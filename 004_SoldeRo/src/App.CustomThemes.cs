/*
 * Keeps the custom theme list in mainModelData.CustomThemeItems up to date and moves staged files
 * into the application folder. AddCustomTheme and RemoveCustomTheme change that list by path, then
 * ask the PageXSViewModel from the service locator to refresh its combo box. CopyPendingFiles
 * copies two folders and one file out of a staging folder under APP_Path on a background task,
 * then deletes the staging folder. FindMergedDictionary looks up a merged resource dictionary by
 * its source string.
 */
using GalaSoft.MvvmLight.Threading;
using SoldeRo.Base;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommonServiceLocator;
using SoldeRo.ViewModel;
using SoldeRo.Model;

namespace SoldeRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        private static void AddCustomTheme(object obj)
        {
            // obj is converted with ToString, so a null argument throws here, and this method has
            // no try/catch.
            string path = obj.ToString();
            if (File.Exists(path))
            {
                // A path already in the list is skipped, but the refresh at the end still runs.
                if (!mainModelData.CustomThemeItems.Exists(item => item.FilePath == path))
                {
                    // Entries with an empty FilePath stay after file-backed ones. For example,
                    // with [A, B, X("")] the new entry goes in at index 2, ahead of X.
                    ThemeComboxItem emptyItem = mainModelData.CustomThemeItems.FirstOrDefault(item => item.FilePath == "");
                    if (emptyItem == null)
                    {
                        mainModelData.CustomThemeItems.Add(new ThemeComboxItem
                        {
                            Name = new FileInfo(path).Name.Replace("<unreadable-name-part>", ""),
                            FilePath = path
                        });
                    }
                    else
                    {
                        // Inserting at the empty entry's index shifts that entry and everything
                        // after it down by one.
                        int index = mainModelData.CustomThemeItems.IndexOf(emptyItem);
                        mainModelData.CustomThemeItems.Insert(index, new ThemeComboxItem
                        {
                            Name = new FileInfo(path).Name.Replace("<unreadable-name-part>", ""),
                            FilePath = path
                        });
                    }
                }
            }
            else if (path.ToLower().StartsWith("<unreadable-prefix>"))
            {
                // This branch has no duplicate check, so calling it twice with the same path adds
                // two entries.
                mainModelData.CustomThemeItems.Add(new ThemeComboxItem
                {
                    Name = path,
                    FilePath = ""
                });
            }
            // This refresh runs on every call, including calls that changed nothing.
            ServiceLocator.Current.GetInstance<PageXSViewModel>().RefreshCombox();
        }

        private static void RemoveCustomTheme(object obj)
        {
            try
            {
                string path = obj.ToString();
                // Matching is by exact FilePath, so an empty path finds the first entry added by
                // the prefix branch of AddCustomTheme.
                ThemeComboxItem item = mainModelData.CustomThemeItems.FirstOrDefault(x => x.FilePath == path);
                if (item != null)
                {
                    mainModelData.CustomThemeItems.Remove(item);
                    ServiceLocator.Current.GetInstance<PageXSViewModel>().RefreshCombox();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller is not told.
                LogHelper.Error("<unreadable-error-message>" + ex.Message, ex);
            }
        }


        private static void CopyPendingFiles()
        {
            // The task is neither returned nor awaited, so the caller continues at once and any
            // exception stays inside the task.
            Task.Run(() =>
            {
                string sourceRoot = APP_Path + "<unreadable-source-folder>";
                string targetRoot = APP_Path;
                string source = string.Empty;
                string target = string.Empty;
                // If there is no staging folder, nothing is copied or deleted.
                if (!Directory.Exists(sourceRoot))
                {
                    return;
                }
                source = sourceRoot + "<unreadable-folder-a>";
                target = targetRoot + "<unreadable-folder-a>";
                // CopyDirectory lists the source first, so a missing subfolder throws here and the
                // staging folder is not deleted.
                CopyDirectory(source, target);
                source = sourceRoot + "<unreadable-folder-b>";
                target = targetRoot + "<unreadable-folder-b>";
                CopyDirectory(source, target);
                source = sourceRoot + "<unreadable-file>";
                target = targetRoot + "<unreadable-file>";
                if (File.Exists(source))
                {
                    // The staged file overwrites any existing copy.
                    File.Copy(source, target, true);
                }
                Thread.Sleep(100);
                // The staging folder is deleted recursively, including anything not copied above.
                Directory.Delete(sourceRoot, true);
            });
        }

        private ResourceDictionary FindMergedDictionary(string source)
        {
            // Dictionaries with a null Source are skipped by the null-conditional. The comparison
            // is exact on OriginalString, and the method returns null when nothing matches.
            return Resources.MergedDictionaries.FirstOrDefault(dictionary => dictionary.Source?.OriginalString == source);
        }

        /// <summary>
        /// Merges the tree into the destination. Same-named files are overwritten, and files found
        /// only in the destination are kept.
        /// </summary>
        private static void CopyDirectory(string sourceDirectory, string destinationDirectory)
        {
            // 获取源目录下的所有文件和子目录
            string[] files = Directory.GetFiles(sourceDirectory);
            string[] subDirectories = Directory.GetDirectories(sourceDirectory);
            if (Directory.Exists(destinationDirectory) == false)
            {
                //如果目标目录不存在，则创建目标目录
                Directory.CreateDirectory(destinationDirectory);
            }

            // 复制文件至目标目录
            foreach (string file in files)
            {
                string fileName = Path.GetFileName(file);
                string destinationFile = Path.Combine(destinationDirectory, fileName);
                File.Copy(file, destinationFile, true);
            }

            // 递归调用复制子目录
            foreach (string subDirectory in subDirectories)
            {
                string subDirectoryName = Path.GetFileName(subDirectory);
                string destinationSubDirectory = Path.Combine(destinationDirectory, subDirectoryName);
                // The recursion goes as deep as the source tree.
                CopyDirectory(subDirectory, destinationSubDirectory);
            }
        }
    }
}
