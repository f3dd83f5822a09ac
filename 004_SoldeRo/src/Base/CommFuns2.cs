/*
 * Captures a region of a WPF element as a GDI+ bitmap by rendering the element at 96 DPI, then
 * cropping. The render target is x + width by y + height, so the crop fits: x 10, width 100 needs
 * 110 px.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SoldeRo.Base
{
    public static class CommFuns2
    {
        /// <summary>
        /// 把界面元素的一块区域（从 x, y 起，宽 width 高 height）画成 GDI 位图
        /// </summary>
        public static System.Drawing.Bitmap ToBitmap(FrameworkElement element, int width, int height, int x, int y)
        {
            var target = new RenderTargetBitmap(x + width, y + height, 96, 96, PixelFormats.Pbgra32);
            target.Render(element);
            return ImageHelper.ImageSourceToBitmap(new CroppedBitmap(target, new Int32Rect(x, y, width, height)));
        }
    }
}
