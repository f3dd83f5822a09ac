/*
 * Gives this ring array of temperature points one static integer setting.
 */
using Microsoft.Research.DynamicDataDisplay.Common;

namespace SoldeRo.Base
{
    public partial class CpuHXTemperature : RingArray<TemperaturePoint>
    {
        /// <summary>
        /// Read once when the type initializes; if Convert.ToInt32 throws, the error surfaces as a
        /// TypeInitializationException.
        /// </summary>
        private static int HXCurveTime =
            System.Convert.ToInt32(XmlHelper.GetCurveTime());
    }
}
