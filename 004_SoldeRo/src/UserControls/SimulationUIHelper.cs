/*
 * Fills a DisplayDataItem for one chosen ShowType from the live values in App.shareData.
 * SetDisplayData maps each enum member to an agreement number, a data string, a name, a unit and a
 * scale factor. It then passes them to SetItem, which writes the fields and derives an integer
 * DeviceData by scaling the parsed data. The whole chain is static, so callers only need an item
 * to fill and a ShowType.
 */
using System.Windows;
using SoldeRo.Base;
using SoldeRo.Model;


namespace SoldeRo.UserControls
{
    public class SimulationUIHelper
    {
        /// <summary>
        /// Every member except NONE has a branch in SetDisplayData. NONE, or any value with no
        /// branch, leaves the item untouched.
        /// </summary>
        public enum ShowType
        {
            CPU温度,
            CPU使用率,
            CPU频率,
            CPU电压,
            CPU功耗,
            CPU风扇转速,
            GPU温度,
            GPU使用率,
            GPU频率,
            GPU电压,
            GPU功耗,
            CPU型号,
            NONE,
        }
        /// <summary>
        /// Each branch uses the shared value when it has text. If that value is null, empty or
        /// whitespace, it uses XNum.GetXianshi(2050) instead, so SetItem always receives a string
        /// from one of the two.
        /// </summary>
        public static void SetDisplayData(DisplayDataItem item, ShowType showType)
        {
            if (showType == ShowType.CPU温度)
            {
                if (App.mainModelData.Temperature == 1)
                    SetItem(item, 2, string.IsNullOrWhiteSpace(App.shareData.CpuWenDu.DataValue) ? XNum.GetXianshi(2050) : App.shareData.CpuWenDu.DataValue, XNum.GetXianshi(13674), XNum.GetXianshi(13684), 10);
                else
                    SetItem(item, 2, string.IsNullOrWhiteSpace(App.shareData.CpuWenDu.DataValue) ? XNum.GetXianshi(2050) : App.shareData.CpuWenDu.DataValue, XNum.GetXianshi(13674), XNum.GetXianshi(13684), 10);
            }
            else if (showType == ShowType.CPU使用率)
            {
                // CPU readings use factors of 10, 1 or 1000, while every GPU reading uses 1. The
                // same text can therefore give a different DeviceData depending on its source.
                SetItem(item, 5, string.IsNullOrWhiteSpace(App.shareData.CpuFuZai.DataValue) ? XNum.GetXianshi(2050) : App.shareData.CpuFuZai.DataValue, XNum.GetXianshi(13674), XNum.GetXianshi(3422), 10);
            }
            else if (showType == ShowType.CPU频率)
            {
                SetItem(item, 7, string.IsNullOrWhiteSpace(App.shareData.CpuSpeed.DataValue) ? XNum.GetXianshi(2050) : App.shareData.CpuSpeed.DataValue, XNum.GetXianshi(13674), XNum.GetXianshi(13690), 1);
            }
            else if (showType == ShowType.CPU电压)
            {
                // With factor 1000, a voltage of "1.25" becomes DeviceData 1250.
                SetItem(item, 3, string.IsNullOrWhiteSpace(App.shareData.CpuVoltage.DataValue) ? XNum.GetXianshi(2050) : App.shareData.CpuVoltage.DataValue, XNum.GetXianshi(13674), XNum.GetXianshi(3538), 1000);
            }
            else if (showType == ShowType.CPU功耗)
            {
                SetItem(item, 4, string.IsNullOrWhiteSpace(App.shareData.CpuPower.DataValue) ? XNum.GetXianshi(2050) : App.shareData.CpuPower.DataValue, XNum.GetXianshi(13674), XNum.GetXianshi(3466), 10);
            }
            else if (showType == ShowType.CPU风扇转速)
            {
                SetItem(item, 17, string.IsNullOrWhiteSpace(App.shareData.CpuFszs.DataValue) ? XNum.GetXianshi(2050) : App.shareData.CpuFszs.DataValue, XNum.GetXianshi(13674), XNum.GetXianshi(3396), 1);
            }
            else if (showType == ShowType.GPU温度)
            {
                if (App.mainModelData.Temperature == 1)
                    SetItem(item, 13, string.IsNullOrWhiteSpace(App.shareData.GpuWenDu.DataValue) ? XNum.GetXianshi(2050) : App.shareData.GpuWenDu.DataValue, XNum.GetXianshi(13700), XNum.GetXianshi(13684), 1);
                else
                    SetItem(item, 13, string.IsNullOrWhiteSpace(App.shareData.GpuWenDu.DataValue) ? XNum.GetXianshi(2050) : App.shareData.GpuWenDu.DataValue, XNum.GetXianshi(13700), XNum.GetXianshi(13684), 1);
            }
            else if (showType == ShowType.GPU使用率)
            {
                SetItem(item, 14, string.IsNullOrWhiteSpace(App.shareData.GpuFuZai.DataValue) ? XNum.GetXianshi(2050) : App.shareData.GpuFuZai.DataValue, XNum.GetXianshi(13700), XNum.GetXianshi(3422), 1);
            }
            else if (showType == ShowType.GPU频率)
            {
                SetItem(item, 15, string.IsNullOrWhiteSpace(App.shareData.GpuSpeed.DataValue) ? XNum.GetXianshi(2050) : App.shareData.GpuSpeed.DataValue, XNum.GetXianshi(13700), XNum.GetXianshi(13690), 1);
            }
            else if (showType == ShowType.GPU电压)
            {
                SetItem(item, 20, string.IsNullOrWhiteSpace(App.shareData.GpuVoltage.DataValue) ? XNum.GetXianshi(2050) : App.shareData.GpuVoltage.DataValue, XNum.GetXianshi(13700), XNum.GetXianshi(3538), 1);
            }
            else if (showType == ShowType.GPU功耗)
            {
                SetItem(item, 21, string.IsNullOrWhiteSpace(App.shareData.GpuPower.DataValue) ? XNum.GetXianshi(2050) : App.shareData.GpuPower.DataValue, XNum.GetXianshi(13700), XNum.GetXianshi(3466), 1);
            }
            else if (showType == ShowType.CPU型号)
            {
                // Here the shared CpuType value goes into the unit field. The data field always
                // gets the fallback text, so the model string is never parsed as a number.
                SetItem(item, 18, XNum.GetXianshi(2050), XNum.GetXianshi(13674), App.shareData.CpuType.DataValue, 1);
            }
        }

        /// <summary>
        /// Fields are assigned in order, and DeviceData is computed from item.Data after Data is
        /// set. double.Parse throws on text that is not a number. In that case AgreementNumber and
        /// Data have already changed, but DeviceData, Name and Unit keep their old values.
        /// </summary>
        private static void SetItem(DisplayDataItem item, int agreementNumber, string data, string name, string unit, int factor)
        {
            item.AgreementNumber = agreementNumber;
            item.Data = data;
            // The cast truncates toward zero. For example, "12.34" times 10 is about 123.4, which
            // becomes 123. A null Data gives DeviceData 0 instead of a parse.
            if (item.Data != null)
                item.DeviceData = (int)(double.Parse(item.Data) * factor);
            else
                item.DeviceData = 0;
            item.Name = name;
            item.Unit = unit;
        }
    }
}
