/*
 * Shows Xceed toolkit message boxes whose caption comes from the application resource "Msg.Error"
 * and whose OK button text comes from "Msg.OK". Both overloads look the strings up through
 * Application.Current on each call, so a WPF application with both keys defined as strings must be
 * running.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;

namespace SoldeRo.Base
{
    public class Message
    {

        public static void Show(string msg)
        {
            // A fresh Style is built per call; FindResource throws when the key is missing, and
            // the cast fails if the resource is not a string.
            System.Windows.Style style = new System.Windows.Style();
            style.Setters.Add(new System.Windows.Setter(Xceed.Wpf.Toolkit.MessageBox.OkButtonContentProperty, (string)(System.Windows.Application.Current.FindResource("Msg.OK"))));
            Xceed.Wpf.Toolkit.MessageBox.Show(msg, (string)System.Windows.Application.Current.FindResource("Msg.Error"),MessageBoxButton.OK, style);

        }

        /// <summary>
        /// Returns the button the user chose; only the OK button text is restyled, so Yes, No or
        /// Cancel keep the toolkit's default captions.
        /// </summary>
        public static MessageBoxResult Show(string msg,MessageBoxButton messageBox)
        {
            System.Windows.Style style = new System.Windows.Style();
            style.Setters.Add(new System.Windows.Setter(Xceed.Wpf.Toolkit.MessageBox.OkButtonContentProperty, (string)(System.Windows.Application.Current.FindResource("Msg.OK"))));
           return Xceed.Wpf.Toolkit.MessageBox.Show(msg, (string)System.Windows.Application.Current.FindResource("Msg.Error"), messageBox, style);

        }
    }
}
