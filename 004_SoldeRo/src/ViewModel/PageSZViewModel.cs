/*
 * Settings-page data context that creates a PageSZModel for binding and exposes MainLoadCommand,
 * which runs MainLoad.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using SoldeRo.Model;

namespace SoldeRo.ViewModel
{
    /// <summary>
    /// 设置界面数据上下文类
    /// </summary>
    public class PageSZViewModel
    {
        private PageSZModel _pageSZModel;
        public PageSZModel pageSZModel
        {
            get => _pageSZModel;
            set => _pageSZModel = value;
        }

        private ICommand _MainLoadCommand;

        public ICommand MainLoadCommand
        {
            get => _MainLoadCommand;
            set => _MainLoadCommand = value;
        }

        public PageSZViewModel()
        {
            pageSZModel = new PageSZModel();
            // False is RelayCommand's keepTargetAlive flag, so the command holds only a weak
            // reference to this object's MainLoad.
            MainLoadCommand = new RelayCommand((Action)MainLoad, false);
        }

        public void MainLoad()
        {


        }
    }

}
