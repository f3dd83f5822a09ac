/*
 * Shows modal prompts through the Xceed WPF Toolkit message box, titled from the ID_TIP resource,
 * with the OK button relabeled from ID_CLOSE; each call builds a new Style for this.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace AutoUpdater.Base
{
    /// <summary>
    /// Message Prompt
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Show a message which can be close
        /// </summary>
        /// <param name="msg">the message</param>
        public static void Show(string msg)
        {
            Style style = new Style { };
            // FindResource throws if the key is missing from the application's resources, and the
            // cast needs a string value.
            style.Setters.Add(new Setter(MessageBox.OkButtonContentProperty, (string)Application.Current.FindResource("ID_CLOSE")));

            MessageBox.Show(msg, (string)Application.Current.FindResource("ID_TIP"), MessageBoxButton.OK, style);


        }

        /// <summary>
        /// Lets the caller pick the buttons and returns the choice; only the OK label is
        /// overridden, so any other buttons keep the toolkit's labels.
        /// </summary>
        public static MessageBoxResult Show(string msg, MessageBoxButton messageBox)
        {
            Style style = new Style { };
            style.Setters.Add(new Setter(MessageBox.OkButtonContentProperty, (string)Application.Current.FindResource("ID_CLOSE")));
            return MessageBox.Show(msg, (string)Application.Current.FindResource("ID_TIP"), messageBox, style);
        }
    }
}
