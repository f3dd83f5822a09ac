using System;
using Microsoft.Research.DynamicDataDisplay.Common;
using System.Windows;
using System.Runtime.CompilerServices;

namespace SoldeRo.Base
{
    public partial class CpuTemperature : RingArray<TemperaturePoint>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CpuTemperature()
        {
            CpuTemperature.InitializeRuntime();
            // Reads the curve length once per process from saved settings; a later change to the
            // setting does not reach this class until restart.
            CpuTemperature.curveTime = CpuTemperature.ToInt32(CpuTemperature.GetCurveTimeSetting());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            SoldeRo.Runtime.RuntimeInitializer.Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnTrue()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnFalse()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurveTimeSetting()
        {
            return XmlHelper.GetCurveTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ToInt32(object value)
        {
            // The setting must be a string holding a whole number; other text throws and fails the
            // type initializer, while a null string yields 0.
            return Convert.ToInt32((string)value);
        }
    }
}
