
/*
 * Same sequence as the it8613 variant, reading counters at register pairs 13/24 and 14/25 instead.
 * GetDate opens ports 46/47 and selects 4 at index 7. It takes the base from indexes 96 (high) and
 * 97 (low), then closes. It reads both counters through base+5 and base+6 and releases Ols before
 * choosing the result. State is static and shared across calls.
 */
namespace SoldeRo.Base
{
	public class WinRingHelperite8786
	{
		private static Ols ols;

		private static ushort indexPort;

		private static ushort dataPort;

		public static int GetDate(int DateType)
		{
			if (!InitializeOls())
			{
				// A failed start returns 0, indistinguishable from an unread channel.
				return 0;
			}
			SIOOpenConfig();
			SIOWriteData(7, 4);
			// Example: 96 reads 0x02 and 97 reads 0x90, giving base 0x0290, so counters are read
			// through 0x0295/0x0296.
			ushort num = (ushort)(SIOReadData(97) | (ushort)(SIOReadData(96) << 8));
			SIOCloseConfig();
			int num2 = GetAndUpdateFanSpeed((ushort)(num + 5), 24, 13);
			int num3 = GetAndUpdateFanSpeed((ushort)(num + 5), 25, 14);
			DeinitializeOls();
			// Only 1 and 2 select a channel; every other DateType yields 0.
			if (DateType == 1)
			{
				DateType = num2;
			}
			else if (DateType == 2)
			{
				DateType = num3;
			}
			else
			{
				DateType = 0;
			}
			return DateType;
		}

		public static bool InitializeOls()
		{
			ols = new Ols();
			return ols.GetStatus() == 0;
		}

		public static void DeinitializeOls()
		{
			ols.DeinitializeOls();
		}

		public static void SIOOpenConfig()
		{
			ols.WriteIoPortByte(indexPort, 135);
			ols.WriteIoPortByte(indexPort, 1);
			ols.WriteIoPortByte(indexPort, 85);
			ols.WriteIoPortByte(indexPort, 85);
		}

		public static void SIOCloseConfig()
		{
			ols.WriteIoPortByte(indexPort, 2);
			ols.WriteIoPortByte(dataPort, 2);
		}

		private static void SIOWriteData(byte index, byte value)
		{
			ols.WriteIoPortByte(indexPort, index);
			ols.WriteIoPortByte(dataPort, value);
		}

		public static byte SIOReadData(byte SIOIndex)
		{
			ols.WriteIoPortByte(indexPort, SIOIndex);
			return ols.ReadIoPortByte(dataPort);
		}

		public static int GetAndUpdateFanSpeed(ushort hwm_indexPort, byte offset_HSB, byte offset_LSB)
		{
			// The low byte is read before the high byte, through the port one above the index
			// port.
			ols.WriteIoPortByte(hwm_indexPort, offset_LSB);
			int num = ols.ReadIoPortByte((ushort)(hwm_indexPort + 1));
			ols.WriteIoPortByte(hwm_indexPort, offset_HSB);
			num |= ols.ReadIoPortByte((ushort)(hwm_indexPort + 1)) << 8;
			// Counts of 0 or 65535 return 0, which also avoids dividing by zero.
			if (num == 0 || num == 65535)
			{
				return 0;
			}
			byte divisor = 2;
			// Example: a count of 1350 gives 1350000 / 2700 = 500.
			return 1350000 / (divisor * num);
		}

		static WinRingHelperite8786()
		{
			indexPort = 46;
			dataPort = 47;
		}
	}
}
