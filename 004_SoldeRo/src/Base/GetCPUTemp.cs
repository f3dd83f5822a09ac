/*
 * Polls hardware sensors through LibreHardwareMonitor and copies formatted readings into a
 * ShareData instance as text with units. One static Computer is created by the static constructor.
 * GetCpuOpen must run first: it opens that Computer, enables the hardware groups and fills the
 * disk totals. GetShareData is then called repeatedly; each call runs UpdateVisitor over the
 * hardware tree to refresh it, then walks computer.Hardware and handles each entry by its type.
 * The first CPU name seen is cached in CpuType, and it picks which sensor names are read in both
 * the CPU branch and the motherboard fallbacks.
 */
using LibreHardwareMonitor.Hardware;
using System;
using System.IO;

namespace SoldeRo.Base
{

    public class GetCPUTemp
    {
        /// <summary>
        /// Shared by every static method and created once in the static constructor, so GetCpuOpen
        /// must be called on it before GetShareData reads sensors.
        /// </summary>
        public static Computer computer;

        /// <summary>
        /// Holds the name of the first CPU that GetShareData finds; it is null until then and is
        /// only assigned while null, so IsMatchedCpuType keeps one answer for the rest of the run.
        /// </summary>
        private static String CpuType = null;

        /// <summary>
        /// 温度单位：1 为摄氏度，其他换算为华氏度；由使用它的程序按自己的设置赋值
        /// </summary>
        public static int Temperature = 1;


        /// <summary>
        /// Holds no state, because every member is static.
        /// </summary>
        public GetCPUTemp()
        {

        }
        /// <summary>
        /// Runs once before the first static use, so computer exists before GetCpuOpen or
        /// GetShareData touches it.
        /// </summary>
        static GetCPUTemp()
        {
            computer = new Computer();
        }
        /// <summary>
        /// Opens the shared Computer, turns on the hardware groups that GetShareData later reads,
        /// and computes the disk totals once; GetShareData itself does not refresh disk capacity.
        /// </summary>
        public static void GetCpuOpen()
        {
            computer.Open();
            computer.IsCpuEnabled = true;
            computer.IsControllerEnabled = true;
            computer.IsGpuEnabled = true;
            computer.IsMemoryEnabled = true;
            computer.IsMotherboardEnabled = true;
            computer.IsPsuEnabled = true;
            computer.IsStorageEnabled = true;
            computer.IsPsuEnabled = true;
            computer.IsNetworkEnabled = true;
            GetHardDiskSpace();
        }

