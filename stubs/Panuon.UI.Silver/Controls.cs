// Stand-in for the Panuon.UI.Silver WPF control library, which no registry serves: only the
// members that SoldeRo's code and XAML use, built on plain WPF controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Panuon.UI.Silver
{
    /// <summary>An on/off switch: a toggle button.</summary>
    public class Switch : ToggleButton
    {
    }

    /// <summary>A busy indicator that its owner closes.</summary>
    public interface IPendingHandler
    {
        void Close();
    }

    public static class WindowExtensions
    {
        /// <summary>Shows a small modeless window with the title and content over the owner.</summary>
        public static IPendingHandler ShowWaitingBar(this Window owner, string content, string title)
        {
            var bar = new WaitingBar
            {
                Owner = owner,
                Title = title,
                Content = new TextBlock { Text = content, Margin = new Thickness(16) },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize
            };
            bar.Show();
            return bar;
        }

        private class WaitingBar : Window, IPendingHandler
        {
        }
    }
}
