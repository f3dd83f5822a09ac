/*
 * Holds one custom-theme element as an observable model. Every setter goes through MvvmLight's
 * Set, which raises PropertyChanged only when the value actually changes, so bound preview
 * controls refresh. XmlSerializer writes the public read-write properties to the .short file,
 * skipping those marked XmlIgnore. PushCustomTheme reads them back, skips text and image elements,
 * scales X, Y, ScaleX and ScaleY by 1.6 and maps DataType to device codes.
 */
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace SoldeRo.Model
{
    /// <summary>
    /// 自定义主题的一个元素：ElementType 1 文字，2 实时数据（DataType 为 View.DataType），3 图片，4 单位。
    /// 预览控件绑定它的属性，推送时按它生成设备帧。ImageSource、Color 只供预览（图片、System.Windows.Media.Color），不写入文件
    /// </summary>
    public class ThemeElement : ObservableObject
    {
        private int elementType;
        public int ElementType { get => elementType; set => Set(ref elementType, value); }

        private int dataType;
        public int DataType { get => dataType; set => Set(ref dataType, value); }

        private string dataUnit;
        public string DataUnit { get => dataUnit; set => Set(ref dataUnit, value); }

        private string content;
        public string Content { get => content; set => Set(ref content, value); }

        private int zIndex;
        public int ZIndex { get => zIndex; set => Set(ref zIndex, value); }

        private string imageFilePath;
        public string ImageFilePath { get => imageFilePath; set => Set(ref imageFilePath, value); }

        private object imageSource;
        [XmlIgnore]
        public object ImageSource { get => imageSource; set => Set(ref imageSource, value); }

        private object color;
        [XmlIgnore]
        public object Color { get => color; set => Set(ref color, value); }

        private string colorString;
        public string ColorString { get => colorString; set => Set(ref colorString, value); }

        private double x;
        public double X { get => x; set => Set(ref x, value); }

        private double y;
        public double Y { get => y; set => Set(ref y, value); }

        /// <summary>
        /// Both scales default to 1, so a new element, or a file that lacks ScaleX or ScaleY, loads
        /// at natural size.
        /// </summary>
        private double scaleX = 1;
        public double ScaleX { get => scaleX; set => Set(ref scaleX, value); }

        private double scaleY = 1;
        public double ScaleY { get => scaleY; set => Set(ref scaleY, value); }

        /// <summary>
        /// Saved to the file, but PushCustomTheme does not copy it into the device frames.
        /// </summary>
        private double rotateAngle;
        public double RotateAngle { get => rotateAngle; set => Set(ref rotateAngle, value); }

        /// <summary>
        /// Marked XmlIgnore, so the selection state is never saved to the theme file.
        /// </summary>
        private bool selected;
        [XmlIgnore]
        public bool Selected { get => selected; set => Set(ref selected, value); }
    }
}
