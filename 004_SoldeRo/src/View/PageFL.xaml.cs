/*
 * Builds a window that shows thumbnails for the media paths in App.mainModelData.VideoList. It
 * skips blank entries, paths already used as custom default theme images, and files missing under
 * App.APP_Path. OnLoaded picks a media type from the file extension, CreateMediaItem loads the
 * matching bitmap, and each MediaItem is wired back to OnDeleteItem. Deletion asks for
 * confirmation, then removes the item from the panel, from the shared model lists and from disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SoldeRo.Base;
using SoldeRo.UserControls;

namespace SoldeRo.View
{
    public partial class PageFL : Window
    {
        public PageFL()
        {
            try
            {
                // Errors here are only logged, so the window is still constructed even if its
                // layout failed to build.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogHelper.Error("初始化窗口出错," + ex.Message, ex);
            }
        }

        /// <summary>
        /// 窗口已加载
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> list = new List<string>();
                // A null or empty list leaves the panel with no items.
                if (App.mainModelData.VideoList == null || App.mainModelData.VideoList.Count < 1)
                    return;
                foreach (var item in App.mainModelData.VideoList)
                {
                    if (string.IsNullOrWhiteSpace(item))
                        continue;
                    // The comparison is case-insensitive, so "a.PNG" in VideoList matches a theme
                    // image path "a.png" and is not shown.
                    if (App.mainModelData.CustomDefaultThemeItems.FirstOrDefault(b => b.ImageFilePath.ToLower() == item.ToLower()) == null)
                        list.Add(item);
                }

                foreach (var item in list)
                {
                    // Paths are stored relative and joined to APP_Path by plain string
                    // concatenation, so any separator must already be part of one of the two
                    // strings.
                    if (!System.IO.File.Exists(App.APP_Path + item))
                        continue;
                    MediaItem image = null;

                    // The extension decides the type: .png, .jpg and .jpeg become 100x100 pictures
                    // (type 0), while anything else gets a 150x112.5 box (a 4:3 ratio) with type
                    // 1.
                    if (item.ToLower().EndsWith(".png") || item.ToLower().EndsWith(".jpg") || item.ToLower().EndsWith(".jpeg"))
                    {
                        image = CreateMediaItem(item, 100, 100, 0);
                    }
                    else
                    {
                        image = CreateMediaItem(item, 150, 112.5, 1);
                    }

                    image.Margin = new Thickness(0, 0, 20, 20);
                    image.Tag = item;
                    image.deleteAction += OnDeleteItem;
                    image.ApplicationAction += OnApplyItem;

                    MediaVideoPanel.Children.Add(image);
                }


            }
            catch (Exception ex)
            {
                LogHelper.Error("加载本地图片出错," + ex.Message, ex);
            }
        }

        /// <summary>
        /// 创建媒体元素
        /// </summary>
        private MediaItem CreateMediaItem(string url, double w, double h, int type)
        {
            // Type 0 loads the file itself as the bitmap; any other type asks ImageHelper for an
            // image taken from the video at that path.
            switch (type)
            {
                case 0:
                    System.Windows.Media.Imaging.BitmapImage bmp = (System.Windows.Media.Imaging.BitmapImage)ImageHelper.LoadImage(App.APP_Path + url);
                    return new MediaItem(w, h, bmp, type, url);
                default:
                    System.Windows.Media.Imaging.BitmapImage bmp1 = (System.Windows.Media.Imaging.BitmapImage)ImageHelper.GetVideoImageByPath(App.APP_Path + url);
                    return new MediaItem(w, h, bmp1, type, url);
            }
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void OnDeleteItem(object sender)
        {
            var messageBox = Message.Show(Application.Current.FindResource("BedelSure") as string, MessageBoxButton.YesNo);
            // Only an explicit No cancels the deletion.
            if (messageBox == MessageBoxResult.No) return;

            try
            {
                var pp = sender as MediaItem;
                // Unsubscribing first stops a removed item from calling this handler again.
                pp.deleteAction -= OnDeleteItem;
                // Pictures (type 0) are also dropped from VideoList and CustomDefaultThemeItems.
                // For other types the thumbnail, the VideoList entry and the file are removed.
                if (pp.MediaType == 0)
                {
                    MediaVideoPanel.Children.Remove(pp);
                    App.mainModelData.VideoList.Remove(pp.FileUrl);
                    var item = App.mainModelData.CustomDefaultThemeItems.FirstOrDefault(b => b.ImageFilePath.ToLower() == pp.FileUrl.ToLower());
                    if (item != null)
                    {
                        App.mainModelData.CustomDefaultThemeItems.Remove(item);
                    }
                    // The file is deleted last. If this throws, the entry is already gone from the
                    // panel and the lists, the success message is skipped, and only the log
                    // records the error.
                    System.IO.File.Delete(App.APP_Path + pp.FileUrl);
                }
                else
                {
                    MediaVideoPanel.Children.Remove(pp);
                    App.mainModelData.VideoList.Remove(pp.FileUrl);
                    //删除动图
                    System.IO.File.Delete(App.APP_Path + pp.FileUrl);
                }

                Message.Show(Application.Current.FindResource("DelSuccess") as string);
            }
            catch (Exception ex)
            {
                LogHelper.Error("删除本地图片出错," + ex.Message);
            }
        }

        /// <summary>
        /// 图片点击事件
        /// </summary>
        private void OnApplyItem(object sender)
        {
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
