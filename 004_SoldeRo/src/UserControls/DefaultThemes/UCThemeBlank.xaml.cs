/*
 * A WPF user control whose code-behind shows or collapses the element named mainBorder through two
 * properties. Both setters write the same Visibility, so whichever is set last decides it. It also
 * holds a timer and load, unload and tick handlers.
 */
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace SoldeRo.UserControls.DefaultThemes
{
    /// <summary>
    /// Logique d'interaction pour UCThemeBlank.xaml
    /// </summary>
    public partial class UCThemeBlank : UserControl
    {
        DispatcherTimer logTimer = new DispatcherTimer();

        /// <summary>
        /// Tracks the last value written to DisplayBackground, not the border's real visibility,
        /// which ForegroundUC can change.
        /// </summary>
        bool _displayBackground = true;
        string _foregroundUC;
        public bool DisplayBackground
        {
            get { return _displayBackground; }
            set {
                _displayBackground = value;

                if (_displayBackground)
                    mainBorder.Visibility = Visibility.Visible;
                else
                    mainBorder.Visibility = Visibility.Collapsed;
            }
        }
        public string ForegroundUC
        {
            get { return _foregroundUC; }
            // Only an exact empty string shows the border; null or other text leaves visibility
            // unchanged.
            set { _foregroundUC = value; if(_foregroundUC == string.Empty){ mainBorder.Visibility = Visibility.Visible; }; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "<En attente>")]
        public UCThemeBlank()
        {
            // Creates mainBorder, which both property setters use.
            InitializeComponent();
        }


        #region Synchronisation
        private void LogTimer_Tick(object b, EventArgs h) 
        { 
        }
        private void OnLoaded(object b, RoutedEventArgs h) 
        { 
        }
        private void OnUnloaded(object b, RoutedEventArgs h) 
        { 
        }
        #endregion
    }
}
