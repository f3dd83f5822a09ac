/*
 * Performs the same port-I/O sequence as the NCT6102D helper, reading two 16-bit values from a
 * Super I/O hardware monitor. Here the register pairs are 0xC0/0xC1 and 0xC2/0xC3 in bank 4, and
 * _ols is released before DateType is examined. Because _ols is declared as object, each helper
 * casts it to Base.Ols before use. Every helper therefore depends on InitializeOls having stored
 * an instance first.
 */
using System.Linq;
using LibreHardwareMonitor.Hardware;

namespace SoldeRo.Base
{
    internal class WinRingHelperNCT6771F
    {
        /// <summary>
        /// Typed object, so every use casts it to Base.Ols; it holds the instance from the latest
        /// InitializeOls call.
        /// </summary>
        private static object _ols;
        private static ushort _sioConfigPort = 0x2E;
        private static ushort _sioDataPort = 0x2F;

        /// <summary>
        /// 获取电压和电流值
        /// </summary>
        /// <param name="DateType">1电压 2电流</param>
        /// <returns></returns>
        public static int GetDate(int DateType)
        {
            // A nonzero status returns 0 before any port is touched.
            if (!InitializeOls())
            {
                return 0;
            }


            SIOOpenConfig();

            _SIOWriteData(0x07, 0x0B);

            // The high byte comes from 0x60 and the low byte from 0x61; e.g. 0x02 and 0x90 give
            // 0x0290, so monitor access goes through ports 0x0295 and 0x0296.
            var wHWMIOBase = (ushort)((ushort)SIOReadData(0x61) | (ushort)((ushort)SIOReadData(0x60) << 8));

            SIOCloseConfig();

            // Bank 4 is selected via register 0x4E; A is read from 0xC0 (high) and 0xC1 (low), B
            // from 0xC2 (high) and 0xC3 (low).
            var A = GetAndUpdateFanSpeed((ushort)(wHWMIOBase + 5), 0x04, 0xC0, 0xC1);
            var B = GetAndUpdateFanSpeed((ushort)(wHWMIOBase + 5), 0x04, 0xC2, 0xC3);

            // The driver is released here, so the selection below works only on the already-read A
            // and B.
            DeinitializeOls();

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
                DateType = 0;
            }


            return DateType;
        }


        /// <summary>
        /// Each call creates a new Ols and overwrites _ols; a status of 0 means port access can
        /// proceed.
        /// </summary>
        public static bool InitializeOls()
        {
            _ols = new Base.Ols();
            var status = ((Base.Ols)_ols).GetStatus();
            return status == 0u;
        }

        public static void DeinitializeOls()
        {
            ((Base.Ols)_ols).DeinitializeOls();
        }

        public static void SIOOpenConfig()
        {
            ((Base.Ols)_ols).WriteIoPortByte(_sioConfigPort, 0x87);
            ((Base.Ols)_ols).WriteIoPortByte(_sioConfigPort, 0x87);
        }

        public static void SIOCloseConfig()
        {
            ((Base.Ols)_ols).WriteIoPortByte(_sioConfigPort, 0xAA);
        }

        private static void _SIOWriteData(byte SIOIndex, byte data)
        {
            ((Base.Ols)_ols).WriteIoPortByte(_sioConfigPort, SIOIndex);
            ((Base.Ols)_ols).WriteIoPortByte(_sioDataPort, data);
        }

        public static byte SIOReadData(byte SIOIndex)
        {
            ((Base.Ols)_ols).WriteIoPortByte(_sioConfigPort, SIOIndex);
            return ((Base.Ols)_ols).ReadIoPortByte(_sioDataPort);
        }

        /// <summary>
        /// Example: a low byte of 0x34 and a high byte of 0x12 give 0x1234, i.e. 4660.
        /// </summary>
        public static int GetAndUpdateFanSpeed(ushort hwm_indexPort, byte BankNo, byte offset_HSB, byte offset_LSB)
        {
            int value;
            //select fan speed reading register bank
            ((Base.Ols)_ols).WriteIoPortByte(hwm_indexPort, 0x4E);
            ((Base.Ols)_ols).WriteIoPortByte((ushort)(hwm_indexPort + 1), BankNo);

            // Read fan speed from register LSB, HSB
            ((Base.Ols)_ols).WriteIoPortByte(hwm_indexPort, offset_LSB);
            value = ((Base.Ols)_ols).ReadIoPortByte((ushort)(hwm_indexPort + 1));
            ((Base.Ols)_ols).WriteIoPortByte(hwm_indexPort, offset_HSB);
            value |= ((Base.Ols)_ols).ReadIoPortByte((ushort)(hwm_indexPort + 1)) << 8;
            // Both bytes reading 0xFF give 65535, which is returned as 0.
            if (value == 65535)
            {
                return 0;
            }

            return value;
        }
    }
}