        /// <summary>
        /// Chooses between the two CPU sensor-name sets in GetShareData: it returns true when the
        /// cached name contains the digit 5 followed by a space. CpuType must already hold a name,
        /// which GetShareData assigns in its CPU branch before the first call here.
        /// </summary>
        private static bool IsMatchedCpuType()
        {
            if (CpuType.Contains("5 "))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 关闭获取Cpu温度
        /// </summary>
        public static void GetCpuClose() => computer.Close();

        /// <summary>
        /// 获取温度和风速值
        /// </summary>
        public static void GetShareData(ShareData shareData)
        {
            try
            {
                UpdateVisitor updateVisitor = new UpdateVisitor();
                // Refreshing must come before reading: Accept walks every hardware node and calls
                // Update on it, so the values read below belong to this call.
                computer.Accept(updateVisitor);
                // Each hardware entry is dispatched by type, and fields are overwritten rather
                // than merged, so with two GPUs the one listed last supplies the GPU values.
                foreach (IHardware hardware in computer.Hardware)
                {
                    if (hardware.HardwareType == HardwareType.Cpu)
                    {
                        shareData.CpuType.DataValue = hardware.Name;
                        // 温度单位跟随 Temperature，与 GPU 温度一样
                        shareData.CpuWenDu.DataUnit = shareData.CpuHxWenDu.DataUnit = Temperature == 1 ? "°C" : "°F";
                        // Cached once, so the CPU branch and the motherboard branch both test the
                        // same name on every call.
                        if (CpuType == null)
                            CpuType = hardware.Name;

                        //获取ISensor类型数组
                        ISensor[] sensors = hardware.Sensors;
                        // Matched CPUs are read with substring and prefix tests on sensor names,
                        // while the other branch expects exact names.
                        if (IsMatchedCpuType())
                        {
                            for (int i = 0; i < sensors.Length; i++)
                            {
                                ISensor sensor = sensors[i];
                                // Sensors with no reading are skipped, so their fields are left as
                                // they were rather than blanked.
                                if (!sensor.Value.HasValue)
                                    continue;

                                if (sensor.SensorType == SensorType.Temperature)
                                {
                                    // Any name containing socket or starting with core 1 in any
                                    // case feeds CpuHxWenDu, and the last such sensor in array
                                    // order decides. For example, 50 degrees becomes "50" in
                                    // Celsius, or 32 + 50 × 1.8 = 122, shown as "122", in
                                    // Fahrenheit.
                                    if (sensor.Name.ToLower().Contains("Socket".ToLower()) || sensor.Name.ToLower().StartsWith("Core 1".ToLower()))
                                    {
                                        //Temperature为1时显示摄氏度，否则换算为华氏度
                                        if (Temperature == 1)
                                            shareData.CpuHxWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                        else
                                            shareData.CpuHxWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("0");
                                        shareData.RaisePropertyChanged(nameof(ShareData.CpuHxWenDu));
                                    }
                                    // Matches names containing TCTL anywhere or beginning with t
                                    // in any case; as above, the last matching sensor in array
                                    // order sets CpuWenDu.
                                    if (sensor.Name.ToUpper().Contains("TCTL") || sensor.Name.ToLower().StartsWith("t".ToLower()))
                                    {
                                        if (Temperature == 1)
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                        else
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("0");
                                        shareData.RaisePropertyChanged(nameof(ShareData.CpuWenDu));
                                    }
                                }
                                // A total load of exactly zero is ignored, so CpuFuZai keeps its
                                // earlier text instead of showing 0.
                                if (sensor.SensorType == SensorType.Load && sensor.Name.ToLower() == "CPU Total".ToLower() && Convert.ToDouble(sensor.Value) != 0)//占用率
                                {
                                    shareData.CpuFuZai.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                    shareData.RaisePropertyChanged(nameof(ShareData.CpuFuZai));
                                }
                                if (sensor.SensorType == SensorType.Clock && sensor.Name == "Core #1")
                                {
                                    // Unlike the neighbouring values, CpuSpeed is written without
                                    // RaisePropertyChanged.
                                    shareData.CpuSpeed.DataValue = Convert.ToDouble(sensor.Value ?? 0).ToString("0");
                                }
                                if (sensor.SensorType == SensorType.Power && sensor.Name == "Package")//电量
                                {
                                    // Power and voltage use F1, one decimal place, so 1.254 is
                                    // shown as "1.3".
                                    shareData.CpuPower.DataValue = Convert.ToDouble(sensor.Value).ToString("F1");
                                    shareData.RaisePropertyChanged(nameof(ShareData.CpuPower));
                                }
                                if (sensor.SensorType == SensorType.Voltage && sensor.Name.ToLower() == "VID".ToLower())//电压
                                {
                                    shareData.CpuVoltage.DataValue = Convert.ToDouble(sensor.Value).ToString("F1");
                                    shareData.RaisePropertyChanged(nameof(ShareData.CpuVoltage));
                                }
                            }

                            // If no sensor filled CpuWenDu, the flag is set. Nothing in this file
                            // clears it, so from then on every matched pass copies CpuHxWenDu into
                            // CpuWenDu, replacing whatever the loop wrote there.
                            if (string.IsNullOrWhiteSpace(shareData.CpuWenDu.DataValue))
                                shareData.CpuWenDuIsNull = true;
                            if (shareData.CpuWenDuIsNull)
                                shareData.CpuWenDu.DataValue = shareData.CpuHxWenDu.DataValue;
                        }
                        else
                        {
                            // Other CPUs use exact names: Core Average for CpuHxWenDu, CPU Package
                            // for both CpuWenDu and power, CPU Core for voltage and CPU Core #1
                            // for clock. The CpuWenDuIsNull copy is not applied on this path.
                            for (int i = 0; i < sensors.Length; i++)
                            {
                                ISensor sensor = sensors[i];
                                if (!sensor.Value.HasValue)
                                    continue;

                                if (sensor.SensorType == SensorType.Temperature)
                                {
                                    if (sensor.Name.ToLower() == "Core Average".ToLower())
                                    {
                                        if (Temperature == 1)
                                            shareData.CpuHxWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                        else
                                            shareData.CpuHxWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("0");
                                        shareData.RaisePropertyChanged(nameof(ShareData.CpuHxWenDu));
                                    }
                                    if (sensor.Name.ToLower() == "CPU Package".ToLower())
                                    {
                                        if (Temperature == 1)
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                        else
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("0");
                                        shareData.RaisePropertyChanged(nameof(ShareData.CpuWenDu));
                                    }
                                }
                                if (sensor.SensorType == SensorType.Load && sensor.Name.ToLower() == "CPU Total".ToLower() && Convert.ToDouble(sensor.Value) != 0)//占用率
                                {
                                    shareData.CpuFuZai.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                    shareData.RaisePropertyChanged(nameof(ShareData.CpuFuZai));
                                }
                                if (sensor.SensorType == SensorType.Clock && sensor.Name == "CPU Core #1")
                                {
                                    shareData.CpuSpeed.DataValue = Convert.ToDouble(sensor.Value ?? 0).ToString("0");
                                }
                                if (sensor.SensorType == SensorType.Power && sensor.Name.ToLower() == "CPU Package".ToLower())//电量
                                {
                                    shareData.CpuPower.DataValue = Convert.ToDouble(sensor.Value).ToString("F1");
                                    shareData.RaisePropertyChanged(nameof(ShareData.CpuPower));
                                }
                                if (sensor.SensorType == SensorType.Voltage && sensor.Name.ToLower() == "CPU Core".ToLower())//电压
                                {
                                    shareData.CpuVoltage.DataValue = Convert.ToDouble(sensor.Value).ToString("F1");
                                    shareData.RaisePropertyChanged(nameof(ShareData.CpuVoltage));
                                }
                            }
                        }
                    }

                    else if (hardware.HardwareType == HardwareType.Memory)
                    {
                        // Load, used and available memory are matched by exact name and shown as
                        // whole numbers, so a load of 63.7 becomes "64"; none of them raise a
                        // property change.
                        shareData.RamType.DataValue = hardware.Name;
                        ISensor[] sensors = hardware.Sensors;
                        for (int i = 0; i < sensors.Length; i++)
                        {
                            ISensor sensor = sensors[i];
                            if (!sensor.Value.HasValue)
                                continue;

                            if (sensor.SensorType == SensorType.Load && sensor.Name == "Memory")
                            {

                                shareData.RamUsageRate.DataValue = Convert.ToDouble(sensor.Value.ToString()).ToString("0");
                            }
                            else if (sensor.SensorType == SensorType.Data && sensor.Name == "Used Memory")
                            {

                                shareData.RamUsed.DataValue = Convert.ToDouble(sensor.Value.ToString()).ToString("0");
                            }
                            else if (sensor.SensorType == SensorType.Data && sensor.Name == "Available Memory")
                            {

                                shareData.RamAvailable.DataValue = Convert.ToDouble(sensor.Value.ToString()).ToString("0");
                            }

                        }
                    }

                    else if (hardware.HardwareType == HardwareType.Motherboard)
                    {
                        // Only the sensors of the board's sub-hardware are scanned, not the
                        // board's own Sensors.
                        foreach (IHardware subhardware in hardware.SubHardware)
                        {
                            ISensor[] sensors = subhardware.Sensors;
                            for (int i = 0; i < sensors.Length; i++)
                            {
                                ISensor sensor = sensors[i];
                                if (!sensor.Value.HasValue)
                                    continue;

                                // Fills CpuFszs from any non-zero CPU Fan reading, whatever the
                                // CPU type.
                                if (sensor.SensorType == SensorType.Fan && sensor.Name.ToLower() == "CPU Fan".ToLower() && Convert.ToDouble(sensor.Value) != 0)
                                {
                                    shareData.CpuFszs.DataValue = Convert.ToDouble(sensor.Value.ToString()).ToString("0");
                                    shareData.RaisePropertyChanged(nameof(ShareData.CpuFszs));
                                }

                                // For matched CPUs the board also supplies fallbacks, each written
                                // only while its field is still blank, so values found in the CPU
                                // branch take precedence. Unlike the check above, the fan fallback
                                // accepts a reading of zero.
                                if (IsMatchedCpuType())
                                {
                                    if (sensor.SensorType == SensorType.Temperature && sensor.Name.ToLower() == "Temperature #3".ToLower() && string.IsNullOrWhiteSpace(shareData.CpuWenDu.DataValue))
                                    {
                                        if (Temperature == 1)
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                        else
                                            shareData.CpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("0");
                                        shareData.RaisePropertyChanged(nameof(ShareData.CpuWenDu));
                                    }
                                    if (sensor.SensorType == SensorType.Voltage && sensor.Name == "Vcore" && string.IsNullOrWhiteSpace(shareData.CpuVoltage.DataValue))
                                    {
                                        shareData.CpuVoltage.DataValue = Convert.ToDouble(sensor.Value).ToString("F1");
                                        shareData.RaisePropertyChanged(nameof(ShareData.CpuVoltage));
                                    }
                                    if (sensor.SensorType == SensorType.Fan && sensor.Name.ToLower() == "CPU Fan".ToLower() && string.IsNullOrWhiteSpace(shareData.CpuFszs.DataValue))
                                    {
                                        shareData.CpuFszs.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                        shareData.RaisePropertyChanged(nameof(ShareData.CpuFszs));
                                    }
                                }
                            }
                        }
                    }

                    else if (hardware.HardwareType == HardwareType.GpuNvidia || hardware.HardwareType == HardwareType.GpuAmd || hardware.HardwareType == HardwareType.GpuIntel)
                    {
                        shareData.GpuType.DataValue = hardware.Name;
                        ISensor[] sensors = hardware.Sensors;
                        for (int i = 0; i < sensors.Length; i++)
                        {
                            ISensor sensor = sensors[i];
                            // Logs every GPU sensor at warning level on every call, including
                            // sensors with no value, because it runs before the null check.
                            LogHelper.Warn(string.Format("GPU sensor: {0} | {1} | {2} | {3}", hardware.HardwareType, sensor.SensorType, sensor.Name, sensor.Value));
                            if (!sensor.Value.HasValue)
                                continue;

                            // The chain is else-if, so each sensor fills at most one field. The
                            // name GPU Core is shared by temperature, clock and load, and
                            // SensorType tells them apart. The temperature unit is set together
                            // with each reading.
                            if (sensor.SensorType == SensorType.Temperature && sensor.Name == "GPU Core")
                            {
                                if (Temperature == 1)
                                {
                                    shareData.GpuWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                    shareData.GpuWenDu.DataUnit = "°C";
                                }
                                else
                                {
                                    shareData.GpuWenDu.DataValue = Convert.ToDouble(32 + sensor.Value * 1.8).ToString("0");
                                    shareData.GpuWenDu.DataUnit = "°F";
                                }
                            }
                            else if (sensor.SensorType == SensorType.Clock && sensor.Name == "GPU Core")
                            {
                                shareData.GpuSpeed.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                            }
                            else if (sensor.SensorType == SensorType.Load && sensor.Name == "GPU Core")
                            {
                                shareData.GpuFuZai.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                            }
                            else if (hardware.HardwareType == HardwareType.GpuIntel && sensor.SensorType == SensorType.Power && sensor.Name.Contains("GPU Package"))
                            {
                                shareData.GpuPower.DataValue = Convert.ToDouble(sensor.Value).ToString("F1");
                            }
                            else if ((sensor.SensorType == SensorType.Data || sensor.SensorType == SensorType.SmallData) && sensor.Name.ToLower().Contains("gpu memory free"))
                            {
                                shareData.GpuCapacityFree.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                            }
                            else if ((sensor.SensorType == SensorType.Data || sensor.SensorType == SensorType.SmallData) && sensor.Name.ToLower().Contains("gpu memory used"))
                            {
                                shareData.GpuCapacityUsed.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                            }
                            else if ((sensor.SensorType == SensorType.Data || sensor.SensorType == SensorType.SmallData) && sensor.Name.ToLower().Contains("gpu memory total"))
                            {
                                shareData.GpuCapacityTotal.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                            }
                        }
                    }

                    else if (hardware.HardwareType == HardwareType.Network)
                    {

                        ISensor[] sensors = hardware.Sensors;
                        for (int i = 0; i < sensors.Length; i++)
                        {
                            ISensor sensor = sensors[i];
                            if (!sensor.Value.HasValue)
                                continue;

                            // Throughput sensors are picked by their exact names and only when
                            // positive, so an idle link leaves the previous text in place. The
                            // value is divided by 1024, so 3072 becomes "3".
                            if (sensor.SensorType == SensorType.Throughput && sensor.Name == "上传速度" && sensor.Value > 0)
                            {

                                shareData.LanUploadSpeed.DataValue = Convert.ToDouble(sensor.Value / 1024).ToString("0");
                            }
                            else if (sensor.SensorType == SensorType.Throughput && sensor.Name == "下载速度" && sensor.Value > 0)
                            {

                                shareData.LanDownloadSpeed.DataValue = Convert.ToDouble(sensor.Value / 1024).ToString("0");
                            }
                        }
                    }

                    else if (hardware.HardwareType == HardwareType.Storage)
                    {
                        ISensor[] sensors = hardware.Sensors;
                        for (int i = 0; i < sensors.Length; i++)
                        {
                            ISensor sensor = sensors[i];
                            if (sensor.SensorType == SensorType.Temperature && sensor.Name == "Composite Temperature")
                            {

                                shareData.HddWenDu.DataValue = Convert.ToDouble(sensor.Value).ToString("0");
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the walk for this call, so later hardware entries are not
                // read. Fields written before the failure keep their new values, and only the
                // message is logged.
                LogHelper.Error("主Cpu温度转速获取失败" + ex.Message);
            }
        }
        /// <summary>
        /// 获取硬盘总占用
        /// </summary>
        public static void GetHardDiskSpace()
        {
            long hardDisk;
            try
            {
                // Each drive's size is converted to whole gigabytes before summing, so its
                // remainder is dropped; drives that are not ready are left out.
                long totalSize = 0;
                hardDisk = 0;
                DriveInfo[] drives = DriveInfo.GetDrives();
                for (int i = 0; i < drives.Length; i++)
                {
                    if (drives[i].IsReady == true)
                    {
                        //将字节数转换为GB,计算总容量
                        totalSize += (drives[i].TotalSize / 1024 / 1024 / 1024);
                        //计算总剩余空间
                        hardDisk += (drives[i].TotalFreeSpace / 1024 / 1024 / 1024);
                    }
                }
                // These values go to ShareData.Default, not to an instance passed in. The usage
                // rate below is (total − free) × 100 / total in long arithmetic, truncated before
                // formatting: 500 GB total and 200 GB free give 300 × 100 / 500 = 60.
                ShareData.Default.HddCapacity.DataValue = totalSize.ToString();
                //计算占用率
                ShareData.Default.HddUsedRate.DataValue = Convert.ToDouble((totalSize - hardDisk) * 100 / totalSize).ToString("0");
            }
            catch (Exception ex)
            {
                LogHelper.Error("硬盘总占用率获取失败" + ex.Message, ex);
            }

        }

    }
    /// <summary>
    /// Refreshes the whole tree. VisitComputer hands the visitor to Traverse, which reaches
    /// VisitHardware for each top-level entry. VisitHardware updates that node and then recurses
    /// into its sub-hardware, so motherboard sub-hardware is refreshed too.
    /// </summary>
    internal class UpdateVisitor : IVisitor
    {
        public void VisitComputer(IComputer computer)
        {
            computer.Traverse(this);
        }
        public void VisitHardware(IHardware hardware)
        {
            hardware.Update();
            foreach (IHardware subHardware in hardware.SubHardware) subHardware.Accept(this);
        }

        /// <summary>
        /// Sensor values are refreshed by Update on their hardware, so visiting sensors or
        /// parameters has nothing to do.
        /// </summary>
        public void VisitSensor(ISensor sensor) { }
        public void VisitParameter(IParameter parameter) { }
    }
}
