/*
 * Starts the daemon. Application_Startup runs InitData to set the settings path, open the
 * temperature sensor and label the shared readings. It then reads SysName from DaemonConfig.xml
 * beside the executable to build CommLib.AppFile, creates the TaskManager singleton and shows the
 * main window. That order matters because the manager's constructor reads CommLib.AppFile and
 * starts its threads. ReadXmlInfo is a local reader for the same sys-element layout that XmlHelper
 * handles.
 */
using CommLibs;
using DaemonService.CommLibs;
using System;
using System.IO;
using System.Windows;
using System.Xml;


namespace DaemonService
{

    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        //记录程序当前路径
        public static string APP_Path = System.Windows.Forms.Application.StartupPath;

        //程序主任务
        public static TaskManager TaskManager = null;

        //程序启动入口
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //初始化程序启动时需要读取的配置文件数据，防止加载报错
            InitData();

            //获取系统名字，用作自身进行删除等操作时找到自身
            string sysName = ReadXmlInfo(APP_Path + "\\DaemonConfig.xml", "SysName");

            // If SysName is missing, sysName is empty and Path.Combine yields APP_Path itself, a
            // directory, which File.Exists in TaskManager reports as absent.
            CommLib.AppFile = System.IO.Path.Combine(APP_Path, sysName);

            //载入主任务
            App.TaskManager = TaskManager.Default;

            //载入主界面
            MainWindow mw = new MainWindow();
            mw.Show();
        }

        //程序初始化时需要读取的硬盘数据，防止加载报错
        public void InitData()
        {
            // Starts with a slash because XmlHelper appends it to APP_Path; GetServerPort later
            // replaces it with "/Xml/SysInfo.xml" if this file does not exist.
            CommLib.config_Info.SysInfo_File = "/Assets/Xml/SysInfo.xml";

            //温度传感器，初始化
            SoldeRo.Base.GetCPUTemp.Temperature = CommLib.SystemSettingModel.TemperatureUnit;
            // The unit is assigned before GetCpuOpen is called. The same TemperatureUnit also
            // picks the CPU temperature labels in ZhongWen.
            SoldeRo.Base.GetCPUTemp.GetCpuOpen();

            //软件初始化版本为中文
            ZhongWen();
        }

        //软件初始化版本为中文
        public static void ZhongWen()
        {
            // Each call replaces every listed ShareData entry with a new CpuDate object that has a
            // Chinese label and unit.
            CommLib.ShareData.CpuFszs = new Base.CpuDate();
            CommLib.ShareData.CpuFszs.DataName = "风扇转速";
            CommLib.ShareData.CpuFszs.DataUnit = "RPM";

            CommLib.ShareData.CpuFuZai = new Base.CpuDate();
            CommLib.ShareData.CpuFuZai.DataName = "CPU使用率";
            CommLib.ShareData.CpuFuZai.DataUnit = "%";

            CommLib.ShareData.CpuHxWenDu = new Base.CpuDate();
            CommLib.ShareData.CpuHxWenDu.DataName = "CPU核心温度";
            CommLib.ShareData.CpuHxWenDu.DataUnit = "℃";

            CommLib.ShareData.CpuPower = new Base.CpuDate();
            CommLib.ShareData.CpuPower.DataName = "CPU功耗";
            CommLib.ShareData.CpuPower.DataUnit = "W";

            CommLib.ShareData.CpuSpeed = new Base.CpuDate();
            CommLib.ShareData.CpuSpeed.DataName = "CPU频率";
            CommLib.ShareData.CpuSpeed.DataUnit = "MHz";

            CommLib.ShareData.CpuType = new Base.CpuDate();
            CommLib.ShareData.CpuType.DataName = "CPU型号";
            CommLib.ShareData.CpuType.DataUnit = "";

            CommLib.ShareData.CpuWenDu = new Base.CpuDate();
            CommLib.ShareData.CpuWenDu.DataName = "CPU温度";
            CommLib.ShareData.CpuWenDu.DataUnit = "℃";

            CommLib.ShareData.RamUsageRate = new Base.CpuDate();
            CommLib.ShareData.RamUsageRate.DataName = "内存使用率";
            CommLib.ShareData.RamUsageRate.DataUnit = "%";

            CommLib.ShareData.CpuVoltage = new Base.CpuDate();
            CommLib.ShareData.CpuVoltage.DataName = "CPU电压";
            CommLib.ShareData.CpuVoltage.DataUnit = "V";

            CommLib.ShareData.CpuSpe = new Base.CpuDate();
            CommLib.ShareData.CpuSpe.DataName = "环境噪音";
            CommLib.ShareData.CpuSpe.DataUnit = "dB(A)";

            CommLib.ShareData.CpuSbzs = new Base.CpuDate();
            CommLib.ShareData.CpuSbzs.DataName = "水泵转速";
            CommLib.ShareData.CpuSbzs.DataUnit = "RPM";

            CommLib.ShareData.CpuJxfs = new Base.CpuDate();
            CommLib.ShareData.CpuJxfs.DataName = "机箱风扇";
            CommLib.ShareData.CpuJxfs.DataUnit = "RPM";

            CommLib.ShareData.GpuWenDu = new Base.CpuDate();
            CommLib.ShareData.GpuWenDu.DataName = "GPU温度";
            CommLib.ShareData.GpuWenDu.DataUnit = "℃";

            CommLib.ShareData.GpuFuZai = new Base.CpuDate();
            CommLib.ShareData.GpuFuZai.DataName = "GPU使用率";
            CommLib.ShareData.GpuFuZai.DataUnit = "%";

            CommLib.ShareData.GpuSpeed = new Base.CpuDate();
            CommLib.ShareData.GpuSpeed.DataName = "GPU频率";
            CommLib.ShareData.GpuSpeed.DataUnit = "MHz";

            // Only a TemperatureUnit of 1 keeps Celsius. Any other value, such as 0 or 2, switches
            // the two CPU temperature entries to ℉, while GpuWenDu keeps ℃ in every case.
            if (CommLib.SystemSettingModel.TemperatureUnit == 1)
            {
                CommLib.ShareData.CpuWenDu.DataUnit = "℃";
                CommLib.ShareData.CpuHxWenDu.DataUnit = "℃";
            }
            else
            {
                CommLib.ShareData.CpuWenDu.DataUnit = "℉";
                CommLib.ShareData.CpuHxWenDu.DataUnit = "℉";
            }
        }

        /// <summary>
        /// 读取xml文件中的信息
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns></returns>
        public static string ReadXmlInfo(string filePath, string nodeName)
        {
            // Works like XmlHelper.ReadInfo: it returns an empty string for a missing file, an
            // empty nodeName or an unmatched key, and the last match wins. Load and attribute
            // errors propagate into startup.
            string info = "";

            if (File.Exists(filePath) && nodeName != "")
            {
                XmlDocument xmlFile = new XmlDocument();
                xmlFile.Load(filePath);
                XmlNode xmlRoot = xmlFile.DocumentElement;
                XmlNode xmlNode = xmlFile.SelectSingleNode("System");
                XmlNodeList xmlNodelist = xmlFile.GetElementsByTagName("sys");

                foreach (XmlNode info1 in xmlNodelist)
                {
                    if (nodeName == info1.Attributes["key"].Value)
                    {
                        info = info1.Attributes["value"].Value;
                    }
                }
            }

            return info;
        }
    }
}
