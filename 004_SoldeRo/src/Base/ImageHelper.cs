/*
 * Resizes, crops and re-encodes images, and converts between GDI+ Bitmap and WPF image types. The
 * GDI+ helpers draw the source into a new Bitmap of the target size, and the cropping paths call
 * CutImage for the rectangle step. ResizeImage scales files with ImageMagick and, for non-GIF
 * input, overwrites the source before cutting a centred 480×480 square. The WPF helpers copy
 * pixels, encoded bytes or a GDI handle between the two image models. Most GDI+ helpers catch
 * exceptions and return null or false rather than throwing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Image = System.Drawing.Image;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace SoldeRo.Base
{
    public static partial class ImageHelper
    {
        /// <summary>
        /// SetLastError lets the Win32Exception thrown in ToImageSource pick up the error code from
        /// a failed release.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 根据给定比例等比压缩
        /// </summary>
        /// <param name="srcImage">源文件</param>
        /// <param name="percent">压缩比例 如等于0.8 则压缩到原来图片大小的80%</param>
        /// <returns>返回压缩后的图片</returns>
        public static Bitmap PercentImage(Image srcImage, double percent)
        {
            //宽度
            var iWidth = int.Parse(Math.Round(srcImage.Width * percent).ToString());
            var iHeight = int.Parse(Math.Round(srcImage.Height * percent).ToString()); //高度

            //新建一个bmp图片
            try
            {
                // Any failure in allocation or drawing is caught below and reported as a null
                // result.
                var bitmap = new Bitmap(iWidth, iHeight);
                //新建一个画板
                var g = Graphics.FromImage(bitmap);
                //设置插值法
                g.InterpolationMode = InterpolationMode.Default;
                //绘制图片大小
                g.DrawImage(srcImage, new Rectangle(0, 0, iWidth, iHeight),
                    new Rectangle(0, 0, srcImage.Width, srcImage.Height), GraphicsUnit.Pixel);
                g.Dispose();
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// 按给定尺寸等比压缩
        /// </summary>
        /// <param name="srcImage">源文件</param>
        /// <param name="iWidth">压缩文件宽度</param>
        /// <param name="iHeight">压缩文件高度</param>
        /// <returns>返回压缩后的图片</returns>
        public static Bitmap SizeImage(Image srcImage, int iWidth, int iHeight)
        {
            // Unlike PercentImage, this stretches the whole source to exactly iWidth×iHeight with
            // bicubic filtering, whatever the source proportions.
            try
            {
                //新建一个bmp图片 
                var bitmap = new Bitmap(iWidth, iHeight);
                //新建一个画板 
                var g = Graphics.FromImage(bitmap);
                //设置高质量插值法 
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                //绘制图片大小 
                g.DrawImage(srcImage, new Rectangle(0, 0, iWidth, iHeight),
                    new Rectangle(0, 0, srcImage.Width, srcImage.Height), GraphicsUnit.Pixel);
                g.Dispose();
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 按原比例缩放
        /// </summary>
        /// <param name="srcImage">源文件</param>
        /// <param name="strNewFile">压缩文件保存地址</param>
        /// <param name="iWidth">压缩文件宽度</param>
        /// <param name="iHeight">压缩文件高度</param>
        public static void SizeImageWithOldPercent(Image srcImage, string strNewFile, int iWidth, int iHeight)
        {
            // Any exception ends the method without rethrowing, so callers get no signal whether
            // strNewFile was written.
            try
            {
                //定义 按比例剪裁 的方法 
                var sw = srcImage.Width;
                var sh = srcImage.Height;
                //定义矩形坐标 剪切图片的太宽或者是太高的问题 
                int sx = 0, sy = 0;
                double sWidthZoom = 1;
                //计算 按比例剪裁 缩放的比例
                sWidthZoom = (double)iWidth / iHeight * ((double)srcImage.Height / srcImage.Width);
                // A ratio above 1 narrows the crop width, a ratio below 1 shortens the crop
                // height, and exactly 1 keeps the full source.
                if (sWidthZoom > 1)
                    sw = int.Parse(Math.Round(srcImage.Width / sWidthZoom).ToString());
                else if (sWidthZoom < 1)
                    sh = int.Parse(Math.Round(srcImage.Height * sWidthZoom).ToString());
                // Only the dimension that shrank gets an offset, which centres the crop along that
                // axis.
                if (sw != srcImage.Width)
                {
                    sx = Math.Abs(int.Parse(Math.Round(((double)srcImage.Width - sw) / 2).ToString()));
                }
                else if (sh != srcImage.Height)
                {
                    sy = Math.Abs(int.Parse(Math.Round(((double)srcImage.Height - sh) / 2).ToString()));
                }
                // The crop rectangle is always inside the source here, so CutImage does not clip
                // it further.
                var newimg = (Bitmap)CutImage(srcImage, sx, sy, sw, sh);
                //根据源图片生成一个新图 
                var bitmap = new Bitmap(iWidth, iHeight);
                //新建一个画板 
                var g = Graphics.FromImage(bitmap);
                //设置插值法 
                g.InterpolationMode = InterpolationMode.Default;
                //绘制图片大小
                g.DrawImage(newimg, new Rectangle(0, 0, iWidth, iHeight),
                    new Rectangle(0, 0, newimg.Width, newimg.Height), GraphicsUnit.Pixel);
                g.Dispose();
                bitmap.Save(strNewFile);
            }
            catch (Exception)
            {
            }
        }

        /// <summary> 
        /// 根据文件和文件路径创建图片缩略图 flag为图片质量
        /// </summary> 
        public static bool GetPicThumbnail(string sFile, string outPath, int flag)
        {
            // The load is outside the try, so a missing or unreadable file throws to the caller
            // instead of returning false.
            var image = Image.FromFile(sFile);
            var format = image.RawFormat;

            var myEncoderParameters = new EncoderParameters();
            // flag is passed unchanged as the encoder Quality value.
            var longs = new long[] { flag };
            var myEncoderParameter = new EncoderParameter(Encoder.Quality, longs);
            myEncoderParameters.Param[0] = myEncoderParameter;

            try
            {
                var codecInfos = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo jpegICI = null;
                for (var i = 0; i < codecInfos.Length; i++)
                {
                    // The first encoder whose description is "JPEG" wins, so output is JPEG even
                    // for non-JPEG input.
                    if (codecInfos[i].FormatDescription.Equals("JPEG"))
                    {
                        jpegICI = codecInfos[i];
                        break;
                    }
                }

                if (jpegICI != null)
                    image.Save(outPath, jpegICI, myEncoderParameters);
                else
                    image.Save(outPath, format);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Disposing in finally releases the handle that Image.FromFile keeps on sFile.
                image.Dispose();
            }
        }

        /// <summary>
        /// 按指定区域裁剪图片
        /// </summary>
        /// <param name="StartX">起始位置X</param>
        /// <param name="StartY">起始位置Y</param>
        /// <param name="iWidth">裁剪宽度</param>
        /// <param name="iHeight">裁剪高度</param>
        public static Bitmap CutImage(Image b, int StartX, int StartY, int iWidth, int iHeight)
        {
            if (b == null)
            {
                return null;
            }

            var w = b.Width;
            var h = b.Height;
            // A start at or past the right or bottom edge leaves nothing to copy, so null is
            // returned.
            if (StartX >= w || StartY >= h)
            {
                return null;
            }

            // The size is clipped to what remains, e.g. a 500-wide image with StartX 400 and
            // iWidth 480 yields a width of 100.
            if (StartX + iWidth > w)
            {
                iWidth = w - StartX;
            }

            if (StartY + iHeight > h)
            {
                iHeight = h - StartY;
            }

            try
            {
                var bitmap = new Bitmap(iWidth, iHeight);
                var g = Graphics.FromImage(bitmap);
                g.DrawImage(b, new Rectangle(0, 0, iWidth, iHeight),
                    new Rectangle(StartX, StartY, iWidth, iHeight), GraphicsUnit.Pixel);
                g.Dispose();
                return bitmap;
            }
            catch
            {
                return null;
            }
        }

        public static bool ResizeImage(string outFilePath, string sourceFilePath, int outWidth, int outtHeight)
        {
            try
            {
                // GIFs take the collection branch below so that every frame is resized, not only
                // the first.
                var image = new ImageMagick.MagickImage(sourceFilePath);
                if (image.Format != ImageMagick.MagickFormat.Gif)
                {
                    image.Resize((uint)outWidth, (uint)outtHeight);
                    // The resized image replaces the source file itself, and it is disposed before
                    // GDI+ reopens that path.
                    image.Write(sourceFilePath);
                    image.Dispose();

                    var leftTopX = 0; //左上角坐标
                    var leftTopy = 0;
                    // The source is loaded once and released, so the file is not left locked.
                    using (var resized = Image.FromFile(sourceFilePath))
                    {
                        // Each axis is centred on 480 only when larger, e.g. 800×600 starts the
                        // cut at (160, 60); smaller axes start at 0 and CutImage clips the size.
                        if (resized.Width > 480)
                            leftTopX = (resized.Width - 480) / 2;
                        if (resized.Height > 480)
                            leftTopy = (resized.Height - 480) / 2;
                        var img = CutImage(resized, leftTopX, leftTopy, 480, 480);
                        // If CutImage returns null this throws, and the catch turns it into false.
                        img.Save(outFilePath);
                        img.Dispose();
                    }
                }
                else
                {
                    var files = new ImageMagick.MagickImageCollection(new FileInfo(sourceFilePath));
                    // Coalesce expands each frame to the full canvas so frames can be resized
                    // independently; the result goes to outFilePath and the source file is left
                    // untouched.
                    files.Coalesce(); //Combine all source images.
                    foreach (var img in files) img.Resize((uint)outWidth, (uint)outtHeight);
                    files.Write(outFilePath);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static Bitmap GetThumbnailByPath(string filePath)
        {
            // Takes the extra-large thumbnail that the Windows shell provides for the file.
            return (Bitmap)Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(filePath).Thumbnail
                .ExtraLargeBitmap;
        }

        public static Bitmap ImageSourceToBitmap(ImageSource imageSource)
        {
            var source = (BitmapSource)imageSource;

            var bitmapImage = new Bitmap(source.PixelWidth, source.PixelHeight, PixelFormat.Format32bppPArgb);
            // Locking the bits exposes the Bitmap's pixel buffer so the WPF source can write
            // straight into it.
            var data = bitmapImage.LockBits(new Rectangle(Point.Empty, bitmapImage.Size), ImageLockMode.WriteOnly,
                PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole source, and the buffer size is rows times stride of
            // the locked data.
            source.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            // Unlocking commits the copied pixels to the Bitmap before it is returned.
            bitmapImage.UnlockBits(data);
            return bitmapImage;
        }

        public static ImageSource ToImageSource(this Bitmap bitmap)
        {
            // GetHbitmap creates a GDI handle that this method must release itself.
            var hBitmap = bitmap.GetHbitmap();
            // The WPF bitmap is built from the handle, and the handle is deleted immediately
            // afterwards.
            var wpfBitmap = Imaging.CreateBitmapSourceFromHBitmap(
                hBitmap,
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            // A failed release is logged and then raised with the last Win32 error code.
            if (!DeleteObject(hBitmap))
            {
                LogHelper.Error("ToImageSource");
                throw new Win32Exception();
            }

            return wpfBitmap;
        }

        public static BitmapImage ConvertBitmap(Bitmap bitmap)
        {
            var memoryStream = new MemoryStream();
            // The image is re-encoded as BMP so that WPF can decode it from the stream.
            bitmap.Save(memoryStream, ImageFormat.Bmp);
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // Rewinding is needed because Save leaves the position at the end, where BitmapImage
            // would find no data.
            memoryStream.Seek(0, SeekOrigin.Begin);
            bitmapImage.StreamSource = memoryStream;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        public static BitmapImage GetVideoImageByPath(string filePath)
        {
            // Reuses the shell thumbnail lookup and returns it as a WPF BitmapImage.
            return (BitmapImage)ConvertBitmap((Bitmap)
                Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(filePath).Thumbnail.ExtraLargeBitmap);
        }

        public static BitmapSource LoadImage(string path)
        {
            byte[] bytes;
            // FileShare.ReadWrite lets the read succeed while another process has the file open
            // for writing.
            using (var br = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                var fileInfo = new FileInfo(path);
                // The file length sets how many bytes are read, so the whole file is buffered
                // before decoding.
                bytes = br.ReadBytes((int)fileInfo.Length);
                br.Close();
            }

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // Decoding from an in-memory copy means the file handle is already closed when the
            // image is used.
            bitmap.StreamSource = new MemoryStream(bytes);
            bitmap.EndInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            return bitmap;
        }
    }
}
