namespace SoldeRo.Model
{
    /// <summary>
    /// 图片导入界面的数据
    /// </summary>
    public class PageTZModel
    {
    }
}
