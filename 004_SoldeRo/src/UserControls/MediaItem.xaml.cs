/*
 * Shows one media thumbnail as a clickable tile. The five-argument constructor sizes the image,
 * pads the control by 20 on each axis, and stores the file path and type for handlers to read.
 * Clicks on the delete image or on the canvas raise an event that carries the tile itself, so a
 * subscriber can tell which tile was hit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SoldeRo.UserControls
{
    /// <summary>
    /// Interaction logic for MediaItem.xaml
    /// </summary>
    public partial class MediaItem : UserControl
    {
        public event Action<Object> deleteAction;

        public event Action<Object> ApplicationAction;

        public int MediaType { get; set; }

        public String FileUrl { get; set; }

        public MediaItem()
        {
            InitializeComponent();
        }

        public MediaItem(double width, double height, ImageSource imageSource, int type, String fileUrl)
        {
            InitializeComponent();
            // The tile is 20 larger than its image on each axis. For example, a 100 by 80 image
            // gives a 120 by 100 control.
            this.Width = width + 20;
            this.DataContext = this;

            FileUrl = fileUrl;
            MediaType = type;
            circleImage.Height = height;
            this.Height = height + 20;
            circleImage.Width = width;
            circleImage.ImageSource = imageSource;
            // Only type 1 (a video) shows the play marker; pictures are type 0.
            if(type == 1) { 
                circleImage.videoIcon.Visibility = Visibility.Visible; 
            }
        }

        private void Image_Del_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // If nothing has subscribed, the null-conditional call makes the click do nothing.
            deleteAction?.Invoke(this);

        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ApplicationAction?.Invoke(this);
        }

    }
}
