/*
 * Lets the user mark a region of a displayed image and hands that region out as a cropped bitmap.
 * Setting BitSource shows the image, gives the selection rectangle ImageArea a square size and
 * crops once. A mouse press then picks one of two modes: resizing from one of eight named handle
 * rectangles, or moving the whole area. Each later mouse move recomputes the area's size or margin
 * inside the MaxMargin border, and CutImage then maps the area to source pixels and raises
 * OnCutImage. setImageAreaParemater places the area from pixel coordinates, and it stores them
 * until Loaded if the control has not loaded yet.
 */
#pragma warning disable CS1591
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using SoldeRo.Base;
using Point = System.Windows.Point;

namespace SoldeRo.UserControls;

/// <summary>
/// ImageDealerUnsafe.xaml 的交互逻辑
/// </summary>
public partial class ImageDealerUnsafe
{
    /// <summary>
    /// Receives each crop produced by CutImage, together with its pixel rectangle in the source
    /// bitmap.
    /// </summary>
    public delegate void CutImageDelegate(CutImgInfo cutImgInfo);

    /// <summary>
    /// Invoked at the end of every successful CutImage; when it is null the crop is computed and
    /// then dropped.
    /// </summary>
    public CutImageDelegate OnCutImage = null;

    private BitmapImage _bitSource;

    /// <summary>
    /// Handle thickness used by the resize math; the edge or corner opposite the dragged handle is
    /// anchored at half this value inside the area.
    /// </summary>
    private double _tempMargin = 1;

    /// <summary>
    /// Minimum gap, in control units, between the selection and each edge of the control; a drag
    /// that would cross it is cancelled.
    /// </summary>
    public double MaxMargin;

    private Cursor _cursor = Cursors.Arrow;

    /// <summary>
    /// Mouse position and area origin captured at mouse-down; a move drag adds the mouse delta to
    /// the stored origin.
    /// </summary>
    private Point _mousePoint, _imgGridPointToMain;

    /// <summary>
    /// Which handle is being dragged; None makes QueryMousePositionInAreaType return null, so a
    /// resize does nothing.
    /// </summary>
    private Move_Type _moveType = Move_Type.None;

    private enum Move_Type
    {
        None = 0,
        Left,
        Right,
        Up,
        LeftUp,
        RightUp,
        Down,
        RightDown,
        LeftDown
    }

    /// <summary>
    /// Set on Loaded; before that, setImageAreaParemater only stores its arguments.
    /// </summary>
    private bool _inIt = false;

    /// <summary>
    /// Pending placement in source pixels; width and height start at -1 so Loaded can tell whether
    /// any placement was stored.
    /// </summary>
    private double _clipX, _clipY, _clipWdith, _clipHeight;

    /// <summary>
    /// Current drag mode: Sizing and Moving are set on mouse-down, and None is set on mouse-up, on
    /// mouse-leave or when a drag hits the border.
    /// </summary>
    private Size_Type _size_Type;

    private enum Size_Type
    {
        Sizing = 0,
        Moving = 1,
        None = 2,
    }

    private Size_Type SizeType
    {
        get { return _size_Type; }
        set { _size_Type = value; }
    }

    public BitmapImage BitSource
    {
        get { return _bitSource; }
        set
        {
            // The selection becomes a square whose side is the shorter image side, scaled down
            // when the longer side exceeds 420. For an 800x600 image: 420 / 800 * 600 = 315.
            _bitSource = value;

            SoureceImage.Source = value;

            if (_bitSource.Width < _bitSource.Height)
            {
                double areaSize = _bitSource.Width;
                if (_bitSource.Height > 420)
                {
                    areaSize = 420 / _bitSource.Height * _bitSource.Width;
                }

                ImageArea.Width = areaSize;
                ImageArea.Height = areaSize;
            }
            else
            {
                double areaSize = _bitSource.Height;
                if (_bitSource.Width > 420)
                {
                    areaSize = 420 / _bitSource.Width * _bitSource.Height;
                }

                ImageArea.Width = areaSize;
                ImageArea.Height = areaSize;
            }

            CutImage();
        }
    }

