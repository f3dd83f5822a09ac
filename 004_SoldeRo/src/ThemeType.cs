/*
 * Two theme choices. DefaultTheme is 0, so an unset value means DefaultTheme.
 */
using System.Runtime.CompilerServices;

namespace SoldeRo
{
    public enum ThemeType
    {
        DefaultTheme,
        CustomTheme
    }
}
