/*
 * Keeps the main WPF window alive behind a Windows Forms tray icon, so closing the window only
 * minimizes it and the app ends through the tray's Exit item. The constructor builds the icon and
 * its one-item menu, then hooks session ending, window loading and the "Language_update" message.
 * On an autostart the window starts minimized and off the taskbar, and a left click on the icon
 * restores it. Exit asks for confirmation, disposes the icon, runs App.Application_Exit and then
 * shuts the application down. At logoff or shutdown a flag is set, ADBFileHelper is called with
 * App.CloseScreen and the config is saved.
 */
using AduSkin.Controls.Metro;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using SoldeRo.Base;
using Application = System.Windows.Application;
using NotifyIcon = System.Windows.Forms.NotifyIcon;

namespace SoldeRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in the constructor and used by CallBack, Exit_Click and Window_Closed; it stays
        /// null if setup throws before it is created.
        /// </summary>
        public NotifyIcon notifyIcon;
        public MainWindow()
        {
            // Any setup failure is logged and swallowed, so the window still opens, perhaps with
            // no tray icon or message subscription.
            try
            {
                InitializeComponent();

                // Hooked on the application rather than the window, so logoff or shutdown runs the
                // cleanup even while the window sits minimized in the tray.
                Application.Current.SessionEnding += MainWindow_SessionEnding;
                this.Loaded += OnLoaded;
                notifyIcon = new NotifyIcon();

                // The text comes from the current resource dictionary under the key "Exit"; the as
                // cast yields null if that resource is not a string.
                System.Windows.Forms.MenuItem Exit = new System.Windows.Forms.MenuItem(Application.Current.FindResource("Exit") as string);

                // The icon image is read as a stream from the application resource "icon.ico".
                this.notifyIcon.Icon = new System.Drawing.Icon(Application.GetResourceStream(new Uri("icon.ico", UriKind.RelativeOrAbsolute)).Stream);//托盘图标

                this.notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(new System.Windows.Forms.MenuItem[] { Exit });

                //可点击
                this.notifyIcon.Visible = true;
                this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_Click);
                // The balloon and the hover tooltip both show the same system name from XmlHelper.
                this.notifyIcon.BalloonTipText = XmlHelper.SysName();

                this.notifyIcon.Text = XmlHelper.SysName();

                //设置气泡显示的时间
                this.notifyIcon.ShowBalloonTip(2000);//表示提示将显示2000ms

                //退出
                Exit.Click += new EventHandler(Exit_Click);

                //注册消息订阅
                MessageBus.Instance.Subscribe("Language_update", (object content) => { CallBack(); });
            }
            catch (Exception ex)
            {
                LogHelper.Error("MainWindow构造: " + ex.Message + ex.Message);
            }
        }

        #region ---加载主界面---
        /// <summary>
        /// 窗口加载完毕后执行函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            //如果是开机自动启动则最小化到托盘
            if (App.Autostart || XmlHelper.GetAutoRestart())
            {
                // When the autostart flag or the auto-restart setting is on, the taskbar entry is
                // hidden too, which leaves the tray icon as the only way back to the window.
                this.WindowState = WindowState.Minimized;
                //设置窗体不在TaskBar上显示
                this.ShowInTaskbar = false;
                this.notifyIcon.Visible = true;
            }
        }
        #endregion
        #region ---注销、重启、关机事件・
        //注销、重启、关机事件
        private void MainWindow_SessionEnding(object sender, System.Windows.SessionEndingCancelEventArgs e)
        {
            try
            {
                // The steps run in order: the flag, then the screen call, then the config save. An
                // exception in any of them is logged, and the steps after it are skipped.
                App.StopSend21 = true;
                ADBFileHelper.Set_ImageVideoOrDelete(App.CloseScreen);//删除画面
                App.SaveConfigData();
                LogHelper.Info("当前时间：" + DateTime.Now);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }
        #endregion

        #region ---回调函数，重建托盘菜单
        /// <summary>
        /// Called through the "Language_update" message. It rebuilds the tray menu so the Exit text
        /// is read again from the current resources. The old menu is replaced, not edited.
        /// </summary>
        private void CallBack()
        {
            System.Windows.Forms.MenuItem Exit = new System.Windows.Forms.MenuItem(Application.Current.FindResource("Exit") as string);
            System.Windows.Forms.MenuItem[] menuItems = new System.Windows.Forms.MenuItem[] { Exit };

            this.notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(menuItems);

            //退出
            Exit.Click += new EventHandler(Exit_Click);
        }
        #endregion

        #region ---T关闭窗口
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void Exit_Click(object Sender, EventArgs e)
        {
            var result = Application.Current.FindResource("Quit") as string;
            // Only a Yes answer exits; any other result leaves the application running in the
            // tray.
            if (AduMessageBox.ShowYesNo("Notice", result, Application.Current.FindResource("Yes") as string, Application.Current.FindResource("No") as string) == MessageBoxResult.Yes)
            {
                // The icon is hidden and then disposed before shutdown, so the tray entry goes
                // away together with the process.
                this.notifyIcon.Visible = false;
                this.notifyIcon.Dispose();

                App.Application_Exit();

                Application.Current.Shutdown(); //正常关闭
            }
            return;
        }
        #endregion
        #region ---托盘图标鼠标单击事件
        private void notifyIcon_Click(object sender, System.Windows.Forms.MouseEventArgs e)//托盘图标鼠标单击事件
        {
            // Only the left button restores the window; the right button is left to show the
            // context menu.
            if (e.Button == MouseButtons.Left)
            {
                // This undoes OnLoaded's autostart state, bringing back the taskbar entry and the
                // normal window size.
                this.ShowInTaskbar = true;

                this.WindowState = WindowState.Normal;
            }
        }
        #endregion
        #region ---鼠标左键拖动窗口
        /// <summary>
        /// 鼠标左键拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove needs a pressed left button, and any exception it throws is ignored, so
                // a missed drag does nothing.
                if (this.IsEnabled)
                {
                    this.DragMove();
                }
            }
            catch
            { }
        }
        #endregion


        #region ---点击窗口关闭按钮
        /// <summary>
        /// 点击窗口关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
            // Cancelling here means the window is never really closed by the close button; it only
            // minimizes. The tray icon stays, so the window can be restored and exited from it.
            e.Cancel = true; //取消关闭
        }
        #endregion

        #region ---Windo过滤加载
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the window to full opacity once it has loaded.
            this.Opacity = 1.0;
        }
        #endregion

        #region ---窗口关闭后事件
        /// <summary>
        /// 窗口关闭后释放托盘图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // The null check covers the case where the constructor failed before the icon was
            // created.
            if (this.notifyIcon != null)
            {
                this.notifyIcon.Visible = false;
                this.notifyIcon.Dispose();
            }
        }
        #endregion

        #region ---图片与边框的鼠标按键事件
        private void Element_MouseButton(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region 测试按钮单击事件

        /// <summary>
        /// 测试按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

    }
}
