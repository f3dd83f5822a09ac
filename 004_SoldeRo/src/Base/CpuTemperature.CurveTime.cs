/*
 * Supplies CurveTime for the temperature buffer from XmlHelper; the field is public and not
 * readonly, so later assignments replace the loaded value.
 */
using Microsoft.Research.DynamicDataDisplay.Common;
using System;

namespace SoldeRo.Base
{
    /// <summary>
    /// 温度采样缓冲区
    /// </summary>
    public partial class CpuTemperature : RingArray<TemperaturePoint>
    {
        public static int CurveTime = Convert.ToInt32(XmlHelper.GetCurveTime());
    }
}
