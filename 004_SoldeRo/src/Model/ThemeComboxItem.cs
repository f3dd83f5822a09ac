namespace SoldeRo.Model
{
    /// <summary>
    /// 自定义主题下拉框的一项：Name 显示名称；FilePath 为 .short 主题文件，空串表示保存在 CustomDefaultThemeItems 里的主题
    /// </summary>
    public class ThemeComboxItem
    {
        public string Name { get; set; }

        public string FilePath { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
