/*
 * Enumerates two language choices, each member named in Chinese script.
 */
namespace AutoUpdater.Base
{
    public enum LanguageType
    {
        简体中文,
        英文
    }
}
