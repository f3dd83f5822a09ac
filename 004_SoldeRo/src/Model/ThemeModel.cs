using System.Collections.Generic;

namespace SoldeRo.Model
{
    /// <summary>
    /// 自定义主题（.short 文件，XmlSerializer 读写）
    /// </summary>
    public class ThemeModel
    {
        public List<ThemeElement> ThemeElements { get; set; } = new List<ThemeElement>();
    }
}
