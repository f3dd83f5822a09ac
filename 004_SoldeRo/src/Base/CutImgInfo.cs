/*
 * A plain data holder for a crop result. Nothing checks that Width and Height match the Bitmap's
 * actual size.
 */
using System.Windows.Media.Imaging;

namespace SoldeRo.Base
{
    /// <summary>
    /// 裁剪结果：裁出的图片及其在原图中的位置和大小
    /// </summary>
    public class CutImgInfo
    {
        public BitmapSource Bitmap { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
