/*
 * On each tick, this handler refreshes the fan speeds and other sensor values held by the
 * MainWindowVM singleton, scales them to integers, passes them to SendSensorData and sets
 * IsConnection from the reply. GetFanData runs first, so the Fan1Speed sent in the same tick is
 * the one just read. An exception in either stage is logged, and the handler returns normally.
 */
using System;
using System.Windows;
using SoldeRo.ViewModel;

namespace SoldeRo
{
    /// <summary>
    ///     App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Timer_Tick(object b, EventArgs e)
        {
            var param1 = 0.0;
            var param2 = 0.0;
            try
            {
                // Fan reads are caught on their own so that a failure there still lets the sensor
                // values be sent.
                GetFanData();
            }
            catch (Exception e2)
            {
                log4net.LogHelper.WriteInfo("获取fan转速出现异常..." + e2.ToString());
            }

            var vm = MainWindowVM.Instance;
            vm.UpdateSensors();
            try
            {
                // A null or empty power string counts as 0, and the sum of CPU and GPU power
                // becomes the eighth value sent.
                param1 = Convert.ToDouble(string.IsNullOrEmpty(vm.CpuPower.Value) ? "0" : vm.CpuPower.Value);
                param2 = Convert.ToDouble(string.IsNullOrEmpty(vm.GpuPower.Value) ? "0" : vm.GpuPower.Value);

                // Scaling example: CpuTemperature "45.3" times 10 gives 453, and CpuVoltage "1.2"
                // times 1000 gives 1200. Convert.ToInt32 rounds, while the (int) casts truncate.
                // MemoryTotal "16" with MemoryUsage "25" gives 4 used and 12 free. A null value
                // without a ?? fallback makes double.Parse throw, so nothing is sent and the catch
                // below logs it.
                byte[] array = SendSensorData(
                    (int)(double.Parse(vm.CpuTemperature.Value) * 10.0),
                    (int)(double.Parse(vm.CpuUsage.Value) * 10.0),
                    (int)(double.Parse(vm.CpuTemperature.Value) * 10.0),
                    Convert.ToInt32(double.Parse(vm.CpuVoltage.Value ?? "0") * 1000.0),
                    (int)(double.Parse(vm.CpuClock.Value ?? "0") * 10.0),
                    (int)(double.Parse(vm.GpuTemperature.Value) * 10.0),
                    (int)double.Parse(vm.GpuUsage.Value ?? "0"),
                    (int)double.Parse((param1 + param2).ToString()),
                    (int)double.Parse(vm.GpuClock.Value),
                    (int)double.Parse(vm.GpuMemoryClock.Value),
                    (int)double.Parse(vm.GpuMemoryUsage.Value),
                    (int)double.Parse(vm.MotherboardTemperature.Value),
                    (int)double.Parse(vm.DiskTemperature.Value ?? "0"),
                    0,
                    0,
                    (int)double.Parse(vm.GpuMemoryUsage.Value ?? "0"),
                    (int)double.Parse(vm.DiskUsage.Value ?? "0"),
                    (int)double.Parse(vm.NetworkUpload.Value ?? "0"),
                    (int)double.Parse(vm.NetworkDownload.Value ?? "0"),
                    (int)double.Parse(vm.CpuPower.Value ?? "0"),
                    (int)double.Parse(vm.Fan1Speed.Value ?? "0"),
                    (int)double.Parse(vm.PumpSpeed.Value ?? "0"),
                    (int)double.Parse(vm.MemoryTotal.Value ?? "0"),
                    (int)double.Parse((double.Parse(vm.MemoryTotal.Value) * (double.Parse(vm.MemoryUsage.Value) / 100.0)).ToString()),
                    (int)double.Parse((double.Parse(vm.MemoryTotal.Value) * (1.0 - double.Parse(vm.MemoryUsage.Value) / 100.0)).ToString()),
                    (int)double.Parse(vm.MemoryUsage.Value ?? "0"),
                    (int)double.Parse(vm.MemoryClock.Value ?? "0"),
                    (int)double.Parse(vm.MemoryTemperature.Value ?? "0"),
                    (int)double.Parse(vm.GpuPower.Value ?? "0"));

                // A null reply leaves IsConnection unchanged.
                if (array != null)
                {
                    // Any first byte other than 222 marks the link connected at once. Each 222
                    // reply increments cak8FZfZS, and the seventh one since the last reset clears
                    // IsConnection and resets the counter.
                    if (array[0] != 222)
                    {
                        IsConnection = true;
                    }
                    else
                    {
                        cak8FZfZS++;
                        if (cak8FZfZS > 6)
                        {
                            IsConnection = false;
                            cak8FZfZS = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log4net.LogHelper.WriteInfo("搜索串口异常..." + ex.ToString());
                // Only exception text containing "ORA-00001:" clears IsConnection; all other
                // exceptions are only logged.
                if (ex.ToString().Contains("ORA-00001:"))
                {
                    IsConnection = false;
                }
            }
        }

        /// <summary>
        /// A reading of zero or less counts as a miss. Fan 1 tries ReadFanSpeed(1), then
        /// ReadFanSpeedBackup(2), then ReadFanSpeedFallback(2). Fan 2 tries the same readers with
        /// channels 2, 1 and 1.
        /// </summary>
        public void GetFanData()
        {
            int num2 = 0;
            int num3 = 0;

            num2 = ReadFanSpeed(1);
            num3 = ReadFanSpeed(2);

            if (num2 <= 0)
            {
                num2 = ReadFanSpeedBackup(2);
            }

            if (num3 <= 0)
            {
                num3 = ReadFanSpeedBackup(1);
            }

            if (num2 <= 0)
            {
                num2 = ReadFanSpeedFallback(2);
            }

            if (num3 <= 0)
            {
                num3 = ReadFanSpeedFallback(1);
            }

            // If every reader misses, the last value read is stored anyway.
            MainWindowVM.Instance.Fan1Speed.Value = num2.ToString();
            MainWindowVM.Instance.Fan2Speed.Value = num3.ToString();
        }
    }
}
