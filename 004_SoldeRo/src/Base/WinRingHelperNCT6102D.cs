/*
 * Reads two 16-bit values from a Super I/O chip's hardware-monitor registers through port I/O
 * performed by an Ols instance. GetDate creates the shared static _ols and opens configuration
 * access on ports 0x2E/0x2F. It selects a device, reads the monitor base address from indexes 0x60
 * and 0x61, and closes configuration access. It then reads two register pairs in bank 0 through
 * ports base+5 and base+6 and releases _ols. Every port helper uses _ols, so InitializeOls must
 * run before any of them.
 */
using System.Linq;
using LibreHardwareMonitor.Hardware;

namespace SoldeRo.Base
{
    public class WinRingHelperNCT6102D
    {
        /// <summary>
        /// Shared by every static method; it holds the instance created by the most recent
        /// InitializeOls call.
        /// </summary>
        private static Ols _ols;
        private static ushort _sioConfigPort = 0x2E;
        private static ushort _sioDataPort = 0x2F;

        /// <summary>
        /// 获取电压和电流值
        /// </summary>
        /// <param name="DateType">1电压 2电流</param>
        /// <returns></returns>
        public static int GetDate(int DateType)
        {
            // A nonzero Ols status returns 0 before any port access, so 0 comes back both for a
            // failed driver and for an unknown DateType.
            if (!InitializeOls())
            {
                return 0;
            }


            SIOOpenConfig();

            _SIOWriteData(0x07, 0x0B);

            // Index 0x60 supplies the high byte and 0x61 the low byte; e.g. 0x02 and 0x90 give
            // base 0x0290, so the index port is 0x0295 and the data port 0x0296.
            ushort wHWMIOBase = (ushort)((ushort)SIOReadData(0x61) | (ushort)((ushort)SIOReadData(0x60) << 8));

            SIOCloseConfig();

            // Both pairs are read whatever DateType asks for: A from registers 0x30/0x31 and B
            // from 0x32/0x33, both in bank 0.
            int A = GetAndUpdateFanSpeed((ushort)(wHWMIOBase + 5), 0, 0x30, 0x31);
            int B = GetAndUpdateFanSpeed((ushort)(wHWMIOBase + 5), 0, 0x32, 0x33);

            if (DateType == 1)
            {
                DateType = A;
            }
            else if (DateType == 2)
            {
                DateType = B;
            }
            else
            {
                // Any DateType other than 1 or 2 yields 0, although the reads have already been
                // done.
                DateType = 0;
            }

            _ols.DeinitializeOls();

            return DateType;
        }


        public static bool InitializeOls()
        {
            _ols = new Ols();
            var status = _ols.GetStatus();
            return status == 0u;
        }

        public static void DeinitializeOls()
        {
            _ols.DeinitializeOls();
        }

        public static void SIOOpenConfig()
        {
            _ols.WriteIoPortByte(_sioConfigPort, 0x87);
            _ols.WriteIoPortByte(_sioConfigPort, 0x87);
        }

        public static void SIOCloseConfig()
        {
            _ols.WriteIoPortByte(_sioConfigPort, 0xAA);
        }

        private static void _SIOWriteData(byte SIOIndex, byte data)
        {
            _ols.WriteIoPortByte(_sioConfigPort, SIOIndex);
            _ols.WriteIoPortByte(_sioDataPort, data);
        }

        public static byte SIOReadData(byte SIOIndex)
        {
            _ols.WriteIoPortByte(_sioConfigPort, SIOIndex);
            return _ols.ReadIoPortByte(_sioDataPort);
        }

        /// <summary>
        /// Writes BankNo to register 0x4E first so the following offsets address that bank, then
        /// reads the low byte before the high byte and combines them as high &lt;&lt; 8 | low.
        /// </summary>
        public static int GetAndUpdateFanSpeed(ushort hwm_indexPort, byte BankNo, byte offset_HSB, byte offset_LSB)
        {
            int value;
            //select fan speed reading register bank
            _ols.WriteIoPortByte(hwm_indexPort, 0x4E);
            _ols.WriteIoPortByte((ushort)(hwm_indexPort + 1), BankNo);

            // Read fan speed from register LSB, HSB
            _ols.WriteIoPortByte(hwm_indexPort, offset_LSB);
            value = _ols.ReadIoPortByte((ushort)(hwm_indexPort + 1));
            _ols.WriteIoPortByte(hwm_indexPort, offset_HSB);
            value |= _ols.ReadIoPortByte((ushort)(hwm_indexPort + 1)) << 8;
            // Both bytes reading 0xFF (65535) are reported as 0.
            if (value == 65535)
            {
                return 0;
            }

            return value;
        }
    }
}
