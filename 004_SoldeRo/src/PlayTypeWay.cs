/*
 * Declares the five theme rotation modes the settings can choose between.
 */
namespace SoldeRo
{
    /// <summary>
    /// 主题轮播方式（设置文件里按名称保存）
    /// </summary>
    public enum PlayTypeWay
    {
        关闭,
        列表顺序播放,
        标签顺序播放,
        随机播放,
        列表顺序循环播放
    }
}
