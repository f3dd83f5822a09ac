using System.Windows;

namespace AutoUpdater
{
    /// <summary>
    /// The application that UpdaterLauncher.Main creates and runs with its window.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }
    }
}
