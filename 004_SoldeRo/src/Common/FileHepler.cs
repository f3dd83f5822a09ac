/*
 * Copies files and directory trees without replacing files that are already there. CopyDirectory
 * walks the source tree recursively, creates target folders as needed and hands each file to
 * CopyFile. CopyFile skips any file whose name already exists in the target, whatever its case.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;

namespace SoldeRo.Common
{
    public class FileHepler
    {
        /// <summary>
        /// 获得文件名（不带后缀）
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileNameWithoutExtension(string path)
        {
            // File.Exists is false for directories and for missing paths, so both return an empty
            // string.
            if (File.Exists(path))
            {
                var withoutFileName = Path.GetFileNameWithoutExtension(path);
                return withoutFileName;
            }
            return "";
        }
      

        /// <summary>
        /// 复制文件到指定文件夹
        /// </summary>
        /// <param name="srcfile"></param>
        /// <param name="desfolder"></param>
        public static void CopyFile(string srcfile, string desfolder)
        {
            if (!Directory.Exists(desfolder))
            {
                Directory.CreateDirectory(desfolder);
            }
            var fileName = Path.GetFileName(srcfile);
            var desPath = Path.Combine(desfolder, fileName);
            // The names are compared case-insensitively, so an existing "A.TXT" blocks copying
            // "a.txt", and existing files are left untouched.
            var desFiles = Directory.GetFiles(desfolder);
            if (desFiles.Any(f => {
                var name = Path.GetFileName(f);
                return name.Equals(fileName, StringComparison.OrdinalIgnoreCase);
            }))
            {
                return;
            }
            File.Copy(srcfile, desPath, true);
        }


        /// <summary>
        /// 复制文件夹
        /// </summary>
        /// <param name="srcDir"></param>
        /// <param name="desDir"></param>
        public static void CopyDirectory(string srcDir, string desDir)
        {
            // GetDirectories and GetFiles throw if srcDir does not exist.
            var srcDirectory = new DirectoryInfo(srcDir);
            var desDirectory = new DirectoryInfo(desDir);
            DirectoryInfo[] dirs = srcDirectory.GetDirectories();//文件夹列表
            FileInfo[] fileList = srcDirectory.GetFiles();

            if (fileList != null && fileList.Count() > 0)
            {
                foreach (FileInfo file in fileList)
                {
                    // The target folder is only created when this level has files, so a source
                    // subtree with no files gives no target folder.
                    if (!Directory.Exists(desDir))
                    {
                        Directory.CreateDirectory(desDir);
                    }
                    CopyFile(file.FullName, desDir);
                }
            }
            if (dirs != null && dirs.Count() > 0)
            {

                foreach (var dir in dirs)
                {
                    var srcChName = Path.Combine(srcDir, dir.Name);
                    var desChName = Path.Combine(desDir, dir.Name);
                    // The recursion goes as deep as the source tree, with each subfolder mapped to
                    // the same name under desDir.
                    CopyDirectory(srcChName, desChName);
                }
            }
        }
    }
}
