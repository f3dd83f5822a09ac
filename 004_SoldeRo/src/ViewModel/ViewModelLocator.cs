/*
 * Registers the application's view models and a navigation service in the MvvmLight SimpleIoc
 * container, and exposes each view model through a property that resolves it via the common
 * service locator. The constructor must run before any property is read, because it is what points
 * the service locator at SimpleIoc. Navigation depends on design mode: the designer gets a
 * container-built navigation service, while the running app gets one preconfigured with page keys.
 */
using System;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using SoldeRo.ViewModel;
namespace SoldeRo.ViewModel
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Each property asks the container on every read, and SimpleIoc hands back the same
        /// default instance each time.
        /// </summary>
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();
        public PageYJViewModel YingJian => ServiceLocator.Current.GetInstance<PageYJViewModel>();
        public PageXSViewModel XianShi => ServiceLocator.Current.GetInstance<PageXSViewModel>();
        public PageSZViewModel SheZhi => ServiceLocator.Current.GetInstance<PageSZViewModel>();
        public PageTZViewModel TiaoZheng => ServiceLocator.Current.GetInstance<PageTZViewModel>();
        public ViewModelLocator()
        {
            // This must come before any property access, or ServiceLocator.Current has no provider
            // to resolve from.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<PageYJViewModel>();
            SimpleIoc.Default.Register<PageXSViewModel>();
            SimpleIoc.Default.Register<PageSZViewModel>();
            SimpleIoc.Default.Register<PageTZViewModel>();

            // The configured instance is built even in design mode, but it is only registered when
            // not in design mode.
            var navigationService = getNavigationService();

            // In design mode the container constructs an unconfigured NavigationService itself; at
            // runtime the factory returns the instance holding the page mappings.
            if (ViewModelBase.IsInDesignModeStatic)
                SimpleIoc.Default.Register<INavigationService, NavigationService>();
            else
                SimpleIoc.Default.Register<INavigationService>(() => navigationService);

        }

        /// <summary>
        /// Keys passed to navigation calls elsewhere must match one of the keys configured here.
        /// </summary>
        private INavigationService getNavigationService()
        {
            var navigationService = new NavigationService();

            navigationService.Configure("YJPage", new Uri("öisha_hJ~j}c}rVP|x}V~vPW{r~~m}hQtz|n~;", UriKind.Relative));
            navigationService.Configure("XSPage", new Uri("aoJsDoivsjQfzsVXgQ~;", UriKind.Relative));
            navigationService.Configure("TZPage", new Uri("rfPgoQqmgtTywqwJXVow<", UriKind.Relative));
            navigationService.Configure("SZPage", new Uri("bwxJsVkctwW|Pfbmk|<", UriKind.Relative));
            navigationService.Configure("YJDetail", new Uri("wqVkVhj}~wmgccD74RDm", UriKind.Relative));

            return navigationService;
        }

        public static void Cleanup()
        {
        }
    }
}
