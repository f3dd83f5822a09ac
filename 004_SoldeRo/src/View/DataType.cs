
/*
 * Lists 23 data kinds without explicit numbers, so they run from 0 to 22 in order. For example,
 * CPU温度 is 0 and 星期 is 22.
 */
namespace SoldeRo.View
{
    public enum DataType
    {
        CPU温度,
        CPU频率,
        CPU使用率,
        CPU电压,
        CPU功耗,
        GPU温度,
        GPU使用率,
        GPU频率,
        RAM容量,
        RAM已用,
        RAM可用,
        RAM使用率,
        CPU风扇转速,
        HDD温度,
        HDD容量,
        HDD已用,
        HDD可用,
        HDD使用率,
        LAN上传速度,
        LAN下载速度,
        时间,
        日期,
        星期
    }
}