    public ImageDealerUnsafe()
    {
        InitializeComponent();
        _clipWdith = -1;
        _clipHeight = -1;
    }

    /// <summary>
    /// Computes the new selection rectangle, in MainGrid coordinates, for the handle in _moveType
    /// and sets the matching resize cursor. The side or corner opposite the handle stays fixed.
    /// With isClip the height follows the width (or the width follows the height for the Up and
    /// Down handles), so the area stays square.
    /// </summary>
    private RectangleAreaModel QueryMousePositionInAreaType(Point p, bool isClip)
    {
        var imageAreaPoint = ImageArea
            .TransformToAncestor(MainGrid)
            .Transform(new Point(0, 0));

        double offset = _tempMargin;

        var witdh = ImageArea.ActualWidth;
        var height = ImageArea.ActualHeight;

        Point cellCenter = new Point(0, 0);

        Point drawPoint = new Point(0, 0);

        double w = 0;
        double h = 0;

        switch (_moveType)
        {
            case Move_Type.LeftUp: // 左上
                Cursor = Cursors.SizeNWSE;
                // Worked case: area at (100,100), size 200, offset 1. The anchor is (299.5,299.5).
                // A mouse at (80,90) gives w = 299.5 - 80 + 1 = 220.5, h = w, and a top-left of
                // (79.5,79.5), so the bottom-right corner stays at 300.
                cellCenter = new Point(imageAreaPoint.X + witdh - offset / 2, imageAreaPoint.Y + height - offset / 2);
                w = cellCenter.X - p.X + offset;
                h = isClip ? w : cellCenter.Y - p.Y + offset;
                drawPoint = new Point(cellCenter.X + offset / 2 - w, cellCenter.Y + offset / 2 - h);
                break;

            case Move_Type.Up: // 上
                Cursor = Cursors.SizeNS;
                cellCenter = new Point(imageAreaPoint.X + witdh / 2, imageAreaPoint.Y + height - offset / 2);
                h = cellCenter.Y - p.Y + offset;
                w = isClip ? h : witdh;
                // For edge handles the other dimension is centred on the anchor, so a square grows
                // equally to both sides.
                drawPoint = new Point(cellCenter.X - w / 2, cellCenter.Y + offset / 2 - h);
                break;

            case Move_Type.RightUp: // 右上
                Cursor = Cursors.SizeNESW;
                cellCenter = new Point(imageAreaPoint.X + offset / 2, imageAreaPoint.Y + height - offset / 2);
                w = p.X - cellCenter.X + offset;
                h = isClip ? w : p.Y - cellCenter.Y + offset;
                drawPoint = new Point(cellCenter.X - offset / 2, cellCenter.Y + offset / 2 - h);
                break;

            case Move_Type.Left: // 左
                Cursor = Cursors.SizeWE;
                cellCenter = new Point(imageAreaPoint.X + witdh - offset / 2, imageAreaPoint.Y + height / 2);
                w = cellCenter.X - p.X + offset;
                h = isClip ? w : height;
                drawPoint = new Point(cellCenter.X + offset / 2 - w, cellCenter.Y - h / 2);
                break;

            case Move_Type.Right: // 右
                Cursor = Cursors.SizeWE;
                cellCenter = new Point(imageAreaPoint.X + offset / 2, imageAreaPoint.Y + height / 2);
                w = p.X - cellCenter.X + offset;
                h = isClip ? w : height;
                drawPoint = new Point(cellCenter.X - offset / 2, cellCenter.Y - h / 2);
                break;

            case Move_Type.LeftDown: // 下左
                Cursor = Cursors.SizeNESW;
                cellCenter = new Point(imageAreaPoint.X + witdh - offset / 2, imageAreaPoint.Y + offset / 2);
                w = cellCenter.X - p.X + offset;
                h = isClip ? w : cellCenter.Y - p.Y + offset;
                drawPoint = new Point(cellCenter.X + offset / 2 - w, cellCenter.Y - offset / 2);
                break;

            case Move_Type.Down: // 下
                Cursor = Cursors.SizeNS;
                cellCenter = new Point(imageAreaPoint.X + witdh / 2, imageAreaPoint.Y + offset / 2);
                h = p.Y - cellCenter.Y + offset;
                w = isClip ? h : witdh;
                drawPoint = new Point(cellCenter.X - w / 2, cellCenter.Y - offset / 2);
                break;

            case Move_Type.RightDown: // 下右
                Cursor = Cursors.SizeNWSE;
                cellCenter = new Point(imageAreaPoint.X + offset / 2, imageAreaPoint.Y + offset / 2);
                w = p.X - cellCenter.X + offset;
                h = isClip ? w : p.Y - cellCenter.Y + offset;
                drawPoint = new Point(cellCenter.X - offset / 2, cellCenter.Y - offset / 2);
                break;

            default:
                return null;
        }

        return new RectangleAreaModel() { X = drawPoint.X, Y = drawPoint.Y, Width = w, Height = h };
    }

