/*
 * Code-behind for a settings page that loads a stored brightness into a slider and, on each
 * left-button release over it, saves the value to an info file, stores it in app model data and
 * passes it to ADBFileHelper.Set_Brightness2. It also turns a link label red on hover and white on
 * leave, and opens clicked links through Process.Start, logging any failure.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Panuon.UI.Silver;
using SoldeRo.Base;

namespace SoldeRo.View
{
    /// <summary>
    /// PageSZ.xaml 的交互逻辑
    /// </summary>
    public partial class PageSZ
    {
        public PageSZ()
        {
            InitializeComponent();
            // The final true makes SetBrightness run even when the slider has already marked the
            // button-up as handled.
            BrightnessSlider.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(SetBrightness), true);
            // Setting Value here writes nothing back, since saving only follows a mouse release.
            BrightnessSlider.Value = XmlHelper.GetBrightness();
        }

        private void PageSZ_OnLoaded(object b, RoutedEventArgs e)
        {
        }

        private void WebSiteUrl_OnMouseMove(object b, MouseEventArgs e)
        {
            LbWebSiteUrl.Foreground = new SolidColorBrush(Colors.Red);
        }

        private void LbWebSiteUrl_OnMouseLeave(object b, MouseEventArgs e)
        {
            LbWebSiteUrl.Foreground = new SolidColorBrush(Colors.White);
        }

        private void WebSiteUrl_OnRequestNavigate(object b, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                // Handled is set only after the process starts without throwing.
                e.Handled = true;
            }
            catch (System.Exception ex)
            {
                LogHelper.Error($"Error.HandleURLError\n{ex.Message}");
            }
        }

        private void SetBrightness(object b, MouseButtonEventArgs e)
        {
            // BaseDirectory already ends with a separator, so plain concatenation forms the path;
            // the full double text is stored, such as "37.6".
            XmlHelper.WriteInfo($"{System.AppDomain.CurrentDomain.BaseDirectory}{StaticConfig.config_Info.SysInfo_File}", "Brightness",
                BrightnessSlider.Value.ToString());
            // The screen follows the slider, and the settings keep it for the next connection.
            App.mainModelData.BrightnessIndex = (int)BrightnessSlider.Value;
            // The int cast truncates, so 37.6 becomes 37 here and in BrightnessIndex.
            ADBFileHelper.Set_Brightness2((int)BrightnessSlider.Value);
        }
    }
}
