/*
 * Sets up the static state of a ring buffer of TemperaturePoint samples. The first time the type
 * is used, it runs the runtime initializer and then parses the curve time setting into the static
 * curveTime.
 */
using System;
using Microsoft.Research.DynamicDataDisplay.Common;
using System.Windows;

namespace SoldeRo.Base
{
    public partial class CpuHXTemperature : RingArray<TemperaturePoint>
    {
        static CpuHXTemperature()
        {
            // This runs before the setting is read. If either step throws, the caller sees a
            // TypeInitializationException on first use of the type.
            CpuHXTemperature.InitializeRuntime();
            CpuHXTemperature.curveTime = CpuHXTemperature.ToInt32(CpuHXTemperature.GetCurveTimeSetting());
        }

        internal static void InitializeRuntime()
        {
            SoldeRo.Runtime.RuntimeInitializer.Initialize();
        }

        internal static bool ReturnTrue()
        {
            return true;
        }

        internal static bool ReturnFalse()
        {
            return false;
        }

        internal static object GetCurveTimeSetting()
        {
            return XmlHelper.GetCurveTime();
        }

        /// <summary>
        /// The value is cast to string before parsing. A non-string throws InvalidCastException,
        /// null yields 0, and "30" yields 30.
        /// </summary>
        internal static int ToInt32(object value)
        {
            return Convert.ToInt32((string)value);
        }
    }
}
