/*
 * Gathers application-wide values in one static class: hooks for showing the current image or
 * hardware item, file-type and size constants, unit suffixes, reference maxima for CPU readings,
 * language resource paths, the startup path, default media file names and the shared settings
 * objects. Every member is static, so each part of the program that reads or assigns these fields
 * sees the same values. The readonly fields are fixed once the type is initialized.
 */
using System;

namespace CommLibs
{
    public class CommLib
    {
        /// <summary>
        /// 是否允许窗口移动
        /// </summary>
        public static bool CanMoveWindow = true;
        /// <summary>
        /// Both hook fields start as null, so a caller must check them before invoking, because
        /// calling a null delegate throws NullReferenceException.
        /// </summary>
        public delegate void DisplayCurItemForImage(string sFile, int time);
        public static DisplayCurItemForImage DisplayCurImage = null;

        public delegate void DisplayCurItemForHardware(string obj);
        public static DisplayCurItemForHardware DisplayCurHardware = null;



        public static readonly string UCControlFlag = "UC_";
        public static readonly string ViodeFlag = "VD_";
        #region 硬件信息


        public static readonly string Uint_FuZai = "%";
        public static readonly string Uint_WenDu = "℃";
        public static readonly string Uint_DianYa = "V";
        public static readonly string Uint_GongHao = "W";
        public static readonly string Uint_PinLv = "MHZ";
        public static readonly string Uint_FengShanZhuanSu = "RPM";
        #endregion
        #region 图片 
        /// <summary>
        /// Entries are uppercase with a leading dot. For example, Path.GetExtension of "a.jpg"
        /// gives ".jpg", which matches ".JPG" only under a case-insensitive comparison.
        /// </summary>
        public static readonly string[] ImageTypes = new string[] { ".JPG", ".PNG" };
        public static readonly string[] VideoType = new string[] { ".AVI", ".MP4", ".GIF" };
        public static readonly long MaxFileSize = 500;
        public static readonly int DefaultImageWidth = 115;
        public static readonly int DefaultImageHeight = 86;
        public static readonly int DefaultCenterImageWidth = 440;
        public static readonly int DefaultCenterHeight = 350;
        public static readonly string TransparentColor = "#000000";

        #endregion

        #region 性能参考
        public static double CpuHxWenDuMax = 110;
        public static double CpuFszsMax = 3000;
        public static double CpuPowerMax = 320;
        public static double CpuVoltageMax = 2;
        #endregion
        #region 样式
        public static string[] LanguageArry = new string[] { "Assets/Language/zh-CN.xaml", "Assets/Language/en-US.xaml" };



        #endregion



        /// <summary>
        /// Read once, when the class is first used; Application.StartupPath is the folder that
        /// holds the running executable.
        /// </summary>
        public static string APP_Path = System.Windows.Forms.Application.StartupPath;

        /// <summary>
        /// 用于最后监视程序运行中途文件丢失
        /// </summary>
        public static string AppFile = "";

        /// <summary>
        /// Members assigned through CommLib.config_Info change the shared static value. A copy
        /// taken into a local does not see later changes.
        /// </summary>
        public static DaemonService.Config_Info config_Info = new DaemonService.Config_Info();

        /// <summary>
        /// 缺省视频文件路径
        /// </summary>
        public static string DefaultGifFile = @"\Images\logo.jpg";
        public static string DefaultGifFileName = @"logo.jpg";
        public static bool DefaultGifFileSended = false;

        //缺省视频的值
        public static BaseBoardType BaseBoardType = CommLibs.BaseBoardType.Other;
        public static String CloseScreen = "CloseDefault.mp4";
        public static String NotCloseScreen = "NotCloseDefault.mp4";

        /// <summary>
        /// 设置属性
        /// </summary>
        public static Model.SystemSettingModel SystemSettingModel = Model.SystemSettingModel.Default;
        /// <summary>
        /// SystemSettingModel.Default creates its instance on first access and then keeps it, so
        /// the field above holds the same object that Default returns unless that field is
        /// reassigned.
        /// </summary>
        public static SoldeRo.Base.ShareData ShareData = SoldeRo.Base.ShareData.Default;



    }

    class EnumManager
    {
    }
}
