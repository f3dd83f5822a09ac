/*
 * Wraps an ImageDealerUnsafe child control, passing the bitmap and area parameters straight
 * through to it and re-raising its OnCutImage callback as a bubbling routed event. The child is
 * created and subscribed in the constructor but only joins the visual tree when Loaded fires, so
 * cutting does nothing before then.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace SoldeRo.UserControls
{
    public partial class ImageDealer : UserControl
    {
        /// <summary>
        /// Bubble routing lets any ancestor element handle the cut result through AddHandler
        /// without holding a reference to this control.
        /// </summary>
        public static readonly RoutedEvent OnCutImagingEventHandler =
               EventManager.RegisterRoutedEvent("OnCutImaging", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageDealer));

        public event RoutedEventHandler OnCutImaging
        {
            add { AddHandler(OnCutImagingEventHandler, value); }
            remove { RemoveHandler(OnCutImagingEventHandler, value); }
        }

        ImageDealerUnsafe _ImageDealerU;
        BitmapImage bimg;
        public BitmapImage BitSource       // 屏幕上的图片
        {
            get { return bimg; }
            set { 
                bimg = value; 
                // The same reference is handed to the inner control, so both always point at one
                // bitmap.
                this._ImageDealerU.BitSource = value;
            }
        }
        public ImageDealer()
        {
            InitializeComponent();
            this._ImageDealerU = new ImageDealerUnsafe();
            this._ImageDealerU.OnCutImage += _ImageDealerU_OnCutImage;
        }

        public void setImageAreaParemater(double x, double y, double width, double height)
        {
            _ImageDealerU.setImageAreaParemater(x, y, width, height);
        }
        
        /// 截取屏幕上的区域
        public void CutImage()
        {
            // Returns quietly rather than throwing, because the inner control is added to MainGrid
            // only in UserControl_Loaded.
            if (this.IsLoaded == false)
                return;
            if (_ImageDealerU == null)
                throw new Exception("请绑定imageDealerUnsafe(ImageDealerUnsafe)");
            _ImageDealerU.CutImage();
        }
       
        /// 截取图片的事件
        private  void _ImageDealerU_OnCutImage(Base.CutImgInfo b)
        {
            // The cut result travels as the event's original source, so handlers read it from
            // RoutedEventArgs.OriginalSource (routing resets Source to this control); the event
            // bubbles to ancestors.
            this.RaiseEvent(new RoutedEventArgs(ImageDealer.OnCutImagingEventHandler, b)); 
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, and adding an
            // element that already has this parent would throw.
            if (!MainGrid.Children.Contains(this._ImageDealerU))
            {
                MainGrid.Children.Add(this._ImageDealerU);
            }

        }
    }

}
