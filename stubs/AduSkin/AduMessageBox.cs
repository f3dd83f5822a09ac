// Stand-in for the AduSkin WPF library's message box, which no registry serves: only the calls
// that SoldeRo makes, shown through WPF's own message box (which keeps its own button texts).
using System.Windows;

namespace AduSkin.Controls.Metro
{
    public static class AduMessageBox
    {
        public static MessageBoxResult ShowYesNo(string messageBoxText, string caption, string yesButtonText, string noButtonText)
        {
            return MessageBox.Show(messageBoxText, caption, MessageBoxButton.YesNo);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(messageBoxText, caption, button);
        }
    }
}
