/*
 * Launches external executables with hidden windows and redirected standard streams, and packs
 * their printed text and exit code into a RunResult. ConstrucProcess supplies the shared start
 * settings. Run captures the output of a single invocation. RunAsContinueMode keeps one process
 * alive and feeds it a sequence of input lines, reading the reply after each through ReadStream.
 * Neither method lets an exception escape: any failure becomes Success = false with a message in
 * OutputString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace SoldeRo.Base
{
    public class ProcessHelper
    {
        /// <summary>
        /// 本程序的进程名（exe 文件名，不含扩展名）
        /// </summary>
        public static string ProcessName => Process.GetCurrentProcess().ProcessName;

        public static string ConvertToUpper(string value)
        {
            return value.ToUpper();
        }

        /// <summary>
        /// Outcome of one run; Success only reports that the process started and was waited for, so
        /// a nonzero ExitCode can still come with Success true.
        /// </summary>
        public class RunResult
        {
            public bool Success;
            public int ExitCode;

            public string OutputString;

            /// <summary>
            /// Keyed by the zero-based position of each moreArgs entry and holding the text read
            /// after that line was sent; it stays null after Run.
            /// </summary>
            public Dictionary<int,string> MoreOutputString;

            /// <summary>
            /// Builds a one-line summary; carriage returns and line feeds in the extra outputs are
            /// escaped, so "ok\r\n" shows as the literal characters ok\r\n.
            /// </summary>
            public string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{{Success:{0}, ExitCode:{1}, OutputString:{2}}}", this.Success, this.ExitCode, this.OutputString);
                if (MoreOutputString != null)
                {
                    foreach(KeyValuePair<int,string> kv in MoreOutputString)
                    {
                        sb.AppendFormat("{{Index:{0}, OutputString:{1}}}", kv.Key, kv.Value.Replace("\r","\\r").Replace("\n","\\n"));
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Milliseconds RunAsContinueMode sleeps after each input line before reading; it is
        /// static, so changing it affects every caller.
        /// </summary>
        public static int WaitTime = 50;
        /// <summary>
        /// Every launch goes through here; UseShellExecute must be false for stream redirection to
        /// be allowed, and standard output is decoded as UTF-8.
        /// </summary>
        private static Process ConstrucProcess()
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.UseShellExecute = false;                        //必需要有
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;       //隐藏窗口
            proc.StartInfo.RedirectStandardInput = true;                  //标准输入
            proc.StartInfo.RedirectStandardError = true;                  //标准错误
            proc.StartInfo.RedirectStandardOutput = true;                  //标准输出
            proc.StartInfo.StandardOutputEncoding = Encoding.UTF8;
            return proc;
        }
        /// <summary>
        /// 连续调用exe
        /// </summary>
        public static RunResult RunAsContinueMode(string exePath, string args, string[] moreArgs)
        {
            RunResult result = new RunResult();
            try
            {
                System.Diagnostics.Process proc = ConstrucProcess();
                proc.StartInfo.FileName = exePath;
                proc.StartInfo.Arguments = args;
                proc.Start();
                // An empty line is sent first, and whatever is printed after it becomes
                // OutputString before any moreArgs entry is written.
                proc.StandardInput.WriteLine();
                result.OutputString = ReadStream(proc);
                result.MoreOutputString = new Dictionary<int, string>();
                // Each entry is written with an extra carriage return and followed by a pause of
                // WaitTime ms; output arriving after ReadStream sees an empty pipe ends up in the
                // next entry's text. A null moreArgs throws here and is reported through the
                // general catch.
                for (int i=0;i<moreArgs.Length;i++)
                {
                    proc.StandardInput.WriteLine(moreArgs[i] + "\r");
                    System.Threading.Thread.Sleep(ProcessHelper.WaitTime);
                    result.MoreOutputString.Add(i,ReadStream(proc));

                }
                // Blocks until the process ends; standard input is not closed first, so the
                // process has to exit on its own after the last line.
                proc.WaitForExit();//cleaning
                result.ExitCode = proc.ExitCode;
                result.Success = true;
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                result.Success = false;
                result.OutputString = string.Format("错误代码{0} {1}", exception.NativeErrorCode, exception.NativeErrorCode);
            }
            catch (System.Exception e)
            {
                result.Success = false;
                result.OutputString = e.ToString();
            }
            return result;
        }

        /// <summary>
        /// 执行exe
        /// </summary>
        public static RunResult Run(string exePath, string args)
        {
            RunResult result = new RunResult();
            try
            {
                System.Diagnostics.Process proc = ConstrucProcess();
                proc.StartInfo.FileName = exePath;
                proc.StartInfo.Arguments = args;
                proc.Start();
                // Standard error is read alongside standard output, so a program that fills one
                // pipe while the other is still open cannot block.
                var errorText = proc.StandardError.ReadToEndAsync();

                // Standard output is read to the end only if Peek already reports a character;
                // otherwise OutputString stays null unless error text follows.
                if (proc.StandardOutput.Peek() > -1)
                {
                    //正常输出
                    result.OutputString = proc.StandardOutput.ReadToEnd();
                }
                // Non-empty error text replaces any standard output, so only one of the two is
                // returned; reading Result also waits until the error stream is fully drained.
                if (errorText.Result.Length > 0)
                {
                    //错误输出
                    result.OutputString = errorText.Result;
                }
                proc.WaitForExit();//cleaning
                result.ExitCode = proc.ExitCode;
                result.Success = true;
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                result.Success = false;
                result.OutputString = string.Format("错误代码{0} {1}", exception.NativeErrorCode, exception.NativeErrorCode);
            }
            catch (System.Exception e)
            {
                result.Success = false;
                result.OutputString = e.ToString();
            }
            return result;
        }

        /// <summary>
        /// Read waits for at least one character, then the loop keeps appending while Peek reports
        /// more, so the text returned is whatever had arrived before a momentary pause.
        /// </summary>
        static string ReadStream(Process proc)
        {
            StringBuilder result = new StringBuilder();
            do
            {
                result.Append((char)proc.StandardOutput.Read());
            }
            while (proc.StandardOutput.Peek() > -1);
            return result.ToString();
        }
    }
}