    /// <summary>
    /// Converts the selection's on-screen rectangle into source-pixel coordinates, copies those
    /// pixels into a new bitmap and passes it to OnCutImage. Any exception on the way is logged by
    /// message, and then no event is raised.
    /// </summary>
    public void CutImage()
    {
        if (BitSource == null)
        {
            return;
        }

        try
        {
            double gridWidth = ImageArea.ActualWidth;
            double gridHeight = ImageArea.ActualHeight;

            double sourceWidth = SoureceImage.ActualWidth;
            double sourceHeight = SoureceImage.ActualHeight;

            var source = BitSource;

            /*
             * 
             * 裁剪是按照原始图片的大小区域
             * 改动这里可以解决坐标轴变换的问题
             * ****/
            var imageDealerPoint =
                SoureceImage.TransformToAncestor(MainGrid).Transform(new Point(0, 0));

            // Transforming the point minus the image's origin yields the area's offset from the
            // image's top-left corner, as long as the layout between them is only a translation.
            var imageAreaPoint = ImageArea
                .TransformToAncestor(MainGrid)
                .Transform(new Point(0 - imageDealerPoint.X, 0 - imageDealerPoint.Y));

            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;

            // Display units are scaled by pixels per displayed unit. Example: an image shown 400
            // wide with 1600 pixels and an area 100 wide at offset 50 gives width 400 and x 200.
            width = (int)(gridWidth * 1 / sourceWidth * source.PixelWidth);
            height = (int)(gridHeight * 1 / sourceHeight * source.PixelHeight);
            x = (int)(imageAreaPoint.X * 1 / sourceWidth * source.PixelWidth);
            y = (int)(imageAreaPoint.Y * 1 / sourceHeight * source.PixelHeight);

            Int32Rect rCroppedImage = new Int32Rect(x, y, width, height);

            int stride;

            byte[] size;

            BitmapSource croppedBitmap;


            var pixelFormat = source.Format;

            // Bytes per row for the crop, from the source format's bits per pixel.
            stride = (pixelFormat.BitsPerPixel * rCroppedImage.Width) / 8;

            size = new byte[rCroppedImage.Height * stride];

            source.CopyPixels(rCroppedImage, size, stride, 0);

            // The buffer is read back in the source bitmap's own format, which the stride counts.
            croppedBitmap = BitmapSource.Create(width, height,
                0, 0,
                pixelFormat, source.Palette,
                size, stride);

            if (OnCutImage != null)
            {
                var cutImgInfo = new CutImgInfo();
                cutImgInfo.Bitmap = croppedBitmap;
                cutImgInfo.Width = width;
                cutImgInfo.Height = height;
                cutImgInfo.X = x;
                cutImgInfo.Y = y;
                OnCutImage(cutImgInfo);
            }
        }
        catch (Exception ex)
        {
            LogHelper.Error(ex.Message);
        }
    }

