/*
 * Builds and logs frame bytes: it sums a byte range into an 8-bit checksum, pads a byte list with
 * a repeated value, and formats bytes as space-separated hex text.
 */
using System.Collections.Generic;
using System.Text;

namespace Base
{
    /// <summary>
    /// 帧数据处理：校验和、补齐、日志用的十六进制文本
    /// </summary>
    public static class DataHandle
    {
        /// <summary>
        /// 校验和：从 start 开始 count 个字节相加，取低 8 位
        /// </summary>
        public static byte CheckSum(byte[] data, int count, int start)
        {
            int sum = 0;
            // start + count must not pass data.Length or indexing throws; count 0 returns 0.
            for (int i = start; i < start + count; i++)
            {
                sum += data[i];
            }
            // Only the low 8 bits are kept, e.g. 0xAA + 0x60 = 0x10A gives 0x0A.
            return (byte)(sum & 0xFF);
        }

        /// <summary>
        /// 在列表末尾追加 count 个 value（补齐定长字段）
        /// </summary>
        public static void List_Add(List<byte> list, byte value, int count)
        {
            for (int i = 0; i < count; i++)
            {
                list.Add(value);
            }
        }

        /// <summary>
        /// 字节数组转为十六进制文本，如 "AA F5 04 00"
        /// </summary>
        public static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in data)
            {
                sb.Append(b.ToString("X2")).Append(' ');
            }
            // TrimEnd drops the last space; an empty array gives an empty string.
            return sb.ToString().TrimEnd();
        }
    }
}
