using System.Text;

namespace SoldeRo.Base
{
    /// <summary>
    /// App 与屏幕之间的工作（连接检查、硬件数据帧），不依赖 WPF；App 的定时器调用它们
    /// </summary>
    public partial class ADBFileHelper
    {
        /// <summary>
        /// 连接检查，每秒一次。adb devices 和端口转发在未连接时每次都运行，IsConnection 随结果而定；
        /// 之后由硬件数据帧的回复维持。连接后首次（pushed 为 false）唤醒屏幕，设置时间、语言、亮度，
        /// 读取屏幕的 APK 和 OTA 版本；返回 true 时调用者再推送上次的主题
        /// </summary>
        public static bool ConnectTick(ref bool pushed, int language, int brightness)
        {
            if (!StaticConfig.IsConnection)
            {
                StaticConfig.IsConnection = ADBHelper.ConnectDevice();
            }
            if (!StaticConfig.IsConnection)
            {
                // A reconnect pushes configuration and data again.
                pushed = false;
                return false;
            }
            if (pushed)
            {
                return false;
            }
            ADBHelper.SetScreenEnabled();
            Set_Time();
            Set_Language(language);
            Set_Brightness2(brightness);
            StaticConfig.FanVersion = GetFanVersion();
            StaticConfig.OtaVersion = GetOtaVersion();
            pushed = true;
            return true;
        }

        /// <summary>
        /// 读取一次传感器数据；send 为 true 时写入屏端（0x15）：温度以 0.1 度、电压以 mV 为单位，
        /// 其余取整。回复的首字节为 0xDE 表示屏幕没有回复
        /// </summary>
        public static void SensorPass(ShareData d, int temperature, bool send)
        {
            GetCPUTemp.Temperature = temperature;
            GetCPUTemp.GetShareData(d);
            if (!send)
            {
                return;
            }
            byte[] reply = Set_FanData(
                d.CpuWenDu.FrameValue(10), d.CpuHxWenDu.FrameValue(10), d.CpuWenDu.FrameValue(10),
                d.CpuVoltage.FrameValue(1000), d.CpuPower.FrameValue(), d.CpuFuZai.FrameValue(),
                d.CpuSpeed.FrameValue(), d.RamUsed.FrameValue() + d.RamAvailable.FrameValue(), d.RamUsageRate.FrameValue(),
                d.GpuWenDu.FrameValue(10), d.GpuFuZai.FrameValue(), d.GpuSpeed.FrameValue(), d.CpuFszs.FrameValue(),
                d.GpuCapacityUsed.FrameValue(), d.GpuCapacityTotal.FrameValue(), d.GpuFuZai.FrameValue(),
                d.GpuVoltage.FrameValue(1000), d.GpuPower.FrameValue(), d.GpuFszs.FrameValue(),
                d.RamUsed.FrameValue(), d.CpuSbzs.FrameValue(), d.HddWenDu.FrameValue(10),
                d.HddCapacity.FrameValue(), 0, 0,
                d.HddUsedRate.FrameValue(), d.LanUploadSpeed.FrameValue(), d.LanDownloadSpeed.FrameValue(),
                d.RamAvailable.FrameValue());
            if (reply != null)
            {
                StaticConfig.IsConnection = reply[0] != 0xDE;
            }
        }

        /// <summary>
        /// 屏幕端 APK 版本（0x2E 的回复）；未连接时为空
        /// </summary>
        public static string GetFanVersion()
        {
            byte[] data = ADBFileHelper.Get_TerminalVersion();
            return data == null ? "" : Encoding.Default.GetString(data).TrimEnd('\0');
        }
        /// <summary>
        /// 屏幕端 OTA 版本（0x33 的回复）；未连接时为空
        /// </summary>
        public static string GetOtaVersion()
        {
            byte[] data = ADBFileHelper.Get_OTAVersion();
            return data == null ? "" : Encoding.Default.GetString(data).TrimEnd('\0');
        }
    }
}
