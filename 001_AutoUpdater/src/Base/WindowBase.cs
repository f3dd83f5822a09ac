/*
 * Base WPF window that, when constructed, merges two resource dictionaries into the application
 * resources and applies the application's "DefaultStyle". Once loaded, it finds named parts of the
 * "DefaultGrid" template and wires them up for closing, minimising and dragging the window.
 * YesButton and NoButton are set only in the Loaded handler and are null before then.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AutoUpdater.Base
{
    public class WindowBase : Window
    {
        private bool m_AllowSizeToContent;
        private Button m_NoButton;
        private Button m_YesButton;
        private Canvas m_GridContent;

        public Button YesButton
        {
            get => m_YesButton;
            set => m_YesButton = value;
        }

        public Button NoButton
        {
            get => m_NoButton;
            set => m_NoButton = value;
        }

        public Canvas GridContent
        {
            get => m_GridContent;
            set => m_GridContent = value;
        }

        public bool AllowSizeToContent
        {
            get => m_AllowSizeToContent;
            set
            {
                // True makes the window fit its content; false returns to manual sizing, so
                // explicit Width and Height apply again.
                SizeToContent = value ? SizeToContent.WidthAndHeight : SizeToContent.Manual;
                m_AllowSizeToContent = value;
            }
        }

        public WindowBase()
        {
            // Runs before DesignerInit so the merged dictionaries are already in place when the
            // style lookup happens.
            InitializeComponent();
            DesignerInit();
            Loaded += WindowBase_Loaded;
        }

        /// <summary>
        /// Derived windows can override this to change what the minimise button does.
        /// </summary>
        protected virtual void MinWin()
        {
            WindowState = WindowState.Minimized;
        }

        private void WindowBase_Loaded(object sender,RoutedEventArgs e)
        {
            // Named template parts can only be found once the template has been applied to this
            // window, so this lookup waits for Loaded.
            var topControl = (ControlTemplate) Application.Current.Resources["DefaultGrid"];
            var thisBorder = (Border) topControl.FindName("ThisBorder",this);
            var closeButton = (Button) topControl.FindName("CloseApp",this);
            var minButton = (Button) topControl.FindName("MinWin",this);
            YesButton = (Button) topControl.FindName("YesButton",this);
            NoButton = (Button) topControl.FindName("NoButton",this);

            closeButton.Click += (o,args) => { Close(); };
            minButton.Click += (o,args) => MinWin();
            thisBorder.MouseMove += (o,args) =>
            {
                // DragMove may only be called while the left button is held down.
                if (args.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            };
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        private void DesignerInit()
        {
            Style = (Style) Application.Current.Resources["DefaultStyle"];
        }

        private void InitializeComponent()
        {
            var appResources = Application.Current.Resources;
            appResources.MergedDictionaries.Add(Application.LoadComponent(new Uri("Resources/ColorsDictionary.xaml", UriKind.Relative)) as ResourceDictionary);
            appResources.MergedDictionaries.Add(Application.LoadComponent(new Uri("Resources/UIResources.xaml", UriKind.Relative)) as ResourceDictionary);
        }
    }
}
