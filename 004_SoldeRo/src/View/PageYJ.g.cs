#pragma warning disable 1591

namespace SoldeRo.View {
    using System;
    
    
    /// <summary>
    /// PageYJ
    /// </summary>
    public class PageYJ : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector {
        
        
        #line 31 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
        internal SoldeRo.View.PageYJ YJPage;
        
        #line default
        #line hidden
        
        
        #line 568 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
        internal SoldeRo.UserControls.ImageVideo myImg;
        
        #line default
        #line hidden
        
        
        #line 573 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
        internal SoldeRo.UserControls.CustomThemeControl customThemeControl;
        
        #line default
        #line hidden
        
        
        #line 591 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
        internal Panuon.UI.PUComboBox SoftwareUpdate;
        
        #line default
        #line hidden
        
        
        #line 619 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
        internal Panuon.UI.Silver.Switch IsOpenStart;
        
        #line default
        #line hidden
        
        
        #line 637 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
        internal Panuon.UI.Silver.Switch IsMinOrClose;
        
        #line default
        #line hidden
        
        private const string InitializeErrorMessage = "";
        
        private const string VideoSuffixFirst = "";
        
        private const string VideoSuffixSecond = "";
        
        private bool _contentLoaded;
        
        public PageYJ() {
            try {
                InitializeComponent();
            }
            catch (Exception ex) {
                SoldeRo.Base.LogHelper.Error(InitializeErrorMessage + ex.Message, ex);
            }
        }
        
        private void YJPage_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            SoldeRo.Model.MainModel model = App.mainModelData;
            if (model.CustomThemeIndex != -1 && model.CustomThemeItems.Count > model.CustomThemeIndex) {
                myImg.Visibility = System.Windows.Visibility.Collapsed;
                customThemeControl.Visibility = System.Windows.Visibility.Visible;
                SoldeRo.Model.ThemeComboxItem item = model.CustomThemeItems[model.CustomThemeIndex];
                customThemeControl.LoadTheme(item.FilePath);
            }
            else {
                myImg.Visibility = System.Windows.Visibility.Visible;
                customThemeControl.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        
        private void YJPage_Unloaded(object sender, System.Windows.RoutedEventArgs e) {
            if (myImg.SourceUrl.EndsWith(VideoSuffixFirst) || myImg.SourceUrl.EndsWith(VideoSuffixSecond)) {
                App.CurrentTimSpan = myImg.MyVideo.Position;
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/SoldeRo;component/view/yj/pageyj.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.YJPage = ((SoldeRo.View.PageYJ)(target));
            
            #line 44 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
            this.YJPage.Loaded += new System.Windows.RoutedEventHandler(this.YJPage_Loaded);
            
            #line default
            #line hidden
            
            #line 64 "..\..\..\..\..\..\..\View\YJ\PageYJ.xaml"
            this.YJPage.Unloaded += new System.Windows.RoutedEventHandler(this.YJPage_Unloaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.myImg = ((SoldeRo.UserControls.ImageVideo)(target));
            return;
            case 3:
            this.customThemeControl = ((SoldeRo.UserControls.CustomThemeControl)(target));
            return;
            case 4:
            this.SoftwareUpdate = ((Panuon.UI.PUComboBox)(target));
            return;
            case 5:
            this.IsOpenStart = ((Panuon.UI.Silver.Switch)(target));
            return;
            case 6:
            this.IsMinOrClose = ((Panuon.UI.Silver.Switch)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
