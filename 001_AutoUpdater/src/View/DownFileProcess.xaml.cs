/*
 * Shows a WPF window that offers an update and, once the user accepts, installs it. The
 * constructor decodes Base64 arguments into fields, and the Loaded handler fills in the text and
 * wires up the buttons. Clicking Yes kills the calling program's processes and one adb process,
 * then applies the package on a thread-pool thread. That worker calls back to the UI thread for
 * each status change, for the cleanup and for the final dialog. If the user confirms that dialog,
 * the window starts the installer in the app folder and closes.
 */
using AutoUpdater.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;

namespace AutoUpdater.View
{
    public partial class DownFileProcess : WindowBase
    {
        private string _updateFileDir;
        private string _callExeName;
        private string _appDir;
        private string _zipPassword = string.Empty;
        private string _appVersion;
        private string _updateContent;


        private System.Timers.Timer timer = new System.Timers.Timer();
        /// <summary>
        /// Countdown in timer ticks. timer_Elapsed lowers it by one and, after 120 ticks, stops the
        /// timer and sets it back to 120.
        /// </summary>
        private int timenum = 120;

        /// <summary>
        /// Takes the values that Updater.LaunchUpdater sends, each Base64 in UTF-8: calling exe
        /// name, update folder, app folder, app name, app version, description.
        /// </summary>
        public DownFileProcess(string callExeName, string updateFileDir, string appDir, string appName, string appVersion, string desc)
        {
            InitializeComponent();
            // Subscribed before the fields are filled. The handler only runs once the window
            // loads, so it still sees the decoded values.
            Loaded += window_ShowUpdateInfo;
            _callExeName = FromBase64(callExeName);
            _updateFileDir = FromBase64(updateFileDir);
            _appDir = FromBase64(appDir);
            _appVersion = FromBase64(appVersion);
            _updateContent = FromBase64(desc);
        }

        private static string FromBase64(string value)
        {
            // A null argument becomes an empty string, which decodes to an empty result. For
            // example, "YWJj" decodes to "abc".
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(value ?? ""));
        }

        void timer_Elapsed(object sender, EventArgs e)
        {
            timenum--;
            if (timenum == 0)
            {
                timenum = 120;
                timer.Stop();
                timer.Enabled = false;
                Application.Current.FindResource("TimerBtn").ToString();
            }
        }

        public static void CloseADB()
        {
            try
            {
                // GetProcessesByName matches on the name without the ".exe" extension. Only the
                // first match is killed, so a second adb process would keep running.
                Process[] localByName = Process.GetProcessesByName("adb");
                if (localByName.Length > 0)
                {
                    localByName[0].Kill();
                }
            }
            catch (Exception exception)
            {
                LogFile.Write(exception.Message);
            }
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = Application.Current.FindResource("TitleTip").ToString();
        }

        public void DownloadUpdateFile()
        {
            try
            {
                // The work runs on a pool thread so the UI stays responsive. Dispatcher.Invoke
                // blocks until the UI step finishes, so the status, extraction, cleanup and result
                // dialog happen strictly in that order. The outer try only covers queueing the
                // work item.
                ThreadPool.QueueUserWorkItem(delegate(object obj)
                {
                    // The unzip status is shown before extraction starts.
                    base.Dispatcher.Invoke(new Action(this.ShowUnzipStatus));

                    Updater.ApplyUpdatePackage(this._updateFileDir, (string)LookupString(3190), this._appDir);

                    base.Dispatcher.Invoke(new Action(this.CleanUpDirectories));

                    try
                    {
                        base.Dispatcher.Invoke(new Action(this.ShowUpdateResult));
                    }
                    catch (Exception exception)
                    {
                        LogFile.Write(exception.Message);
                    }
                });
            }
            catch (Exception exception)
            {
                LogFile.Write(exception.Message);
            }
        }

        public void UpdateProcess(long current, long total)
        {
            // Computed in float so the division isn't rounded down to zero first. For example, 512
            // of 2048 gives 25% and a bar a quarter of bProcess's width. Total must be nonzero.
            this.txtProcess.Text = (int)(current * 100f / total) + "%";
            this.rectProcess.Width = (float)current / total * this.bProcess.ActualWidth;
        }

        private void window_ShowUpdateInfo(object sender, RoutedEventArgs e)
        {
            this.YesButton.Content = Application.Current.FindResource("Update").ToString();
            this.NoButton.Content = Application.Current.FindResource("UnUpdate").ToString();
            // The handlers are attached here rather than in the constructor, so clicks take effect
            // only after the window has loaded.
            this.YesButton.Click += new RoutedEventHandler(this.btnYes_Click);
            this.NoButton.Click += new RoutedEventHandler(this.noBtn_Clicked);
            // TmpUpdateTip is a format string that takes the version as {0}.
            this.txtProcess.Text = string.Format(Application.Current.FindResource("TmpUpdateTip").ToString(), this._appVersion);
            this.txtDes.Text = this._updateContent;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // Every running process with the calling exe's name is killed. A failure on one is
            // logged and the loop moves on to the rest.
            foreach (Process process in Process.GetProcessesByName(this._callExeName))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception exception)
                {
                    LogFile.Write(exception.Message);
                }
            }
            CloseADB();
            DownloadUpdateFile();
        }

        private void noBtn_Clicked(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        private void ShowUnzipStatus()
        {
            this.txtProcess.Text = Application.Current.FindResource("Unzip").ToString();
        }

        private void CleanUpDirectories()
        {
            this.txtProcess.Text = Application.Current.FindResource("InstallTip").ToString();
            try
            {
                // Failures are logged and swallowed, so the worker still goes on to
                // ShowUpdateResult.
                Updater.CleanUpDirectories(this._updateFileDir);
            }
            catch (Exception ex)
            {
                LogFile.Write(ex.Message);
            }
        }

        private void ShowUpdateResult()
        {
            string message = Application.Current.FindResource("UpdateSuccess").ToString();
            string title = Application.Current.FindResource("TitleTip").ToString();
            AlertWin window = new AlertWin(message);
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Owner = this;
            window.Title = title;
            // The buttons are resized on Loaded, once AlertWin's content exists.
            window.Loaded += delegate(object o, RoutedEventArgs e)
                {
                    window.YesButton.Width = 40;
                    window.NoButton.Width = 40;
                };
            window.Width = 300;
            window.Height = 200;
            // ShowDialog blocks the worker's Invoke until the user closes the alert.
            window.ShowDialog();
            if (window.YesBtnSelected)
            {
                // The installer path is relative to the app folder, and the app folder is also the
                // working directory. The window closes whichever button was chosen.
                ProcessStartInfo processStartInfo = new ProcessStartInfo(Path.Combine(this._appDir, "cache/install.exe"));
                processStartInfo.UseShellExecute = true;
                processStartInfo.WorkingDirectory = this._appDir;
                Process.Start(processStartInfo);
                this.Close();
            }
            else
            {
                this.Close();
            }
        }

        internal static object LookupString(int id)
        {
            // Returns an object, so callers cast it to string.
            return StringResources.StringTable.JfGtGj0ivt(id);
        }
    }
}
