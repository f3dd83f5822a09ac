/*
 * A mutable struct of configuration file names and a CPU warning value; as a value type, assigning
 * it copies every field.
 */
namespace DaemonService
{
    public struct Config_Info
    {
        public string SysInfo_File;
        public string PlayFiles_File;
        public string Video_MoRen_File;
        public string Jpg_MoRen1_File;
        public string Jpg_MoRen2_File;
        public string Jpg_MoRen3_File;
        public string Jpg_MoRen4_File;
        public double CPUWarnValue;
        public string DeleteFilePlay;
        public string ClearFilePlay;
    }
}
