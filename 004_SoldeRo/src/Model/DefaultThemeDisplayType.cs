using System.Runtime.CompilerServices;

namespace SoldeRo.Model
{
    /// <summary>
    /// Chooses how the default theme is drawn: a plain color, an image, or a theme image.
    /// </summary>
    public enum DefaultThemeDisplayType
    {
        Color,
        Image,
        ThemeImage
    }
}
