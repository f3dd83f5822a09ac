/*
 * Shows a message with two buttons captioned from the ID_YES and ID_NO application resources;
 * clicking either stores the choice in YesBtnSelected and closes the window.
 */
using AutoUpdater.Base;
using System.Windows;

namespace AutoUpdater.View
{
    /// <summary>
    /// A message with Yes/No buttons; YesBtnSelected tells which one closed it.
    /// </summary>
    public partial class AlertWin : WindowBase
    {
        public bool YesBtnSelected { get; private set; }

        public AlertWin(string message)
        {
            InitializeComponent();
            // Text, captions and handlers are set only once the window has loaded; closing it any
            // other way leaves YesBtnSelected at its default false.
            Loaded += (o, e) =>
            {
                txtMsg.Text = message;
                YesButton.Content = Application.Current.FindResource("ID_YES").ToString();
                NoButton.Content = Application.Current.FindResource("ID_NO").ToString();
                YesButton.Click += (s, a) => { YesBtnSelected = true; Close(); };
                NoButton.Click += (s, a) => { YesBtnSelected = false; Close(); };
            };
        }
    }
}
