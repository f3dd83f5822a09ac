using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeRo.Base;
using SoldeRo.Model;

namespace SoldeRo.UserControls.EditTheme
{
    /// <summary>
    /// Interaction logic for UnitControl.xaml
    /// </summary>
    public partial class UnitControl : UserControl
    {
        #region Events
        /// <summary>
        /// Both events pass this control as sender and empty args, so the listener finds the
        /// element through the sender.
        /// </summary>
        public event EventHandler AddEvent;
        public event EventHandler DeleteEvent;
        #endregion
        public UnitControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Functions triggered when adding button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A local copy keeps the null check and the call on the same delegate, even if a
            // handler unsubscribes in between.
            EventHandler handler = this.AddEvent;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        /// <summary>
        /// Functions triggered when deleting button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            EventHandler handler = this.DeleteEvent;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        /// <summary>
        /// Fuctions triggered when color button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Color_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext == null || !(this.DataContext is ThemeElement))
                return;
            try
            {
                System.Windows.Forms.ColorDialog Dialog = new System.Windows.Forms.ColorDialog();

                if (Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ThemeElement element = this.DataContext as ThemeElement;
                    // FromRgb always sets alpha to 255, so only the dialog's red, green and blue
                    // are kept and Color stays opaque like ColorString.
                    element.Color = System.Windows.Media.Color.FromRgb(Dialog.Color.R, Dialog.Color.G, Dialog.Color.B);
                    // The hex string always starts with an opaque "FF" alpha and uses two
                    // upper-case hex digits per channel, so R=255, G=128, B=0 becomes "#FFFF8000".
                    element.ColorString = string.Format("#FF{0:X2}{1:X2}{2:X2}", Dialog.Color.R, Dialog.Color.G, Dialog.Color.B);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the dialog error does not reach the caller.
                LogHelper.Error(ex.Message);
            }
        }
        /// <summary>
        /// Functions triggered when combobox is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex to -1 raises this handler again with no added items. It gets
            // past here only because this check returns before AddedItems[0] is read.
            if (this.DataContext == null || !(this.DataContext is ThemeElement))
            {
                (sender as ComboBox).SelectedIndex = -1;
                return;
            }

            (this.DataContext as ThemeElement).Content = (e.AddedItems[0] as ComboBoxItem).Content as string;
        }
    }
}
