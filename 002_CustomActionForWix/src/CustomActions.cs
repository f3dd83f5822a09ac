/*
 * Exposes a WiX custom action that logs, shows a message box, tries to end a running DaemonService
 * process and reports success to the installer; a helper empties directory trees recursively.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Microsoft.Deployment.WindowsInstaller;

namespace CustomActionForWix
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult CustomAction1(Session session)
        {
            session.Log("Begin CustomAction1");
            MessageBox.Show("发现卸载程序1");
            // Any exception from killing is swallowed in the helper, so the action still returns
            // Success.
            KillDaemonService();
            return ActionResult.Success;
        }
        public static void KillDaemonService()
        {
            try
            {
                Process[] daemons = Process.GetProcessesByName("DaemonService");
                // Only the first matching process is killed; other instances with the same name
                // keep running.
                if (daemons.Length != 0)
                    daemons[0].Kill();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Deletes everything inside the directory but leaves the directory itself.
        /// </summary>
        static void RemoveSubDirectory(DirectoryInfo directory)
        {
            FileInfo[] fileinfo = directory.GetFiles();
            for (int i = 0; i < fileinfo.Length; i++)
            {
                fileinfo[i].Delete();
            }
            DirectoryInfo[] directoryinfo = directory.GetDirectories();
            for (int i = 0; i < directoryinfo.Length; i++)
            {
                // Non-empty subdirectories are emptied first because a non-recursive Delete()
                // throws on a directory with content.
                if (directoryinfo[i].GetFiles().Length != 0 || directoryinfo[i].GetDirectories().Length != 0)
                {
                    RemoveSubDirectory(directoryinfo[i]);
                }
                directoryinfo[i].Delete();
            }
        }
        static string Distinguish64or32System()
        {
            try
            {
                return string.Empty;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }
    }
}
