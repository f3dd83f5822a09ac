namespace SoldeRo.Base
{
    /// <summary>
    /// 固定配置
    /// </summary>
    public static class StaticConfig
    {
        /// <summary>
        /// 选择图片、视频时对话框打开的文件夹（程序目录下，导入的文件也复制到这里）
        /// </summary>
        public static string ShareImageType = @"\tempPic";
    }
}
