/*
 * Initializes the static state of a TemperaturePoint ring buffer. It calls the shared runtime
 * initializer first, then reads the curve time setting and converts it to an int stored in
 * curveTime.
 */
using System;
using Microsoft.Research.DynamicDataDisplay.Common;
using System.Windows;

namespace SoldeRo.Base
{
    public partial class CpuTemperature : RingArray<TemperaturePoint>
    {
        static CpuTemperature()
        {
            CpuTemperature.InitializeRuntime();
            // If this throws, for example on text like "abc", the type cannot initialize and every
            // later use of the type fails with TypeInitializationException.
            CpuTemperature.curveTime = CpuTemperature.ToInt32(CpuTemperature.GetCurveTimeSetting());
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
        /// A null setting converts to 0, and "45" converts to 45.
        /// </summary>
        internal static int ToInt32(object value)
        {
            return Convert.ToInt32((string)value);
        }
    }
}
