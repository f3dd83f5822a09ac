/*
 * Runs the crop dialog: OK asks imageDealer to cut, and the control answers through its
 * OnCutImaging event. The handler writes the cut to a timestamped PNG and resizes it into a JPG
 * with the same name.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using SoldeRo.Base;

namespace SoldeRo.View
{
    /// <summary>
    /// 导入图片：在原图上选取区域，裁剪后缩放为 480×480，保存到 tempPic，ImageVideoUrl 为其相对路径
    /// </summary>
    public partial class PageTZ : Window
    {
        public string ImageVideoUrl { get; private set; }

        public PageTZ(string sourceFile)
        {
            InitializeComponent();
            imageDealer.BitSource = new BitmapImage(new Uri(sourceFile));
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            imageDealer.CutImage();
        }

        private void ImageDealer_OnCutImaging(object sender, RoutedEventArgs e)
        {
            CutImgInfo cut = (CutImgInfo)e.OriginalSource;
            // The timestamp runs down to ten-thousandths of a second. The name stays relative, and
            // App.APP_Path is joined to it for each file.
            string name = @"tempPic\" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
            string cutFile = App.APP_Path + name + ".png";
            using (FileStream stream = File.Create(cutFile))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(cut.Bitmap));
                encoder.Save(stream);
            }
            // If the resize fails, DialogResult stays unset, the window stays open and
            // ImageVideoUrl keeps its old value.
            if (ImageHelper.ResizeImage(App.APP_Path + name + ".jpg", cutFile, 480, 480))
            {
                ImageVideoUrl = name + ".jpg";
                DialogResult = true;
            }
        }
    }
}
