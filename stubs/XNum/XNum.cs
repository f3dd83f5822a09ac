// Stand-in for the obfuscator's hidden string table that SimulationUIHelper reads through
// XNum.GetXianshi. Nothing is decoded: the text of an id is its own digits (2050 gives "2050").
// Compiled into SoldeRo.exe.
namespace SoldeRo.UserControls
{
    internal static class XNum
    {
        internal static string GetXianshi(int id)
        {
            return id.ToString();
        }
    }
}
