
/*
 * Reads two 16-bit counters through the Ols port-access object and turns the one chosen by
 * DateType into a speed value. GetDate creates Ols and opens the index/data pair at ports 46/47.
 * It writes 4 to index 7 and reads a base address from indexes 96 (high) and 97 (low), then
 * closes. It then reads the counters through ports base+5 and base+6. All state is static, so
 * overlapping calls would share one ols.
 */
namespace SoldeRo.Base
{
	public class WinRingHelperite8613
	{
		private static Ols ols;

		private static ushort indexPort;

		private static ushort dataPort;

		public static int GetDate(int DateType)
		{
			if (!InitializeOls())
			{
				// A failed start returns 0, the same value as an empty channel.
				return 0;
			}
			SIOOpenConfig();
			SIOWriteData(7, 4);
			// Example: 96 reads 0x0A and 97 reads 0x20, giving base 0x0A20 and counter ports
			// 0x0A25/0x0A26.
			ushort num = (ushort)(SIOReadData(97) | (ushort)(SIOReadData(96) << 8));
			SIOCloseConfig();
			int num2 = GetAndUpdateFanSpeed((ushort)(num + 5), 25, 14);
			int num3 = GetAndUpdateFanSpeed((ushort)(num + 5), 26, 15);
			DeinitializeOls();
			// Both channels are always read; any DateType other than 1 or 2 returns 0.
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
			// The low byte is read first, then the high byte; each value comes from the port just
			// after the index port.
			ols.WriteIoPortByte(hwm_indexPort, offset_LSB);
			int num = ols.ReadIoPortByte((ushort)(hwm_indexPort + 1));
			ols.WriteIoPortByte(hwm_indexPort, offset_HSB);
			num |= ols.ReadIoPortByte((ushort)(hwm_indexPort + 1)) << 8;
			// All-zero or all-one counts mean no reading, and skipping them also prevents division
			// by zero.
			if (num == 0 || num == 65535)
			{
				return 0;
			}
			byte divisor = 2;
			// Example: a count of 1000 gives 1350000 / 2000 = 675, truncated by integer division.
			return 1350000 / (divisor * num);
		}

		static WinRingHelperite8613()
		{
			indexPort = 46;
			dataPort = 47;
		}
	}
}
