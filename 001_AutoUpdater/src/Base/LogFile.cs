/*
 * Exposes a static Write entry point that takes a log message.
 */
namespace AutoUpdater.Base
{
    public class LogFile
    {
        public static void Write(string msg)
        {

        }
    }
}
