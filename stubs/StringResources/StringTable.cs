// Stand-in for the obfuscator's hidden string table that DownFileProcess.LookupString reads.
// Nothing is decoded: the text of an id is its own digits (3190 gives "3190").
namespace StringResources
{
    internal static class StringTable
    {
        internal static string JfGtGj0ivt(int id)
        {
            return id.ToString();
        }
    }
}
