/*
 * Keeps one static integer, from XmlHelper.GetCurveTime, alongside this temperature-point ring
 * array.
 */
using Microsoft.Research.DynamicDataDisplay.Common;

namespace SoldeRo.Base
{
    public partial class CpuTemperature : RingArray<TemperaturePoint>
    {
        /// <summary>
        /// Converted once at type initialization; a conversion exception appears as a
        /// TypeInitializationException.
        /// </summary>
        private static int TemperatureCurveTime =
            System.Convert.ToInt32(XmlHelper.GetCurveTime());
        
    }
}
