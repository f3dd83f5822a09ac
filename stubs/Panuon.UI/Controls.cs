// Stand-in for the Panuon.UI WPF control library, which no registry serves: only the controls
// that SoldeRo's XAML uses, as the plain WPF controls they extend.
using System.Windows.Controls;

namespace Panuon.UI
{
    public class PUComboBox : ComboBox
    {
    }

    public class PUSlider : Slider
    {
    }
}
