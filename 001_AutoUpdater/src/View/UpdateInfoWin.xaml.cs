/*
 * Offers an update in a window whose labels come from application resources. Info and CallExeName
 * must be set before the update button is clicked. That click copies the file named by
 * Info.FileName from the startup folder into a new GUID-named subfolder of Temp, then launches the
 * copy. The window stays open after the launch.
 */
using AutoUpdater.Base;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;


namespace AutoUpdater.View
{
    /// <summary>
    /// UpdateInfoWin.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateInfoWin : WindowBase
    {
        public UpdateInfo Info { get; set; }

        public string CallExeName { get; set; }

        public UpdateInfoWin()
        {
            InitializeComponent();
            // Labels are set on Loaded, after InitializeComponent has created btnUpdate and
            // btnNotUpdate.
            Loaded += OnWindowLoaded;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            Title = (string)Application.Current.FindResource("ID_IMMEDIATEUPDATE");
            btnUpdate.Content = (string)Application.Current.FindResource("ID_UPDATE");
            btnNotUpdate.Content = (string)Application.Current.FindResource("ID_NOTUPDATE");
        }

        private void OnBtnUpdateClick(object sender, RoutedEventArgs e)
        {
            // Info must be non-null here, or this throws.
            string file = Info.FileName;
            string filePath = System.Windows.Forms.Application.StartupPath;
            string dir = Path.Combine(filePath, "Temp");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // make sure not the same guid
            Guid uid = Guid.NewGuid();
            // Each click gets its own subfolder, so earlier copies are left untouched.
            string temppath = Path.Combine(dir, uid.ToString());
            if (!Directory.Exists(temppath))
            {
                Directory.CreateDirectory(temppath);
            }

            string updateExePath = Path.Combine(temppath, file);
            // The started process runs this copy, so it does not hold the file in the install
            // folder open; Copy throws if the source is missing.
            File.Copy(Path.Combine(filePath, file), updateExePath, true);
            ProcessStartInfo start = new ProcessStartInfo(updateExePath);
            start.UseShellExecute = true;
            // Takes the text before the last separator: …\Temp\<guid>\X.exe gives …\Temp\<guid>.
            start.WorkingDirectory = updateExePath.Substring(0, updateExePath.LastIndexOf(Path.DirectorySeparatorChar));
            // Passes, in this order, each quoted and separated by spaces: caller name, temp root,
            // install folder, path of the copy.
            start.Arguments = $@" ""{CallExeName}"" ""{dir}"" ""{filePath}"" ""{updateExePath}""";
            // With UseShellExecute true the copy starts as a separate process, and this method
            // returns without waiting for it.
            Process.Start(start);
        }

        private void OnCloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
