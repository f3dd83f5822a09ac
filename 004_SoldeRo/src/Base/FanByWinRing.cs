/*
 * Reads fan speeds, a chip ID and a CPU temperature through port and register access on a shared
 * static Ols object. Initialize must run first because it creates that object, which every other
 * method uses. InitSuperIO and InitEc then set up two index/data port pairs, 46/47 and 78/79.
 * InitEc also works out the EC port fields that the GetFan*Rpm methods read from, so it must run
 * before them. Each fan reading is a 16-bit or 8-bit tach count that is turned into RPM.
 */
using System;
namespace SoldeRo.Base
{
	public class FanByWinRing
	{
		/// <summary>
		/// Static, so every instance shares one Ols object, and a later Initialize call replaces it
		/// for all of them.
		/// </summary>
		private static Ols ols;
		public static ushort ec_addr_port;
		public static ushort ec_data_port;
		public static ushort ec_addr_port11;
		public static ushort ec_data_port11;
		private static byte sioIndexPort = 46;
		private static byte sioDataPort = 47;
		/// <summary>
		/// Returns true only when GetStatus reports 0. Callers should stop if it returns false.
		/// </summary>
		public bool Initialize()
		{
			ols = new Ols();
			return ols.GetStatus() == 0u;
		}
		public void SIOOpenConfig()
		{
			ols.WriteIoPortByte(sioIndexPort, 135);
			ols.WriteIoPortByte(sioIndexPort, 1);
			ols.WriteIoPortByte(sioIndexPort, 85);
			ols.WriteIoPortByte(sioIndexPort, 85);
		}
		public void SIOCloseConfig()
		{
			ols.WriteIoPortByte(sioIndexPort, 2);
			ols.WriteIoPortByte(sioDataPort, 2);
		}
		public void SIOWriteData(byte SIOIndex, byte SIOData)
		{
			ols.WriteIoPortByte(sioIndexPort, SIOIndex);
			ols.WriteIoPortByte(sioDataPort, SIOData);
		}
		public byte SIOReadData(byte SIOIndex)
		{
			ols.WriteIoPortByte(sioIndexPort, SIOIndex);
			return ols.ReadIoPortByte(sioDataPort);
		}
		/// <summary>
		/// Reads the low byte before the high byte through hwm_indexPort and the port after it. For
		/// example, a count of 675 gives 1350000 / (2 * 675) = 1000. A count of 0 or 65535 returns
		/// 0 rather than dividing.
		/// </summary>
		public int GetAndUpdateFanSpeed(ushort hwm_indexPort, byte offset_HSB, byte offset_LSB)
		{
			byte divisor = 2;
			ols.WriteIoPortByte(hwm_indexPort, offset_LSB);
			int count = ols.ReadIoPortByte((ushort)(hwm_indexPort + 1));
			ols.WriteIoPortByte(hwm_indexPort, offset_HSB);
			count |= ols.ReadIoPortByte((ushort)(hwm_indexPort + 1)) << 8;
			if (count == 65535 || count == 0)
			{
				return 0;
			}
			return 1350000 / (divisor * count);
		}
		/// <summary>
		/// Sends the same five-byte sequence to the index port of each pair: port 46 here is
		/// sioIndexPort, and port 78 is the second pair's index port.
		/// </summary>
		public void InitSuperIO()
		{
			ols.WriteIoPortByte(46, 135);
			ols.WriteIoPortByte(46, 135);
			ols.WriteIoPortByte(46, 1);
			ols.WriteIoPortByte(46, 85);
			ols.WriteIoPortByte(46, 85);
			ols.WriteIoPortByte(78, 135);
			ols.WriteIoPortByte(78, 135);
			ols.WriteIoPortByte(78, 1);
			ols.WriteIoPortByte(78, 85);
			ols.WriteIoPortByte(78, 85);
		}
		/// <summary>
		/// Treats register as the high byte and register+1 as the low byte, the reverse of the
		/// order in GetAndUpdateFanSpeed.
		/// </summary>
		private static int ReadPrimarySioWord(byte register)
		{
			ols.WriteIoPortByte(46, register);
			int value = ols.ReadIoPortByte(47) << 8;
			ols.WriteIoPortByte(46, (byte)(register + 1));
			return value | ols.ReadIoPortByte(47);
		}
		private static int ReadSecondarySioWord(byte register)
		{
			ols.WriteIoPortByte(78, register);
			int value = ols.ReadIoPortByte(79) << 8;
			ols.WriteIoPortByte(78, (byte)(register + 1));
			return value | ols.ReadIoPortByte(79);
		}
		/// <summary>
		/// Converts the ID to lowercase hex without padding, so 0x0ABC becomes "abc".
		/// </summary>
		public string GetChipName()
		{
			ushort chipId = (ushort)ReadPrimarySioWord(32);
			Console.WriteLine("" + Convert.ToString(chipId, 16));
			return "" + Convert.ToString(chipId, 16);
		}
		/// <summary>
		/// Writes index 7 = 4 and then index 48 = 1 on both port pairs, then takes the base address
		/// only from the primary pair. For example, a base of 0x0A30 gives an address port of
		/// 0x0A35 and a data port of 0x0A36. The fields ending in 11 get the same two ports.
		/// </summary>
		public void InitEc()
		{
			ols.WriteIoPortByte(46, 7);
			ols.WriteIoPortByte(47, 4);
			ols.WriteIoPortByte(46, 48);
			ols.WriteIoPortByte(47, 1);
			ols.WriteIoPortByte(78, 7);
			ols.WriteIoPortByte(79, 4);
			ols.WriteIoPortByte(78, 48);
			ols.WriteIoPortByte(79, 1);
			ushort ecBase = (ushort)ReadPrimarySioWord(96);
			Console.WriteLine("" + Convert.ToString(ecBase, 16));
			ec_addr_port = (ushort)(ecBase + 5);
			ec_data_port = (ushort)(ecBase + 6);
			ec_addr_port11 = (ushort)(ecBase + 5);
			ec_data_port11 = (ushort)(ecBase + 6);
			Console.WriteLine("" + Convert.ToString(ec_addr_port, 16) + "" + Convert.ToString(ec_data_port, 16));
			ols.WriteIoPortByte(ec_addr_port, 12);
			ols.WriteIoPortByte(ec_data_port, 0);
			ols.WriteIoPortByte(ec_addr_port11, 19);
			ols.WriteIoPortByte(ec_data_port11, 11);
		}
		/// <summary>
		/// Takes bits 16–23 of eax from each MSR and subtracts the second from the first. For
		/// example, 100 - 40 returns 60.
		/// </summary>
		public int CpuTemp()
		{
			uint eax = uint.MinValue;
			uint edx = 0u;
			ols.Rdmsr(418u, ref eax, ref edx);
			uint tjMax = (eax & 0xFF0000) >> 16;
			ols.Rdmsr(412u, ref eax, ref edx);
			uint readout = eax;
			readout &= 0xFF0000;
			readout >>= 16;
			return (int)(tjMax - readout);
		}
		/// <summary>
		/// Combines register 24 (high) with register 13 (low). For example, a count of 675 gives
		/// 1350000 / 1350 = 1000 RPM.
		/// </summary>
		public int GetFanRpm()
		{
			ols.WriteIoPortByte(ec_addr_port, 13);
			byte low = ols.ReadIoPortByte(ec_data_port);
			ols.WriteIoPortByte(ec_addr_port, 24);
			int count = ols.ReadIoPortByte(ec_data_port) << 8 | low;
			if (count == 0)
			{
				return 0;
			}
			return (int)(1.35 * Math.Pow(10.0, 6.0) / (count * 2));
		}
		public int GetFan2Rpm()
		{
			ols.WriteIoPortByte(ec_addr_port, 14);
			byte low = ols.ReadIoPortByte(ec_data_port);
			ols.WriteIoPortByte(ec_addr_port, 25);
			int count = ols.ReadIoPortByte(ec_data_port) << 8 | low;
			if (count == 0)
			{
				return 0;
			}
			return (int)(1.35 * Math.Pow(10.0, 6.0) / (count * 2));
		}
		public int GetFan3Rpm()
		{
			ols.WriteIoPortByte(ec_addr_port, 15);
			byte low = ols.ReadIoPortByte(ec_data_port);
			ols.WriteIoPortByte(ec_addr_port, 26);
			int count = ols.ReadIoPortByte(ec_data_port) << 8 | low;
			if (count == 0)
			{
				return 0;
			}
			return (int)(1.35 * Math.Pow(10.0, 6.0) / (count * 2));
		}
		/// <summary>
		/// Uses only one byte, so the count is at most 255, which gives a result of at least 2647
		/// RPM.
		/// </summary>
		public int GetFanRpm11()
		{
			ols.WriteIoPortByte(ec_addr_port11, 25);
			byte count = ols.ReadIoPortByte(ec_data_port11);
			if (count == 0)
			{
				return 0;
			}
			return (int)(1.35 * Math.Pow(10.0, 6.0) / (count * 2));
		}
		/// <summary>
		/// Reads the same registers, 13 and 24, as GetFanRpm, so it returns the same value.
		/// </summary>
		public int GetSysFanRpm()
		{
			ols.WriteIoPortByte(ec_addr_port, 13);
			byte low = ols.ReadIoPortByte(ec_data_port);
			ols.WriteIoPortByte(ec_addr_port, 24);
			int count = ols.ReadIoPortByte(ec_data_port) << 8 | low;
			if (count == 0)
			{
				return 0;
			}
			return (int)(1.35 * Math.Pow(10.0, 6.0) / (count * 2));
		}
	}
}
