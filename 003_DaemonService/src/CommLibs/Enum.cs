/*
 * Enumerations for display choices, hardware readings, language, board type and data source;
 * members without explicit values count up from the one before.
 */
namespace CommLibs
{
    //当前选择匹配显示的类型
    public enum CurSelectType
    {
        Image,
        Video,
        Time
    }

    public enum DisplayItem
    {
        CpuTemperature = 0,
        GpuTemperature,
        CpuFuZai,
        GpuLoadrate,
        CpuSpeed,
        GpuSpeed,
        Ram,
        WaterTemperature,
        /// <summary>
        /// Pinned to 9, so no DisplayItem has the value 8, and the three members after it are 10,
        /// 11 and 12.
        /// </summary>
        CpuPower = 9,
        CpuHxWenDu,
        CpuVoltage,
        CpuFszs
    }

    public enum LanguageType
    {
        中文,
        英文
    }

    //选择设置主板类型
    public enum BaseBoardType
    {
        ASUSTeK,
        Other
    }

    //选择获取湿度数据的显示方式，自定义还是历史
    public enum CustomerOrHistory
    {
        Customer = 0,
        History = 1
    }
}
