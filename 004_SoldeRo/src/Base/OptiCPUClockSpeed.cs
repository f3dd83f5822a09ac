/*
 * Fills a shared data block with model, manufacturer and frequency fields from a 576-byte buffer
 * returned by a native KernelIoControl call. The static `core` and `ClockSpeed` properties read
 * that block. It is filled only when an instance is built through the internal constructor, so
 * until then they return null and 0. Each new instance overwrites the block for every reader.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SoldeRo.Base
{
    public class OptiCPUClockSpeed
    {
        /// <summary>
        /// Parsed form of the 576-byte buffer; each field's byte offset is set in GetData.
        /// </summary>
        private struct OptimusData
        {
            public ushort ModelID;
            public string ModelFullName;
            public ushort ModelVersion;
            public string ManufacturerName;
            public ushort MobileCPUFrequency;
            public string core;
            public string PCBVersion;
            public uint OptimusSize;
            public uint MobileCPUMaxFrequency;
        }

        /// <summary>
        /// Static storage shared by all instances and the static properties; it is written only by
        /// the constructor.
        /// </summary>
        private static OptimusData data;

        public static string core => data.ModelFullName;
        /// <summary>
        /// Divides the raw maximum frequency by one million, so a stored 1500000 gives 1.5.
        /// </summary>
        public static float ClockSpeed => (float)data.MobileCPUMaxFrequency / 1000 / 1000;

        [DllImport("kernel32.dll", EntryPoint = "KernelIoControl")]
        private static extern bool KernelIoControl(
            int dwIoControlCode,
            IntPtr lpInBuffer,
            int nInBufferSize,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4, ArraySubType = UnmanagedType.I1)] byte[] lpOutBuffer,
            int nOutBufferSize,
            ref int lpBytesReturned);


        /// <summary>
        /// Decodes the fixed layout: ushort at 0, 80-byte ASCII text at 2, ushort at 82, 80-byte
        /// text at 84, ushort at 164, two 200-byte texts at 166 and 366, and uints at 568 and 572.
        /// Null padding is stripped from the text fields. A buffer of any other length returns an
        /// all-default struct.
        /// </summary>
        private OptimusData GetData(byte[] b)
        {
            var data = new OptimusData();
            if (b.Length == 576)
            {
                data.ModelID = BitConverter.ToUInt16(b, 0);
                data.ModelFullName = Encoding.ASCII.GetString(b, 2, 80).Replace("\0", "");
                data.ModelVersion = BitConverter.ToUInt16(b, 82);
                data.ManufacturerName = Encoding.ASCII.GetString(b, 84, 80).Replace("\0", "");
                data.MobileCPUFrequency = BitConverter.ToUInt16(b, 164);
                data.core = Encoding.ASCII.GetString(b, 166, 200).Replace("\0", "");
                data.PCBVersion = Encoding.ASCII.GetString(b, 366, 200).Replace("\0", "");
                data.OptimusSize = BitConverter.ToUInt32(b, 568);
                data.MobileCPUMaxFrequency = BitConverter.ToUInt32(b, 572);
            }
            return data;
        }

        internal OptiCPUClockSpeed()
        {
            int ret = 0;
            byte[] bytes = null;
            bytes = new byte[576];
            // The bool result and the returned byte count are not checked, so the buffer is parsed
            // whatever the call reported.
            KernelIoControl(16842852, IntPtr.Zero, 0, bytes, 576, ref ret);
            data = GetData(bytes);
        }
    }
}
