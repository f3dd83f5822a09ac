// Stand-in for the Extended WPF Toolkit's MessageBox (assembly Xceed.Wpf.Toolkit), which no
// registry serves: only the members that Base/Message.cs calls, shown through WPF's own box.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class MessageBox : Control
    {
        public static readonly DependencyProperty OkButtonContentProperty =
            DependencyProperty.Register(nameof(OkButtonContent), typeof(object), typeof(MessageBox));

        public object OkButtonContent
        {
            get => GetValue(OkButtonContentProperty);
            set => SetValue(OkButtonContentProperty, value);
        }

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, Style messageBoxStyle)
        {
            return System.Windows.MessageBox.Show(messageText, caption, button);
        }
    }
}
