using System;
using DaemonService;

namespace SoldeRo.Base
{
    /// <summary>
    /// 固定配置
    /// </summary>
    public static class StaticConfig
    {
        /// <summary>
        /// 选择图片、视频时对话框打开的文件夹（程序目录下，导入的文件也复制到这里）
        /// </summary>
        public static string ShareImageType = @"\tempPic";

        /// <summary>
        /// 程序目录（以分隔符结尾）
        /// </summary>
        public static string APP_Path = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 配置文件相对程序目录的路径
        /// </summary>
        public static Config_Info config_Info;

        /// <summary>
        /// 是否已连接屏幕；未连接时不向屏幕发送命令
        /// </summary>
        public static bool IsConnection;

        /// <summary>
        /// 屏幕的 APK 版本和 OTA 版本（连接后读取）
        /// </summary>
        public static string FanVersion;
        public static string OtaVersion;
    }
}
