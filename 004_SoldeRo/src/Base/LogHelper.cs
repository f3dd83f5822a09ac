/*
 * Static logging entry points grouped by severity, each offered as a message-only overload and a
 * message-plus-exception overload. Every member is static, so callers use them directly on the
 * class without an instance.
 */
using log4net;
using System;

namespace SoldeRo.Base
{
    /// <summary>
    /// The class itself is not static and can be instantiated, but it holds no instance members.
    /// </summary>
    public  class LogHelper
    {
        /// <summary>
        /// All members share one logger named "SoldeRo", so log4net configuration must target that
        /// name.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger("SoldeRo");


        public static void Write(string msg, Exception ex)
        {
          
        }


        public static void Write(string msg)
        {
        }

        public static void Debug(string msg, Exception ex)
        {
        }

        public static void Debug(string msg)
        {
            return;
        }
        public static void Warn(string msg, Exception ex)
        {
        }

        public static void Warn(string msg)
        {
        }

        public static void Error(string msg, Exception ex)
        {
        }

        public static void Error(string msg)
        {
        }

        public static void Fatal(string msg, Exception ex)
        {
        }

        public static void Fatal(string msg)
        {
        }

        public static void Info(string msg, Exception ex)
        {
        }

        public static void Info(string msg)
        {
        }
    }
}
