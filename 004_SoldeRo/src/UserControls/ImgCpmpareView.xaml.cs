/*
 * A WPF control for browsing groups of image files, showing facts about a chosen image, and
 * echoing a cut region's values into text boxes. Choosing a DatumSelect label looks its Tag up in
 * datum2Pic and refills PicSelect with one label per path. Choosing one of those loads the file as
 * a BitmapImage and fills the name, format, pixel size, file size and DPI labels. A routed event
 * carrying a CutImgInfo sets the preview image and the height, width, X and Y boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SoldeRo.Base;

namespace SoldeRo.UserControls
{
    /// <summary>
    /// ImgCpmpareView.xaml 的交互逻辑
    /// </summary>
    public partial class ImgCpmpareView : UserControl
    {
        /// <summary>
        /// Keys are the Tag strings of DatumSelect labels and values are image paths; a key that is
        /// absent makes the lookup throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string[]> datum2Pic;


        public ImgCpmpareView()
        {
            datum2Pic = new Dictionary<string, string[]>();

            InitializeComponent();
        }

        private void DatumSelect_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string key = (string)((Label)DatumSelect.SelectedItem).Tag;
            string[] itemList = datum2Pic[key];
            // Clearing first drops the previous group's labels and makes PicSelect's selection
            // null, which PicSelect_OnSelectionChanged returns early on.
            PicSelect.Items.Clear();
            setItemViz(itemList);
        }

        private void setItemViz(string[] itemList)
        {
            foreach (string item in itemList)
            {
                string itemTag = item;
                Label label = new Label();
                // Shows only the file name, e.g. "C:\imgs\a.png" gives "a.png", while the Tag
                // keeps the full path for loading.
                label.Content = Path.GetFileName(item);
                label.Tag = itemTag;
                label.Padding = new Thickness(10, 5, 0, 5);
                label.Style = (Style)Resources["ListBoxItemStyle"];
                PicSelect.Items.Add(label);
            }
        }

        private void PicSelect_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Label selectedItem = (Label)PicSelect.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }

            // The Uri constructor needs an absolute path, so a relative Tag is resolved first.
            string picPath = Path.GetFullPath((string)selectedItem.Tag);
            BitmapImage bitmapImage = new BitmapImage(new Uri(picPath));

            string fileName = (string)selectedItem.Content;
            // From "a.png" this gives the name "a" and the format "png".
            PicName.Content = Path.GetFileNameWithoutExtension(fileName);
            PicFormat.Content = Path.GetExtension(fileName).Replace(".", "");
            PicWidth.Content = bitmapImage.PixelWidth;
            PicHeight.Content = bitmapImage.PixelHeight;
            FileInfo fsetmp = new FileInfo(picPath);
            // Integer division truncates, so 1500 bytes shows "1KB" and files under 1024 bytes
            // show "0KB".
            PicSize.Content = fsetmp.Length / 1024 + "KB";
            PicDip.Content = bitmapImage.DpiX;
        }

        private void PreviewSourImg_ed(object sender, TextChangedEventArgs e)
        {

        }

        private void SimilarityBox_ed(object sender, TextChangedEventArgs e)
        {

        }

        #region 截图
        private void CutImgPreview_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void XTextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter moves focus out of the X box to LockButton.
                LockButton.Focus();
            }
        }



        public void OnStepLayoutClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops it from routing on to parent elements.
            e.Handled = true;
        }
        #endregion

        private void CutImgPreview_updated(object sender, RoutedEventArgs e)
        {
            // OriginalSource must be a CutImgInfo, or the cast throws InvalidCastException.
            CutImgInfo sourceObj = (CutImgInfo)e.OriginalSource;
            cutImgPreview.Source = sourceObj.Bitmap;
            HTextBox.Text = sourceObj.Height.ToString() ?? "";
            WTextBox.Text = sourceObj.Width.ToString() ?? "";
            XTextBox.Text = sourceObj.X.ToString() ?? "";
            YTextBox.Text = sourceObj.Y.ToString() ?? "";
        }
    }
}
