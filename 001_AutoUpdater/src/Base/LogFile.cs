using System.Runtime.CompilerServices;

namespace AutoUpdater.Base
{
    public class LogFile
    {
        /// <summary>
        /// Write discards the message, so nothing is recorded anywhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Write(string msg)
        {

        }
    }
}
