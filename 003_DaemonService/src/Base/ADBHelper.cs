using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
// SoldeRo compiles this file too (SOLDERO): there it reads its own program folder and SysInfo.xml.
#if SOLDERO
using CommLib = SoldeRo.Base.StaticConfig;
namespace SoldeRo.Base
#else
using CommLib = CommLibs.CommLib;
namespace Base
#endif
{
    public class ADBHelper
    {

        /// <summary>
        /// Local port for adb forwarding. ADBFileHelper.port reads the same setting, and the two
        /// must agree for the socket to reach the device.
        /// </summary>
        private static int ServerPort = Convert.ToInt32(XmlHelper.GetServerPort());
        private static int ClientPort = Convert.ToInt32(XmlHelper.GetClientPort());
        private static List<string> PushFile_Lists = new List<string>();
        private static string ConnectDeviceID;
        // adb's exit code for the last command this thread ran; 0 when it succeeded.
        [ThreadStatic]
        private static int LastExitCode;

        /// <summary>
        /// 发送adb命令
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static string SendAdbCmd(string cmd)
        {
            string result = "";
            // Looks for adb.exe under the program's Assets folder first and falls back to the
            // application path. If neither exists, Process.Start throws.
            string dir = CommLib.APP_Path + "\\Assets\\ADB" + "\\adb.exe";
            if (!System.IO.File.Exists(dir))
            {

                dir = CommLib.APP_Path + "\\ADB" + "\\adb.exe";
            }



            using (Process p = new Process())
            {
                p.StartInfo.FileName = dir; //命令的路径 
                p.StartInfo.Arguments = cmd;//adb和参数之间用空格隔开。
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;//接受来自调用程序的输入信息
                p.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息
                p.StartInfo.RedirectStandardError = false;//重定向标准错误输出
                p.StartInfo.CreateNoWindow = true;//不显示程序窗口
                p.Start();




                // Stdout is read fully before WaitForExit. Waiting first could deadlock once adb
                // fills the pipe buffer. Stderr is not captured, so adb's error text never appears
                // in the result.
                string output = p.StandardOutput.ReadToEnd();
                if (output != null)
                {
                    result = output;

                }

                p.WaitForExit();//等待完成
                LastExitCode = p.ExitCode;
                p.Close();
                p.Dispose();
            }
            return result;


        }
        /// <summary>
        /// 1.查看已连接的设备
        /// </summary>
        /// <returns></returns>
        public static bool ConnectDevice()
        {
            bool result = false;
            //手机可能直接过多，需要指定连接设备 -s 


            string deviceResult = SendAdbCmd("devices");
            // Flattens the "adb devices" output into space-separated tokens. Serials and their
            // states (such as "device") all become tokens, and only the prefix check below tells
            // them apart.
            deviceResult = deviceResult.Replace("List of devices attached", "").Replace("\r\n", " ").Replace("\t", " ").Trim();
            var devices = deviceResult.Split(' ');


            foreach (var device in devices)
            {


                //查看哪台手机序列号 除模拟器
                if (device.StartsWith("SELBETRA"))
                {
                    ConnectDeviceID = device;


                    SendAdbCmd("-s " + ConnectDeviceID + " forward tcp:" + ServerPort + " tcp:" + ClientPort);
                    result = true;
                }

            }

            return result;
        }
        /// <summary>
        /// 2.文件传输
        /// </summary>
        /// <param name="filePath"></param>
        public static void PushFile(string filePath, string fileName)
        {


            // Starts a task and blocks on it at once, so the push is in fact synchronous and
            // exceptions come back wrapped in AggregateException.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {


                // Double quotes are stripped from both paths so they cannot break out of the
                // quoted arguments. Until ConnectDevice has set the device ID, "-s" is followed by
                // nothing.
                SendAdbCmd("-s " + ConnectDeviceID + " push \"" + filePath.Replace("\"", "") + "\" \"/storage/emulated/0/" + fileName.Replace("\"", "") + "\"");


            }).Wait();
        }
        /// <summary>
        /// 5安装需要更新的app包
        /// </summary>
        public static bool PushUpdate(string filePath)
        {


            // "-r" reinstalls and keeps app data. "-d" allows a lower version code, so older
            // packages can be installed too.
            string p = "-s " + ConnectDeviceID + " install -r -d \"" + filePath.Replace("\"", "") + "\"";

            var resultPush = SendAdbCmd(p);

            if (resultPush.Contains("Success"))
            {
                return true;

            }
            else
            {

                return false;
            }




        }
        /// <summary>
        /// 6.5推送ota升级包
        /// </summary> 
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool PushOTA(string filePath)
        {

            string p = "-s " + ConnectDeviceID + " push \"" + filePath.Replace("\"", "") + "\" \"/storage/emulated/0/ota_package/update.zip\"";
            // adb reports a finished push as "1 file pushed".
            var resultPush = SendAdbCmd(p);


            return resultPush.Contains("pushed");



        }

        /// <summary>
        /// 4.卸载
        /// </summary>
        /// <returns></returns>
        public static bool UnLoad()
        {

            var unloadResult = SendAdbCmd("-s " + ConnectDeviceID + " uninstall com.bririvik.funcpuapplication");


            if (unloadResult.Contains("Success"))
            {


                return true;
            }
            else
            {

                return false;
            }



        }

        /// <summary>
        /// 重启
        /// </summary>
        /// <returns></returns>
        public static bool ReBootDevice()
        {

            // adb prints nothing when a reboot succeeds, so its exit code tells the result.
            SendAdbCmd("-s " + ConnectDeviceID + " reboot");

            if (LastExitCode == 0)
            {


                return true;
            }
            else
            {

                return false;
            }



        }

        /// <summary>
        /// 文件导入
        /// </summary>
        /// <param name="filePath"></param>
        public static void CheckHaveFile(string filePath)
        {
            try
            {


                // Splits on both separators, so only the file name is used on the device.
                string fileName = filePath.Split('/', '\\')[filePath.Split('/', '\\').Length - 1];
                PushFile(filePath, fileName);

            }
            catch (Exception)
            {


            }

        }
        /// <summary>
        /// 设置屏幕亮度
        /// </summary>
        /// <param name="value">0-255</param>
        public static void SetScreenBrightness(int value)
        {
            try
            {

                SendAdbCmd(string.Format("-s {0} shell settings put system screen_brightness {1}", ConnectDeviceID, value));

            }
            catch (Exception)
            {


            }


        }
        /// <summary>
        /// 0：亮屏 2：灭屏  Display Power State: 
        /// </summary>
        public static bool GetScreenState()
        {
            // The pipe to grep runs in the device shell. It returns true for screenState=2, which
            // the summary lists as screen off.
            if (SendAdbCmd("-s " + ConnectDeviceID + " shell dumpsys window policy | grep screenState").Contains("screenState=2"))
            {


                return true;
            }
            else
            {

                return false;
            }
        }
        public static void SetScreenState()
        {

            SendAdbCmd("-s " + ConnectDeviceID + " shell input keyevent 26");//亮屏
        }
        /// <summary>
        /// 开启
        /// </summary>
        public static void SetScreenEnabled()
        {

            SendAdbCmd("-s " + ConnectDeviceID + " shell am broadcast -a mmi.turn.on.screen");
        }
        /// <summary>
        /// 关闭
        /// </summary>
        public static void SetScreenDisEnabled()
        {

            SendAdbCmd("-s " + ConnectDeviceID + " shell am broadcast -a mmi.turn.off.screen");
        }
    }
}
