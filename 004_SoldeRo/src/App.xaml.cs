/*
 * Runs the WPF application's startup and shared state. Application_Startup attaches the exception
 * and power-mode handlers, sets config file names and enforces a single instance through a named
 * mutex before it loads settings, applies the language and reads the autostart argument. It then
 * starts background tasks, shows the main window and calls InitData, which restores the theme,
 * creates the play timer, labels each hardware reading and starts the timer when play is enabled.
 * Other code reaches this state through static fields, and several of them forward to
 * StaticConfig. Suspend and resume events run on the UI thread and toggle StopSend21, isSleep and
 * isPushData.
 */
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
using SoldeRo.Model;
using DaemonService;
using Base;
using CommonServiceLocator;
using SoldeRo.ViewModel;

namespace SoldeRo
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		#region 全局变量

		/// <summary>
		/// Win32 imports that ActivateRunningInstance uses to bring an already running copy to the
		/// front.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		/// <summary>
		/// Held in a static field so the named mutex created by CheckSingle stays open and owned
		/// for the life of the process.
		/// </summary>
		public static Mutex mutex;
		public static string CurrentPage;
		public static TimeSpan CurrentTimSpan;

		/// <summary>
		/// Forwards to StaticConfig, so this property and StaticConfig share one flag;
		/// AutoStartWork polls it.
		/// </summary>
		public static bool IsConnection { get => StaticConfig.IsConnection; set => StaticConfig.IsConnection = value; }
		private static System.Timers.Timer dataTimer;

		private DispatcherTimer dispatcherTimer;

		/// <summary>
		/// Created in InitPlayList, given an interval of TimeOrderPlaySpan seconds in InitData, and
		/// started only when PlayType is not 关闭.
		/// </summary>
		public static DispatcherTimer Timer_Play;   //播放定时器

		public bool isPushData = false;
		private static ShareData _shareData;    //分享数据

		public static ShareData shareData
		{
			get => _shareData;

			set => _shareData = value; 
		}

		private static MainModel _mainModelData;   //主界面数据

		public static MainModel mainModelData
		{
			get => _mainModelData; 

			set => _mainModelData = value;
		}

		public static List<DisplayDataItem> DisplayDataItems;
		public static UserControl CurUCTheme;
		public static int CurCustomeThemeIndexForTheme;
		public static string APP_Path { get => StaticConfig.APP_Path; set => StaticConfig.APP_Path = value; }

		public static IPendingHandler _handler;
		public static MainWindow modeview;
		public static double TimeOrderPlaySpan;
		public static string FanVersion { get => StaticConfig.FanVersion; set => StaticConfig.FanVersion = value; }
		public static string OtaVersion { get => StaticConfig.OtaVersion; set => StaticConfig.OtaVersion = value; }
		public static string CloseScreen;
		public static string NotCloseScreen;
		/// <summary>
		/// Compared only with the first command-line argument.
		/// </summary>
		public static readonly string _autostart = "autostart";
		public static bool Autostart;
		/// <summary>
		/// Set on suspend and cleared on resume.
		/// </summary>
		public static bool StopSend21;

		private static bool runFlag;
		private static bool isSleep;
		private static int runCount;

		public static List<string> ProcessList;

		public static readonly int ThemeRefreshTimeSpan = 1;

		#endregion
		private int sendLength;

		private Random random;

		private bool resendFlag;

		/// <summary>
		/// PowerModeChanged is raised off the UI thread, so Dispatcher.Invoke runs each handler on
		/// the UI thread and waits for it; modes other than Resume and Suspend are ignored.
		/// </summary>
		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			PowerModes powerModes = e.Mode;
			if (powerModes == PowerModes.Resume)
			{
				// Cleared before the UI-thread handler runs, so sending may resume as soon as the
				// event arrives.
				StopSend21 = false;
				this.Dispatcher.Invoke(new Action(OnSystemResume), null);
			}
			else if (powerModes == PowerModes.Suspend)
			{
				this.Dispatcher.Invoke(new Action(OnSystemSuspend), null);
			}
		}

		/// <summary>
		/// 睡眠：停止发送，屏幕显示关屏视频
		/// </summary>
		private void OnSystemSuspend()
		{
			isSleep = true;
			StopSend21 = true;
			// Sends the close-screen video name that InitStartup set.
			ADBFileHelper.Set_ImageVideoOrDelete(0, CloseScreen);
		}

		/// <summary>
		/// 唤醒：StopSend21 已清除，下一次连接检查重新推送配置和主题
		/// </summary>
		private void OnSystemResume()
		{
			isSleep = false;
			isPushData = false;
		}

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			try
			{
				// Both handlers are attached first, so failures in the remaining startup steps
				// still reach the log.
				this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(this.App_DispatcherUnhandledException);
				SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this.SystemEvents_PowerModeChanged);
				LogHelper.Debug("启动参数: " + Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion.ToString());
				// Fills the config file names before anything reads StaticConfig.config_Info;
				// UpdateSysInfoFromFile later builds its path from SysInfo_File.
				this.Init_Config_Info();
				// A second instance never gets past this check, because CheckSingle ends the
				// process.
				if (CheckSingle())
				{
					return;
				}
				LoadConfigData();
				Set_SystemLanguage();

				string[] args = e.Args;
				// Only the first argument is checked: "autostart" sets Autostart, and any other
				// value is logged as a failed autostart.
				bool hasArgs = args != null && args.Length != 0;
				if (hasArgs)
				{
					for (int i = 0; i < e.Args.Length; i++)
					{
						LogHelper.Info(string.Format("启动参数{0} 值{1}", i, e.Args[i]));
					}
					if (e.Args[0] == _autostart)
					{
						Autostart = true;
						LogHelper.Info(string.Format("StartUp = {0}", e.Args[0]));
					}
					else
					{
						LogHelper.Info("自启动失败");
					}
				}
				else
				{
					LogHelper.Info("未获取到启动参数！");
				}
				InitStartup();

				// Moves a dictionary to the end of MergedDictionaries, where WPF resource lookup
				// gives the last merged dictionary priority; this repeats the reordering done in
				// Set_SystemLanguage.
				if (mainModelData.LanguageIndex != 0)
				{
					List<ResourceDictionary> dictionaries = Application.Current.Resources.MergedDictionaries.ToList();
					string themeSource = "pack://application:,,,/Style/Button_Theme_Black.xaml";
					ResourceDictionary themeDictionary = dictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString == themeSource);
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

				// Both tasks run on the thread pool alongside window creation, and nothing waits
				// for them.
				Task.Run(new Action(StartupWork));
				Task.Run(new Action(this.BackgroundInit));
				// The window is created before InitData, which then runs on the UI thread.
				this.ShowMainWindow();
				this.InitData();
				// UpdateIndex 1 is the automatic update mode.
				if (mainModelData.UpdateIndex == 1)
				{
					// Takes a pool thread that can wait indefinitely for a connection.
					Task.Run(new Action(this.AutoStartWork));
				}
			}
			catch (Exception ex) 
			{
				LogHelper.Error("Startup error: " + ex.Message);
				// Without a main window nothing can be reached, so the app ends and frees the
				// single-instance mutex.
				if (MainWindow == null)
				{
					Shutdown();
				}
			}
		}

		/// <summary>
		/// Scans the file for marker lines, tests the line after each one, writes an on or off
		/// value to the SysInfo XML, and then deletes the file so it is read only once.
		/// </summary>
		private void UpdateSysInfoFromFile()
		{
			string file = "SYSINFO_SOURCE_FILE";
			if (!File.Exists(file))
			{
				return;
			}
			StreamReader reader = new StreamReader(file);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (!line.Contains("SETTING_MARKER"))
				{
					continue;
				}
				// The value sits on the line after the marker, so the marker line itself is not
				// tested.
				line = reader.ReadLine();
				// Takes the text after the first '='; for "A=B" the tested text is "B" once the
				// trim text has been removed.
				if (line.Split(new char[]
				{
					'='
				})[1].Replace("VALUE_TRIM", "").Contains("VALUE_MATCH"))
				{
					XmlHelper.WriteInfo(AppDomain.CurrentDomain.BaseDirectory + StaticConfig.config_Info.SysInfo_File, "SETTING_KEY", "SETTING_VALUE_ON");
				}
				else
				{
					XmlHelper.WriteInfo(AppDomain.CurrentDomain.BaseDirectory + StaticConfig.config_Info.SysInfo_File, "SETTING_KEY", "SETTING_VALUE_OFF");
				}
			}
			// The reader is closed before the delete so the file is no longer held open.
			reader.Close();
			File.Delete(file);
		}

		/// <summary>
		/// 设置语言选项
		/// </summary>
		public static void Set_SystemLanguage()
		{
			// The dictionary moved to the end takes priority, and the language dictionary is then
			// moved after it.
			if (mainModelData.LanguageIndex != 0)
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

		public bool CheckSingle()
		{
			try
			{
				bool createdNew;
				// initiallyOwned is true; createdNew comes back false when another process already
				// has a mutex of this name.
				mutex = new Mutex(true, "SINGLE_INSTANCE_MUTEX", out createdNew);
				if (!createdNew)
				{
					ActivateRunningInstance();
					// Environment.Exit ends the process, so the return that follows is never
					// reached.
					Environment.Exit(0);
					return true;
				}
			}
			catch (Exception ex) 
			{
				// If the mutex cannot be created, false is returned and startup goes on as a
				// single instance.
				LogHelper.Error("启动wfan主程序出错：" + ex.Message);
			}
			return false;
		}

		private static void ActivateRunningInstance()
		{
			string windowTitle = "MAIN_WINDOW_TITLE";
			// Finds the other instance by its exact window title; when no window matches, nothing
			// is activated.
			IntPtr hWnd = FindWindow(null, windowTitle);
			if (hWnd != IntPtr.Zero)
			{
				// Shows the window in its normal state, restoring it if minimized, before it is
				// brought to the front.
				ShowWindowAsync(hWnd, 1);
				SetForegroundWindow(hWnd);
			}
		}

		public void Init_Config_Info()
		{
			// The SysInfo path begins with a slash because it is appended to
			// AppDomain.CurrentDomain.BaseDirectory.
			StaticConfig.config_Info.SysInfo_File = "/Assets/Xml/SysInfo.xml";
			StaticConfig.config_Info.PlayFiles_File = "PLAYFILES_FILE";
			StaticConfig.config_Info.Video_MoRen_File = "VIDEO_MOREN_FILE";
			StaticConfig.config_Info.Jpg_MoRen1_File = "JPG_MOREN1_FILE";
			StaticConfig.config_Info.Jpg_MoRen2_File = "JPG_MOREN2_FILE";
			StaticConfig.config_Info.Jpg_MoRen3_File = "JPG_MOREN3_FILE";
			StaticConfig.config_Info.Jpg_MoRen4_File = "JPG_MOREN4_FILE";
		}

		private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			LogHelper.Error("未处理的异常: " + e.Exception.Message, e.Exception);
			// Marking the exception handled keeps the app running after UI-thread exceptions;
			// exceptions in pool tasks do not pass through here.
			e.Handled = true;
		}

		/// <summary>
		/// 启动时的初始化：关屏视频名、程序写入的文件夹
		/// </summary>
		private void InitStartup()
		{
			CloseScreen = "CloseDefault.mp4";
			NotCloseScreen = "NotCloseDefault.mp4";
			// APP_Path is joined by plain concatenation, so it must end with a separator;
			// CreateDirectory does nothing when the folder already exists.
			Directory.CreateDirectory(APP_Path + "tempPic");
			Directory.CreateDirectory(APP_Path + "config");
		}

		/// <summary>
		/// 后台启动工作：删除上次登记的过期文件
		/// </summary>
		private void StartupWork()
		{
			DeleteObsoleteFiles();
		}

		/// <summary>
		/// 后台初始化：拷贝升级留下的待拷贝文件
		/// </summary>
		private void BackgroundInit()
		{
			CopyPendingFiles();
		}

		private void ShowMainWindow()
		{
			modeview = new MainWindow();
			modeview.Show();
		}

		/// <summary>
		/// 自动更新模式：屏幕连接后检查更新
		/// </summary>
		private void AutoStartWork()
		{
			// Checks once a second with no timeout, then runs the version check on the UI thread.
			while (!IsConnection)
			{
				Thread.Sleep(1000);
			}
			Dispatcher.Invoke(() => ServiceLocator.Current.GetInstance<PageYJViewModel>().SoftwareVersionCheck());
		}

		/// <summary>
		/// 后台打开传感器
		/// </summary>
		private void InitDataInBackground()
		{
			GetCPUTemp.GetCpuOpen();
		}

		/// <summary>
		/// 设置加载后：保存预设主题的原始副本，恢复上次选择的主题
		/// </summary>
		private void InitSettings()
		{
			// One of the two indexes gets LastThemeIndex and the other becomes -1; for example,
			// DefaultTheme with LastThemeIndex 3 gives ThemeIndex 3 and CustomThemeIndex -1.
			mainModelData.InitDefaultThemeList2();
			if (mainModelData.LastThemeType == ThemeType.DefaultTheme)
			{
				mainModelData.ThemeIndex = mainModelData.LastThemeIndex;
				mainModelData.CustomThemeIndex = -1;
			}
			else
			{
				mainModelData.ThemeIndex = -1;
				mainModelData.CustomThemeIndex = mainModelData.LastThemeIndex;
			}
		}

		/// <summary>
		/// 主题轮播：定时器和切换间隔（秒）
		/// </summary>
		private void InitPlayList()
		{
			Timer_Play = new DispatcherTimer();
			random = new Random();
			// Gives a 5-second timer interval once InitData applies it.
			TimeOrderPlaySpan = 5;
		}

		/// <summary>
		/// 每项硬件数据的名称和单位
		/// </summary>
		private static void InitShareDataItems()
		{
			// InitData assigns shareData to ShareData.Default just before this runs, so each
			// reading exists when it is labelled.
			Label(shareData.CpuType, "CPU型号", "");
			Label(shareData.CpuWenDu, "CPU温度", "℃");
			Label(shareData.CpuHxWenDu, "CPU核心温度", "℃");
			Label(shareData.CpuFuZai, "CPU使用率", "%");
			Label(shareData.CpuPower, "CPU功耗", "W");
			Label(shareData.CpuSpeed, "CPU频率", "MHz");
			Label(shareData.CpuVoltage, "CPU电压", "V");
			Label(shareData.CpuFszs, "风扇转速", "RPM");
			Label(shareData.CpuSpe, "环境噪音", "dB(A)");
			Label(shareData.CpuSbzs, "水泵转速", "RPM");
			Label(shareData.CpuJxfs, "机箱风扇", "RPM");
			Label(shareData.GpuType, "GPU型号", "");
			Label(shareData.GpuWenDu, "GPU温度", "℃");
			Label(shareData.GpuFuZai, "GPU使用率", "%");
			Label(shareData.GpuSpeed, "GPU频率", "MHz");
			Label(shareData.GpuPower, "GPU功耗", "W");
			Label(shareData.GpuVoltage, "GPU电压", "V");
			Label(shareData.GpuFszs, "GPU风扇转速", "RPM");
			Label(shareData.GpuCapacityTotal, "显存容量", "MB");
			Label(shareData.GpuCapacityUsed, "显存已用", "MB");
			Label(shareData.GpuCapacityFree, "显存可用", "MB");
			Label(shareData.LanUploadSpeed, "上传速度", "KB/s");
			Label(shareData.LanDownloadSpeed, "下载速度", "KB/s");
			Label(shareData.RamType, "内存型号", "");
			Label(shareData.RamUsed, "内存已用", "GB");
			Label(shareData.RamAvailable, "内存可用", "GB");
			Label(shareData.RamUsageRate, "内存使用率", "%");
			Label(shareData.HddWenDu, "硬盘温度", "℃");
			Label(shareData.HddCapacity, "硬盘容量", "GB");
			Label(shareData.HddUsedRate, "硬盘使用率", "%");
		}

		/// <summary>
		/// Sets the display name and unit on a single reading; an empty unit is used for text
		/// readings such as the model names.
		/// </summary>
		private static void Label(CpuDate reading, string name, string unit)
		{
			reading.DataName = name;
			reading.DataUnit = unit;
		}

		/// <summary>
		/// 默认语言（中文）：中文词典放到最后，覆盖其他语言
		/// </summary>
		public static void ApplyDefaultLanguage()
		{
			MoveDictionaryToEnd("pack://application:,,,/Language/Chinese.xaml");
		}

		/// <summary>
		/// 第二语言（英文）
		/// </summary>
		public static void ApplySecondaryLanguage()
		{
			MoveDictionaryToEnd("pack://application:,,,/Language/English.xaml");
		}

		private static void MoveDictionaryToEnd(string source)
		{
			// The lookup can return null, and then the order is left unchanged.
			ResourceDictionary dictionary = ((App)Current).FindMergedDictionary(source);
			if (dictionary != null)
			{
				Current.Resources.MergedDictionaries.Remove(dictionary);
				Current.Resources.MergedDictionaries.Add(dictionary);
			}
		}

		/// <summary>
		/// The steps run in order inside one try block, so an exception logs and skips every later
		/// step; if InitSettings throws, for example, the play timer never starts.
		/// </summary>
		public void InitData()
		{
			try
			{
				Task.Run(new Action(InitDataInBackground));
				InitSettings();
				InitPlayList();
				UpdateSysInfoFromFile();
				// Must come before InitShareDataItems, which writes labels into this object.
				shareData = ShareData.Default;
				InitShareDataItems();
				GetShareData();
				ConnectSheBei();
				// The handler is attached on each call, so calling InitData twice would double the
				// ticks.
				Timer_Play.Tick += new EventHandler(timer_AppPlay_Tick);
				Timer_Play.Interval = TimeSpan.FromSeconds(TimeOrderPlaySpan);
				if (mainModelData.PlayType != PlayTypeWay.关闭)
				{
					Timer_Play.Start();
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex.Message);
			}
		}
	}
}