    /// <summary>
    /// Renders the visual into a bitmap newWidth by newHeight pixels in size; controlWidth and
    /// controlHeight are passed to the constructor's DPI parameters.
    /// </summary>
    private RenderTargetBitmap RenderControl(Visual targetVisual,
        int controlWidth, int controlHeight,
        int newWidth, int newHeight)
    {
        RenderTargetBitmap renderBitmap = new RenderTargetBitmap(
            newWidth, newHeight,
            controlWidth, controlHeight,
            PixelFormats.Default);
        renderBitmap.Render(targetVisual);
        return renderBitmap;
    }

    public BitmapSource ToBitmapSource(System.Drawing.Bitmap bmp)
    {
        // The HBITMAP from GetHbitmap is copied and then freed; any failure returns null.
        IntPtr hBitmap = IntPtr.Zero;
        try
        {
            hBitmap = bmp.GetHbitmap();
            return System.Windows.Interop.Imaging
                .CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions()
                );
        }
        catch
        {
            return null;
        }
        finally
        {
            DeleteObject(hBitmap);
        }
    }

    /// <summary>
    /// Releases the GDI bitmap handle created by GetHbitmap.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    /// <summary>
    /// Mouse-down handler. A press on a Shapes.Rectangle starts a resize, with the handle chosen by
    /// the rectangle's Name; any other Rectangle also gives Sizing but with Move_Type.None. Any
    /// other press records the start point, and it starts a move only when the press lies strictly
    /// inside ImageArea.
    /// </summary>
    private void EventSetter_OnHandler(object sender, MouseButtonEventArgs e)
    {
        _moveType = Move_Type.None;

        if (e.OriginalSource.GetType() == typeof(Rectangle))
        {
            var tag = (e.OriginalSource as Rectangle)?.Name;
            switch (tag)
            {
                case "R_LeftUp":
                    _moveType = Move_Type.LeftUp;
                    break;

                case "R_Up":
                    _moveType = Move_Type.Up;
                    break;

                case "R_RightUp":
                    _moveType = Move_Type.RightUp;
                    break;

                case "R_Left":
                    _moveType = Move_Type.Left;
                    break;

                case "R_Right":
                    _moveType = Move_Type.Right;
                    break;

                case "R_LeftDown":
                    _moveType = Move_Type.LeftDown;
                    break;

                case "R_Down":
                    _moveType = Move_Type.Down;
                    break;

                case "R_RightDown":
                    _moveType = Move_Type.RightDown;
                    break;

                default:
                    _moveType = Move_Type.None;
                    break;
            }

            SizeType = Size_Type.Sizing;
            return;
        }

        _mousePoint = Mouse.GetPosition(e.Source as FrameworkElement);

        // Kept so that the move handler can add the mouse delta to the area's position at press
        // time.
        _imgGridPointToMain = ImageArea.TransformToAncestor(MainGrid).Transform(new Point(0, 0));

        if (_imgGridPointToMain.X < _mousePoint.X
            && _mousePoint.X < _imgGridPointToMain.X + ImageArea.ActualWidth
            && _imgGridPointToMain.Y < _mousePoint.Y
            && _mousePoint.Y < _imgGridPointToMain.Y + ImageArea.ActualHeight)
        {
            SizeType = Size_Type.Moving;
        }
    }

    /// <summary>
    /// Ends any drag and restores the default cursor.
    /// </summary>
    private void UserControl_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
        SizeType = Size_Type.None;
        Cursor = Cursors.Arrow;
    }

    /// <summary>
    /// Updates the hover cursor, then applies the active drag. Each accepted step sets ImageArea's
    /// size and margin and recrops. A step that would leave the MaxMargin border cancels the drag,
    /// so the user has to press again.
    /// </summary>
    private void UserControl_PreviewMouseMove(object sender, MouseEventArgs e)
    {
        var p = e.GetPosition(MainGrid);

        var imgGridPoint = ImageArea.TransformToAncestor(MainGrid).Transform(new Point(0, 0));

        if (imgGridPoint.X <= p.X && p.X <= imgGridPoint.X + ImageArea.ActualWidth
            && imgGridPoint.Y <= p.Y && p.Y <= imgGridPoint.Y + ImageArea.ActualHeight)
        {
            Cursor = Cursors.Hand;
        }
        else
        {
            Cursor = Cursors.Arrow;
        }

        if (SizeType == Size_Type.Sizing)
        {
            // QueryMousePositionInAreaType overrides this with the cursor for the handle whenever
            // _moveType names one.
            Cursor = _cursor;

            var re = QueryMousePositionInAreaType(p, true);
            if (re == null)
            {
                return;
            }

            if (re.X + re.Width + MaxMargin > ActualWidth
                || re.Y + re.Height + MaxMargin > ActualHeight
                || re.X < MaxMargin
                || re.Y < MaxMargin)
            {
                Cursor = Cursors.Arrow;
                SizeType = Size_Type.None;
                return;
            }

            ImageArea.Width = re.Width;
            ImageArea.Height = re.Height;
            // 以左上角为起始展开
            ImageArea.HorizontalAlignment = HorizontalAlignment.Left;
            ImageArea.VerticalAlignment = VerticalAlignment.Top;
            // Left and Top alignment make the margin's left and top work as an absolute position.
            ImageArea.Margin = new Thickness(re.X, re.Y, 0, 0);

            CutImage();
        }
        else if (SizeType == Size_Type.Moving)
        {
            // Example: pressed at (150,150) with the area at (100,100); the mouse now at (170,140)
            // moves the area to (120,90).
            double x = _imgGridPointToMain.X + (p.X - _mousePoint.X);
            double y = _imgGridPointToMain.Y + (p.Y - _mousePoint.Y);

            if (x < MaxMargin
                || y < MaxMargin
                || x + ImageArea.ActualWidth + MaxMargin > ActualWidth
                || y + ImageArea.ActualHeight + MaxMargin > ActualHeight)
            {
                Cursor = Cursors.Arrow;
                SizeType = Size_Type.None;
                return;
            }

            // Pins the size to the rendered size, so that switching to Left and Top alignment does
            // not resize the area.
            ImageArea.Width = ImageArea.ActualWidth;
            ImageArea.Height = ImageArea.ActualHeight;
            ImageArea.HorizontalAlignment = HorizontalAlignment.Left;
            ImageArea.VerticalAlignment = VerticalAlignment.Top;
            ImageArea.Margin = new Thickness(x, y, 0, 0);

            CutImage();
        }
    }

    private void UserControl_MouseLeave(object sender, MouseEventArgs e)
    {
        SizeType = Size_Type.None;
    }

    /// <summary>
    /// Any size change, whether from the mouse or from BitSource, refreshes the crop.
    /// </summary>
    private void ImageArea_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        CutImage();
    }

    /// <summary>
    /// Applies a placement stored before load (only when both width and height differ from -1) and
    /// then crops.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        _inIt = true;

        if (_clipWdith != -1)
        {
            if (_clipHeight != -1)
            {
                setImageAreaParemater(_clipX, _clipY, _clipWdith, _clipHeight);
            }
        }

        CutImage();
    }


    /// <summary>
    /// 外部接口，设置裁剪位置
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void setImageAreaParemater(double x, double y, double width, double height)
    {
        Console.WriteLine("initArea: " + _inIt.ToString());

        if (_inIt)
        {
            ImageArea.Width = SoureceImage.ActualWidth / BitSource.PixelWidth * width;
            ImageArea.Height = SoureceImage.ActualHeight / BitSource.PixelHeight * height;

            ImageArea.HorizontalAlignment = HorizontalAlignment.Left;
            ImageArea.VerticalAlignment = VerticalAlignment.Top;

            Point imageDealerPoint = SoureceImage.TransformToAncestor(MainGrid).Transform(new Point(0, 0));

            double x0 = imageDealerPoint.X + (SoureceImage.ActualWidth / BitSource.PixelWidth * x);

            double y0 = imageDealerPoint.Y + (SoureceImage.ActualHeight / BitSource.PixelHeight * y);

            ImageArea.Margin = new Thickness(x0, y0, 0, 0);
        }
        else
        {
            _clipX = x;
            _clipY = y;
            _clipWdith = width;
            _clipHeight = height;
        }
    }
}
