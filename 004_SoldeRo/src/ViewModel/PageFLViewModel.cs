/*
 * Registers key "page_fl" with the relative URI View/Main/PageFL.xaml on the application's
 * navigation service whenever this view model is constructed.
 */
using System;
using SoldeRo.View.Main;

namespace SoldeRo.ViewModel
{
    /// <summary>
    /// 风扇列表ViewModel
    /// </summary>
    public class PageFLViewModel
    {
        public PageFLViewModel()
        {
            PageFL page = new PageFL();
            App.NavigationService.Configure("page_fl", new Uri("View/Main/PageFL.xaml", UriKind.Relative));
        }
    }
}
