/*
 * Backs the main window by acting on one shared MainModel taken from App.mainModelData, exposing
 * window, menu, load and language commands that the view binds to. The constructor wires the
 * commands and starts a timer that keeps copying device state from App.shareData into the model.
 * Menu clicks and window load navigate by page key through the navigation service, store
 * PageIndex, and refresh PageTitle from application string resources. A language change updates
 * the model, the application and the device, then tells other listeners through MessageBus.
 * Closing either hides the window to the tray or shuts the application down, depending on
 * IsMinOrClose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SoldeRo.Base;
using SoldeRo.Model;
using SoldeRo.View;
 using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;

namespace SoldeRo.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        string titleStr;
        INavigationService _naviSer;
        DispatcherTimer DPTimer;
        MainModel _mainModel;
        public MainModel mainModel
        {
            get { return _mainModel; }
            set { _mainModel = value; }
        }
        ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get { return _CloseCommand; }
            set { _CloseCommand = value; }
        }

        ICommand _MinCommand;
        public ICommand MinCommand
        {
            get { return _MinCommand; }
            set { _MinCommand = value; }
        }


        ICommand _MainLoadCommand;
        public ICommand MainLoadCommand
        {
            get { return _MainLoadCommand; }
            set { _MainLoadCommand = value; }
        }


        ICommand _MenuClickCommand;
        public ICommand MenuClickCommand
        {
            get { return _MenuClickCommand; }
            set { _MenuClickCommand = value; }
        }


        ICommand _LanguageSelectCommand;
        public ICommand LanguageSelectCommand
        {
            get { return _LanguageSelectCommand; }
            set { _LanguageSelectCommand = value; }
        }

        public MainViewModel()
        {
            titleStr = AppDomain.CurrentDomain.BaseDirectory + "str_title";
            DPTimer = new DispatcherTimer();
            try
            {
                // Any exception from this point on is only logged, and the remaining assignments
                // are skipped, so later commands can stay null.
                _naviSer = CommonServiceLocator.ServiceLocator.Current.GetInstance<INavigationService>();
                mainModel = App.mainModelData;
                CloseCommand = new RelayCommand<MainWindow>(CloseWindow);
                MenuClickCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(MenuClick);
                LanguageSelectCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(LanguageSelect);
                MinCommand = new RelayCommand<MainWindow>(MinWindow);
                MainLoadCommand = new RelayCommand(MainLoad);
                dataInitWork();
            }

            catch (Exception ex)
            {
                LogHelper.Error("MainViewModel" + ex.Message);
            }
        }

        private void dataInitWork()
        {
            // At 0.1 s the tick runs about ten times a second, polling App.shareData.SheBei into
            // the model; an exception in one tick is logged and the next tick tries again.
            DPTimer.Interval = TimeSpan.FromSeconds(0.1);
            DPTimer.IsEnabled = true;
            DPTimer.Start();
            DPTimer.Tick += new EventHandler((o, e) =>
            {
                try
                {
                    mainModel.SheBei = App.shareData.SheBei;
                }
                catch (Exception ex)
                {
                    LogHelper.Info("", ex);
                }

            });
        }

        public void MenuClick(object obj)
        {
            try
            {
                // The parameter's text must parse as an int: "1" opens XSPage, while "abc" throws
                // FormatException, which is logged and rethrown to the caller.
                var pageIndex = int.Parse(obj.ToString());
                // Clicking the page already shown does nothing, and MainLoad sets index 0 so the
                // first page is covered too.
                if (pageIndex == mainModel.PageIndex) return;
                if (pageIndex == 0)
                {
                    _naviSer.NavigateTo("YJPage");
                }
                else if (pageIndex == 1)
                {
                    _naviSer.NavigateTo("XSPage");
                }
                else if (pageIndex == 2)
                {
                     _naviSer.NavigateTo("SZPage");
                }
                // An index outside 0 to 2 navigates nowhere, yet it is still stored here, and
                // PageTitle_Update then leaves the title as it was.
                mainModel.PageIndex = pageIndex;
                PageTitle_Update(mainModel.PageIndex);
            }
            catch (Exception ex)
            {
                LogHelper.Error("菜单切换报错：" + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Maps 0, 1 and 2 to their resource keys; the cast throws if a key is missing or is not a
        /// string, and any other index leaves PageTitle unchanged.
        /// </summary>
        public void PageTitle_Update(int PageIndex)
        {
            if (PageIndex == 0)
            {
                mainModel.PageTitle = (string)Application.Current.FindResource("str_SMEnable");
                return;
            }

            if (PageIndex == 1)
            {
                mainModel.PageTitle = (string)Application.Current.FindResource("str_fan_param");
                return;
            }

            if (PageIndex == 2)
            {
                mainModel.PageTitle = (string)Application.Current.FindResource("str_Setting");
                return;
            }
            return;
        }

        public void CloseWindow(MainWindow mw)
        {
            try
            {
                // When true, the close button only minimizes the window, removes it from the
                // taskbar and shows the tray icon, so the process keeps running.
                if (App.mainModelData.IsMinOrClose)
                {
                    mw.ShowInTaskbar = true;
                    mw.WindowState = WindowState.Minimized;
                    mw.ShowInTaskbar = false;
                    mw.notifyIcon.Visible = true;
                }
                else
                {
                    // On a real exit, the flag and the CloseScreen device call come first, then a
                    // 500 ms pause on the calling thread, then tray icon removal and application
                    // shutdown.
                    App.StopSend21 = true;
                    ADBFileHelper.Set_ImageVideoOrDelete(App.CloseScreen);
                    System.Threading.Thread.Sleep(500);
                    mw.notifyIcon.Visible = false;
                    App.Application_Exit();
                    Application.Current.Shutdown();
                }
                  
             }
            catch (Exception ex)
            {
                LogHelper.Error("CloseWindow" + ex.Message);
            }
        }

        public void MinWindow(MainWindow mw)
        {
            try
            {
                // Unlike the tray path in CloseWindow, this keeps the window on the taskbar.
                mw.ShowInTaskbar = true;
                mw.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                LogHelper.Info("MinWindow" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Opens the hardware page on window load and sets index 0 to match, so the first menu
        /// click on page 0 is ignored.
        /// </summary>
        public void MainLoad()
        {
            try
            {
                _naviSer.NavigateTo("YJPage");
                mainModel.PageIndex = 0;
                mainModel.PageTitle = (string)Application.Current.FindResource("str_SMEnable");
            }
            catch (Exception ex)
            {
                LogHelper.Error("OnMainWindowLoad" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Guards LanguageSelect against running again while a change is already in progress.
        /// </summary>
        bool Page_is_checked = false;
        public void LanguageSelect(object obj)
        {
            // The handler returns at once while the flag is set, so a nested call made during the
            // steps below does nothing.
            if (Page_is_checked) return;
            try
            {
                Page_is_checked = true;
                int index = int.Parse(obj.ToString());

                // Selecting the current language returns early, but the finally block still clears
                // the guard flag.
                if (index == mainModel.LanguageIndex) return;

                // The model index is stored before App.Set_SystemLanguage and the device call run,
                // and the title is refreshed afterwards so it reads from the new resources.
                mainModel.LanguageIndex = index;
                App.Set_SystemLanguage();
                ADBFileHelper.Set_Language(index);

                PageTitle_Update(mainModel.PageIndex);

                GetCPUTemp.GetHardDiskSpace();

                // Listeners subscribed to "Language_update" receive the new index after all local
                // updates have finished.
                MessageBus.Instance.Publish("Language_update", index);
            }
            catch (Exception ex)
            {
                LogHelper.Error("LanguageSelect:" + ex.Message);
            }
            finally 
            {
                Page_is_checked = false;
            }
        }

    }
}
