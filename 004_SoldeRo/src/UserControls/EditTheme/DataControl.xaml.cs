/*
 * A WPF row control for one theme element. Its two button handlers only raise AddEvent or
 * DeleteEvent with itself as sender, so the host decides what they do. Its color handler opens a
 * Windows Forms ColorDialog and writes the pick onto the bound ThemeElement.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using SoldeRo.Base;
using SoldeRo.Model;

namespace SoldeRo.UserControls.EditTheme;

/// <summary>
///     DataControl.xaml 的交互逻辑
/// </summary>
public partial class DataControl
{
    /// <summary>
    /// Raised by the move button's handler, not by an add button.
    /// </summary>
    public event EventHandler AddEvent;

    public event EventHandler DeleteEvent;

    public DataControl()
    {
        InitializeComponent();
    }

    private void btnMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        AddEvent?.Invoke(this, EventArgs.Empty);
    }

    private void btnDelete_MouseDown(object sender, MouseButtonEventArgs e)
    {
        DeleteEvent?.Invoke(this, EventArgs.Empty);
    }

    private void BDPEnterColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Does nothing unless the DataContext is a ThemeElement.
        if (DataContext is not ThemeElement themeElement) return;

        try
        {
            var colorChanged = new ColorDialog();
            if (colorChanged.ShowDialog() == DialogResult.OK)
            {
                // FromRgb makes the colour fully opaque, so any alpha from the dialog is dropped.
                themeElement.Color = Color.FromRgb(colorChanged.Color.R, colorChanged.Color.G, colorChanged.Color.B);

                // Example: R=255, G=0, B=128 gives "#FF0080".
                themeElement.ColorString =
                    $"#{colorChanged.Color.R:X2}{colorChanged.Color.G:X2}{colorChanged.Color.B:X2}";
            }
        }
        catch (Exception exception)
        {
            // Only the message is logged and the exception is swallowed.
            LogHelper.Error(exception.Message);
        }
    }
}
