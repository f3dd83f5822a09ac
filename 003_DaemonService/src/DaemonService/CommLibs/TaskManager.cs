/*
 * Runs the daemon's background work as one lazily created singleton whose constructor starts three
 * background threads, which do not keep the process alive. One thread watches AppFile; when the
 * file disappears, it raises the other two stop flags and kills a DaemonService process. One
 * retries the device connection every second until it succeeds, then exits. One pushes a hardware
 * frame every second and records from the reply whether the device answered. Each loop ends only
 * through its stop flag or its own break, and waits 2 s after an exception.
 */
using Base;
using CommLibs;

using DaemonService.Properties;
using SoldeRo.Base;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;


namespace DaemonService.CommLibs
{
    public class TaskManager
    {
        public string AppFile = "";

        /// <summary>
        /// It is false only between a success and the end of that pass. An exception after a
        /// success, for example from SetScreenEnabled, costs one pass with no connect attempt
        /// before the flag goes back to true.
        /// </summary>
        private bool runCheck = true;

        /// <summary>
        /// 单例化对象
        /// </summary>
        private static TaskManager _default;
        public static TaskManager Default
        {
            get
            {
                // The first read constructs the instance and so starts all three threads; later
                // reads return that same object.
                if (_default == null)
                {
                    _default = new TaskManager();
                }

                return _default;
            }
        }

        private Thread thread_CheckSelfUnload;
        /// <summary>
        /// Each loop polls its flag once per pass, so a stop takes effect after the current 1 s or
        /// 2 s sleep.
        /// </summary>
        public bool StopCheckSelfUnload { get; set; }

        private Thread thread_CheckConnection;
        public bool CheckConnectionStop { get; set; }

        private Thread thread_GetHardWareInfo;
        public bool GetHardwareInfoStop { get; set; }

        public TaskManager()
        {
            // Copied once, so CommLib.AppFile must be set before Default is first read.
            AppFile = CommLib.AppFile;
            //初始化监视程序目录线程
            thread_CheckSelfUnload = new Thread(this.CheckSelfUnload);
            thread_CheckSelfUnload.IsBackground = true;
            thread_CheckSelfUnload.Start();

            //连接设备，线程
            thread_CheckConnection = new Thread(this.CheckSheBei);
            thread_CheckConnection.IsBackground = true;
            thread_CheckConnection.Start();

            //初始化，获取硬件信息
            thread_GetHardWareInfo = new Thread(this.GetHardWareInfo);
            thread_GetHardWareInfo.IsBackground = true;
            thread_GetHardWareInfo.Start();

        }


        //检查应用安装文件（检测自身是否被卸载）
        private void CheckSelfUnload()
        {
            while (StopCheckSelfUnload == false)
            {
                //为了避免Daemon应用客户进行删除等操作，添加异常捕获，防止error出现，影响服务
                try
                {
                    // An empty AppFile ends this thread for good, and it then never kills the
                    // process.
                    if (string.IsNullOrWhiteSpace(AppFile))
                    {
                        break;
                    }

                    // Raising the flags first stops the other loops on their next pass. This loop
                    // keeps running after KillSelf and checks again each second.
                    if (!File.Exists(AppFile))
                    {
                        //关停子线程
                        CheckConnectionStop = true;
                        GetHardwareInfoStop = true;

                        KillSelf();
                    }
                    Thread.Sleep(1000);
                }
                catch (Exception)
                {
                    //针对客户端，防止调节运行中删除Daemon应用后崩溃，错误
                    Thread.Sleep(2000);
                }
            }
        }

        private void CheckSheBei()
        {
            while (CheckConnectionStop == false)
            {
                try
                {
                    bool isSuccess = false;

                    if (runCheck)
                    {
                        isSuccess = ADBHelper.ConnectDevice();

                        if (isSuccess)
                        {
                            //成功连接停止连接检测
                            runCheck = false;
                        }
                    }

                    if (isSuccess == false)
                    {
                        //允许直接连接
                        runCheck = true;

                        CommLib.DefaultGifFileSended = false;
                    }


                    // On success, it wakes the screen, sets DefaultGifFileSended and ends the
                    // thread; a later loss of connection does not restart it.
                    if (isSuccess)
                    {
                        //连接成功后，唤醒屏幕
                        ADBHelper.SetScreenEnabled();

                        CommLib.DefaultGifFileSended = true;
                        break;
                    }
                    Thread.Sleep(1000);
                }
                catch (Exception)
                {
                    //针对客户端，防止调节运行中删除Daemon应用后崩溃，错误
                    Thread.Sleep(2000);
                }
            }
        }


        private void GetHardWareInfo()
        {
            //程序关闭线程，获取硬件信息线程，开启
            while (GetHardwareInfoStop == false)
            {
                try
                {
                    // Runs whether or not CheckSheBei has connected yet; IsConnection comes from
                    // this frame's reply, not from that thread.
                    SendHardWareInfo();
                    Thread.Sleep(1000);
                }
                catch (Exception)
                {
                    //针对客户端，防止调节运行中删除Daemon应用后崩溃，错误
                    Thread.Sleep(2000);
                }

            }
        }


        /// <summary>
        /// 读取一次硬件信息并写入屏端；屏端的回复决定是否已连接
        /// </summary>
        public static void SendHardWareInfo()
        {
            //获取 CPU温度数据
            GetCPUTemp.GetShareData(CommLib.ShareData);
            ShareData d = CommLib.ShareData;

            //写入CPU数据到屏端：温度以 0.1 度、电压以 mV 为单位，其余取整
            byte[] buf = ADBFileHelper.Set_FanData(
                d.CpuWenDu.FrameValue(10), d.CpuHxWenDu.FrameValue(10), d.CpuWenDu.FrameValue(10),
                d.CpuVoltage.FrameValue(1000), d.CpuPower.FrameValue(), d.CpuFuZai.FrameValue(),
                d.CpuSpeed.FrameValue(), d.RamUsageRate.FrameValue(), d.GpuWenDu.FrameValue(10),
                d.GpuFuZai.FrameValue(), d.GpuSpeed.FrameValue(), d.CpuFszs.FrameValue(),
                d.GpuCapacityUsed.FrameValue(), d.GpuCapacityTotal.FrameValue(), d.GpuFuZai.FrameValue(),
                d.GpuVoltage.FrameValue(1000), d.GpuPower.FrameValue(), d.GpuFszs.FrameValue(),
                d.RamUsed.FrameValue(), d.CpuSbzs.FrameValue(), d.HddWenDu.FrameValue(10),
                d.HddCapacity.FrameValue(), 0, 0,
                d.HddUsedRate.FrameValue(), d.LanUploadSpeed.FrameValue(), d.LanDownloadSpeed.FrameValue(),
                d.RamAvailable.FrameValue()
                );
            // A null buf leaves IsConnection unchanged. A zero-length buf throws at buf[0], which
            // GetHardWareInfo catches before its 2 s wait.
            if (buf != null)
            {
                //暂时不接收控制命令，由客户端进行发送数据；0xDE 表示屏端没有回复
                int cmd = buf[0];
                CommLib.SystemSettingModel.IsConnection = cmd != 0xDE;
            }
        }

        /// <summary>
        /// 删除自身
        /// </summary>
        public static void KillSelf()
        {
            try
            {
                // If several processes carry the name, only the first returned is killed; errors
                // from Kill are ignored.
                Process[] tasks = System.Diagnostics.Process.GetProcessesByName("DaemonService");
                if (tasks.Length > 0)
                {
                    tasks[0].Kill();
                }
            }
            catch (Exception)
            {
            }
        }




    }
}
