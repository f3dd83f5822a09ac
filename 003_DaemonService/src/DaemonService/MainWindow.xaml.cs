/*
 * Backs the main window, which stays out of the taskbar and minimizes once loaded; its tray icon
 * is left with Visible false here. The window attaches a context menu whose only item, 退出, ends
 * the program. That handler raises TaskManager's stop flags, closes the sensor, disposes the tray
 * icon and shuts down. A session-ending handler asks the device helper to remove CloseDefault.mp4.
 */
using Base;
using CommLibs;
using DaemonService.CommLibs;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using DaemonService.Properties;


namespace DaemonService
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public static NotifyIcon notifyIcon1;
        public static ContextMenuStrip contextMenu;
        private System.Drawing.Icon ico;

        public MainWindow()
        {
            InitializeComponent();

            App.Current.SessionEnding += Current_SessionEnding;
            this.Loaded += MainWindow_Loaded;

            notifyIcon1 = new NotifyIcon();
            notifyIcon1.MouseDoubleClick += NotifyIcon1_MouseDoubleClick;
            notifyIcon1.Visible = false;

            contextMenu = new ContextMenuStrip();

            string iconFile = App.APP_Path + "/Daemon.ico";

            if (File.Exists(iconFile))
            {
                // ico stays null when Daemon.ico is not beside the executable, and the tray icon
                // then gets no image.
                ico = new Icon(iconFile);
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //退出程序
            contextMenu.Items.Add("退出");
            // Index 0 is the exit item only because it is the sole item added; inserting another
            // before it would move this handler.
            contextMenu.Items[0].Click += CloseThis;

            notifyIcon1.Text = "Daemon";
            notifyIcon1.Icon = ico;
            notifyIcon1.Visible = false;
            notifyIcon1.ContextMenuStrip = contextMenu;
            notifyIcon1.Visible = false;

            ShowInTaskbar = false;
            WindowState = WindowState.Minimized;
        }

        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            //系统关机时按名称删除CloseDefault.mp4文件
            try
            {
                // Exceptions are swallowed so that a failed device call cannot interrupt the
                // session ending.
                ADBFileHelper.Set_ImageVideoOrDelete(0, "CloseDefault.mp4");
            }
            catch (Exception)
            {
            }
        }

        private void NotifyIcon1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// The loops see these flags only on their next pass, and because they run as background
        /// threads they do not delay Shutdown.
        /// </summary>
        private void CloseThis(object sender, EventArgs e)
        {
            //停止各线程，移除托盘图标，退出程序
            App.TaskManager.StopCheckSelfUnload = true;
            App.TaskManager.CheckConnectionStop = true;
            App.TaskManager.GetHardwareInfoStop = true;
            SoldeRo.Base.GetCPUTemp.GetCpuClose();
            notifyIcon1.Dispose();
            System.Windows.Application.Current.Shutdown();
        }
    }
}
