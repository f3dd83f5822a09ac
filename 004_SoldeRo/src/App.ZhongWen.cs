/*
 * Fills the shared InfoDate.CpuDates collection with CPU entries in a fixed sequence, then calls
 * SetLanguage(0), all from one static method on the partial App class. Two private overloads build
 * each CpuDate, differing only in whether a remark is set.
 */
using SoldeRo.Base;

namespace SoldeRo
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Entries reach CpuDates in the order of these calls, and SetLanguage runs only after
        /// every entry has been added.
        /// </summary>
        public static void ZhongWen()
        {
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            // These two entries use the three-argument overload so that they also carry a remark.
            AddCpu("", "", "");
            AddCpu("", "", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            AddCpu("", "");
            SetLanguage(0);
        }

        /// <summary>
        /// Remark is not assigned here, so it keeps whatever default CpuDate gives it.
        /// </summary>
        private static void AddCpu(string name, string code)
        {
            var cpu = new CpuDate
            {
                Name = name,
                Code = code
            };
            InfoDate.CpuDates.Add(cpu);
        }

        private static void AddCpu(string name, string code, string remark)
        {
            var cpu = new CpuDate
            {
                Name = name,
                Code = code,
                Remark = remark
            };
            InfoDate.CpuDates.Add(cpu);
        }
    }
}
