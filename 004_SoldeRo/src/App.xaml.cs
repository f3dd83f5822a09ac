using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using Panuon.UI.Silver;
using SoldeRo.Base;
using SoldeRo.Function;
using SoldeRo.Model;

namespace SoldeRo
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		#region 全局变量

		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		public static Config_Info config_Info;
		public static Mutex mutex;
		public static string CurrentPage;
		public static TimeSpan CurrentTimSpan;

		public static bool IsConnection;
		private static System.Timers.Timer dataTimer;

		private DispatcherTimer dispatcherTimer;

		public static DispatcherTimer Timer_Play;   //播放定时器

		public bool isPushData = false;
		private static ShareData _shareData;    //分享数据

		public static ShareData shareData
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _shareData;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _shareData = value; 
		}

		private static MainModel _mainModelData;   //主界面数据

		public static MainModel mainModelData
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _mainModelData; 

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _mainModelData = value;
		}

		public static List<DisplayDataItem> DisplayDataItems;
		public static UserControl CurUCTheme;
		public static int CurCustomeThemeIndexForTheme;
		public static string APP_Path;

		public static IPendingHandler _handler;
		public static MainWindow modeview;
		public static double TimeOrderPlaySpan;
		public static string FanVersion;
		public static string OtaVersion;
		public static string CloseScreen;
		public static string NotCloseScreen;
		public static readonly string _autostart;
		public static bool Autostart;
		public static bool StopSend21;

		private static bool runFlag;
		private static int runCount;

		public static List<string> ProcessList;

		private static ProcessManage processManage;
		public static readonly int ThemeRefreshTimeSpan;

		#endregion
		private int sendLength;

		private Random random;

		private bool resendFlag;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			PowerModes powerModes = e.Mode;
			// Only Resume and Suspend are handled; StatusChange events are ignored.
			if (powerModes == PowerModes.Resume)
			{
				// This flag is cleared before the resume work is queued, so sending is allowed
				// again by the time OnSystemResume runs.
				StopSend21 = false;
				// Power events arrive on a system thread, so the handlers are run on the UI
				// dispatcher, and Invoke blocks until they finish.
				this.Dispatcher.Invoke(new Action(OnSystemResume), null);
			}
			else if (powerModes == PowerModes.Suspend)
			{
				this.Dispatcher.Invoke(new Action(OnSystemSuspend), null);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			try
			{
				this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(this.App_DispatcherUnhandledException);
				SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this.SystemEvents_PowerModeChanged);
				Log4NetHelper.Debug("启动参数: " + Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion.ToString());
				this.Init_Config_Info();
				// CheckSingle exits the process itself when another copy owns the mutex, so the
				// return below only runs if Environment.Exit does not end the process first.
				if (CheckSingle())
				{
					return;
				}
				Set_SystemLanguage();

				string[] args = e.Args;
				bool hasArgs = args != null && args.Length != 0;
				if (hasArgs)
				{
					for (int i = 0; i < e.Args.Length; i++)
					{
						Log4NetHelper.Info(string.Format("启动参数{0} 值{1}", i, e.Args[i]));
					}
					if (e.Args[0] == _autostart)
					{
						Autostart = true;
						Log4NetHelper.Info(string.Format("StartUp = {0}", e.Args[0]));
					}
					else
					{
						Log4NetHelper.Info("自启动失败");
					}
				}
				else
				{
					Log4NetHelper.Info("未获取到启动参数！");
				}
				InitStartup();

				// This repeats the reordering already done by Set_SystemLanguage, so the affected
				// dictionary is moved to the end a second time.
				if (mainModelData.Language != 0)
				{
					// The list is copied first so the lookup does not depend on the collection
					// that is changed next.
					List<ResourceDictionary> dictionaries = Application.Current.Resources.MergedDictionaries.ToList();
					string themeSource = "pack://application:,,,/Style/Button_Theme_Black.xaml";
					// If no dictionary has this source, FirstOrDefault gives null and the Add
					// below would put a null entry into the merged list.
					ResourceDictionary themeDictionary = dictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString == themeSource);
					// Removing and then re-adding the dictionary moves it to the end of the merged
					// list, so its resources take precedence over earlier dictionaries with the
					// same keys.
					Application.Current.Resources.MergedDictionaries.Remove(themeDictionary);
					Application.Current.Resources.MergedDictionaries.Add(themeDictionary);
				}
				else
				{
					List<ResourceDictionary> dictionaries = Application.Current.Resources.MergedDictionaries.ToList();
					string chartSource = "pack://application:,,,/Style/Chart_Style.xaml";
					ResourceDictionary chartDictionary = dictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString == chartSource);
					Application.Current.Resources.MergedDictionaries.Remove(chartDictionary);
					Application.Current.Resources.MergedDictionaries.Add(chartDictionary);
				}

				Task.Run(new Action(StartupWork));
				Task.Run(new Action(this.BackgroundInit));
				this.ShowMainWindow();
				this.InitData();
				if (mainModelData.StartMode == 1)
				{
					Task.Run(new Action(this.AutoStartWork));
				}
				modeview = new MainWindow();
				modeview.Show();
			}
			catch (Exception ex) 
			{
				Log4NetHelper.Error("Startup error: " + ex.Message);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateSysInfoFromFile()
		{
			string file = "SYSINFO_SOURCE_FILE";
			if (!File.Exists(file))
			{
				return;
			}
			// The reader is not in a using block, so an exception while reading leaves the file
			// open and it is not deleted.
			StreamReader reader = new StreamReader(file);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (!line.Contains("SETTING_MARKER"))
				{
					continue;
				}
				// The value is taken from the line after the marker; if the marker is the last
				// line, this is null and Split throws.
				line = reader.ReadLine();
				// The text after the first '=' is checked; a line without '=' makes index 1 out of
				// range.
				if (line.Split(new char[]
				{
					'='
				})[1].Replace("VALUE_TRIM", "").Contains("VALUE_MATCH"))
				{
					IniFileHelper.WriteValue(AppDomain.CurrentDomain.BaseDirectory + config_Info.SysInfo_File, "SETTING_KEY", "SETTING_VALUE_ON");
				}
				else
				{
					IniFileHelper.WriteValue(AppDomain.CurrentDomain.BaseDirectory + config_Info.SysInfo_File, "SETTING_KEY", "SETTING_VALUE_OFF");
				}
			}
			reader.Close();
			// The source file is deleted once read, so its settings are applied only once.
			File.Delete(file);
		}

		/// <summary>
		/// 设置语言选项
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void Set_SystemLanguage()
		{
			if (mainModelData.Language != 0)
			{
				List<ResourceDictionary> dictionaries = Application.Current.Resources.MergedDictionaries.ToList();
				string themeSource = "pack://application:,,,/Style/Button_Theme_Black.xaml";
				ResourceDictionary themeDictionary = dictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString == themeSource);
				Application.Current.Resources.MergedDictionaries.Remove(themeDictionary);
				Application.Current.Resources.MergedDictionaries.Add(themeDictionary);
				ApplySecondaryLanguage();
			}
			else
			{
				List<ResourceDictionary> dictionaries = Application.Current.Resources.MergedDictionaries.ToList();
				string chartSource = "pack://application:,,,/Style/Chart_Style.xaml";
				ResourceDictionary chartDictionary = dictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString == chartSource);
				Application.Current.Resources.MergedDictionaries.Remove(chartDictionary);
				Application.Current.Resources.MergedDictionaries.Add(chartDictionary);
				ApplyDefaultLanguage();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CheckSingle()
		{
			try
			{
				bool createdNew;
				// The mutex is kept in a static field so it stays owned for the life of the
				// process; if it were collected, a second copy could start.
				mutex = new Mutex(true, "SINGLE_INSTANCE_MUTEX", out createdNew);
				if (!createdNew)
				{
					ActivateRunningInstance();
					// Exit is called before any window is built, so the duplicate copy never shows
					// its own main window.
					Environment.Exit(0);
					return true;
				}
			}
			catch (Exception ex) 
			{
				Log4NetHelper.Error("启动wfan主程序出错：" + ex.Message);
			}
			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void ActivateRunningInstance()
		{
			string windowTitle = "MAIN_WINDOW_TITLE";
			// The window is found by its exact title, so renaming the main window title stops the
			// running copy from being activated.
			IntPtr hWnd = FindWindow(null, windowTitle);
			if (hWnd != IntPtr.Zero)
			{
				// 1 is the show-normal command, which restores a minimised window before it is
				// brought to the front.
				ShowWindowAsync(hWnd, 1);
				SetForegroundWindow(hWnd);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Init_Config_Info()
		{
			config_Info.SysInfo_File = "SYSINFO_FILE";
			config_Info.PlayFiles_File = "PLAYFILES_FILE";
			config_Info.Video_MoRen_File = "VIDEO_MOREN_FILE";
			config_Info.Jpg_MoRen1_File = "JPG_MOREN1_FILE";
			config_Info.Jpg_MoRen2_File = "JPG_MOREN2_FILE";
			config_Info.Jpg_MoRen3_File = "JPG_MOREN3_FILE";
			config_Info.Jpg_MoRen4_File = "JPG_MOREN4_FILE";
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void InitData()
		{
			try
			{
				// This background task runs at the same time as the steps below, so it must not
				// depend on their results.
				Task.Run(new Action(InitDataInBackground));
				InitSettings();
				InitPlayList();
				UpdateSysInfoFromFile();
				shareData = new ShareData();
				InitShareDataItems();
				GetShareData();
				ConnectSheBei();
				// Tick is added each time InitData runs, so calling it twice would make each tick
				// run the handler twice.
				Timer_Play.Tick += new EventHandler(Timer_Play_Tick);
				// TimeOrderPlaySpan is in seconds; 5 gives one tick every 5 seconds.
				Timer_Play.Interval = TimeSpan.FromSeconds(TimeOrderPlaySpan);
				// When play is off the timer is set up but not started.
				if (mainModelData.PlayType != PlayTypeWay.关闭)
				{
					Timer_Play.Start();
				}
			}
			catch (Exception ex)
			{
				Log4NetHelper.Error(ex.Message);
			}
		}
	}
}
