/*
 * Stores the values a page displays as properties that call the base class's RaisePropertyChanged
 * on every assignment, so anything bound to them is told of each write. Most properties are
 * strings ending in _Show that hold text ready to show. Some have an int ending in _Percentage
 * that the summaries describe as a progress bar. The class formats and computes nothing, so
 * whoever writes a value must also write its paired member. The last three properties,
 * UpdateIndex, IsMinOrClose and IsOpenStart, also copy each new value into App.mainModelData
 * before notifying.
 */
namespace SoldeRo.Model
{
    /// <summary>
    /// RaisePropertyChanged comes from ShareData. There is no constructor, so every string starts
    /// null and every int starts 0 until someone assigns it.
    /// </summary>
    public class PageYJModel : SoldeRo.Base.ShareData
    {
        #region Model
        /// <summary>
        /// 温度单位
        /// </summary>
        public string TemperatureUnit
        {
            get { return _TemperatureUnit; }
            // Every setter here follows the same order: store the field, then notify. There is no
            // equality check, so assigning the current value still raises a notification. The
            // lambda names the property in code rather than in a string, so the notified name
            // follows a rename.
            set { _TemperatureUnit = value; this.RaisePropertyChanged(() => TemperatureUnit); }
        }
        private string _TemperatureUnit;
        /// <summary>
        /// 软件版本
        /// </summary>
        public string SoftwareVersion
        {
            get { return _SoftwareVersion; }
            set { _SoftwareVersion = value; this.RaisePropertyChanged(() => SoftwareVersion); }
        }
        private string _SoftwareVersion;

        /// <summary>
        /// CpuWenDu
        /// </summary>
        public string CpuWenDu_Show
        {
            get { return _CpuWenDu_Show; }
            set { _CpuWenDu_Show = value; this.RaisePropertyChanged(() => CpuWenDu_Show); }
        }
        private string _CpuWenDu_Show;
        /// <summary>
        /// CpuSpeed
        /// </summary>
        public string CpuSpeed_Show
        {
            get { return _CpuSpeed_Show; }
            set { _CpuSpeed_Show = value; this.RaisePropertyChanged(() => CpuSpeed_Show); }
        }
        private string _CpuSpeed_Show;
        /// <summary>
        /// Cpu转速进度条
        /// </summary>
        public int CpuSpeed_Percentage
        {
            get { return _CpuSpeed_Percentage; }
            // The int is passed through unchecked, with no clamping. Keeping it in the range the
            // bound progress bar expects is up to the caller. Nothing here links it to
            // CpuSpeed_Show, so the text and the bar can disagree if only one is written.
            set { _CpuSpeed_Percentage = value; this.RaisePropertyChanged(() => CpuSpeed_Percentage); }
        }
        private int _CpuSpeed_Percentage;
        /// <summary>
        /// CPU功率
        /// </summary>
        public string CpuPower_Show
        {
            get { return _CpuPower_Show; }
            set { _CpuPower_Show = value; this.RaisePropertyChanged(() => CpuPower_Show); }
        }
        private string _CpuPower_Show;

        /// <summary>
        /// CPU负载
        /// </summary>
        public string CpuFuZai_Show
        {
            get { return _CpuFuZai_Show; }
            set { _CpuFuZai_Show = value; this.RaisePropertyChanged(() => CpuFuZai_Show); }
        }
        private string _CpuFuZai_Show;
        /// <summary>
        /// CpuFuZai负载进度条
        /// </summary>
        public int CpuFuZai_Percentage
        {
            get { return _CpuFuZai_Percentage; }
            // Like CpuSpeed_Percentage, this is independent of its _Show partner CpuFuZai_Show and
            // accepts any int.
            set { _CpuFuZai_Percentage = value; this.RaisePropertyChanged(() => CpuFuZai_Percentage); }
        }
        private int _CpuFuZai_Percentage;
        /// <summary>
        /// CpuVoltage
        /// </summary>
        public string CpuVoltage_Show
        {
            get { return _CpuVoltage_Show; }
            set { _CpuVoltage_Show = value; this.RaisePropertyChanged(() => CpuVoltage_Show); }
        }
        private string _CpuVoltage_Show;
        /// <summary>
        /// CpuFszs
        /// </summary>
        public string CpuFszs_Show
        {
            // CpuFszs_Show and CpuSbzs_Show are plain strings with no paired percentage property.
            get { return _CpuFszs_Show; }
            set { _CpuFszs_Show = value; this.RaisePropertyChanged(() => CpuFszs_Show); }
        }
        private string _CpuFszs_Show;
        /// <summary>
        /// CpuSbzs
        /// </summary>
        public string CpuSbzs_Show
        {
            get { return _CpuSbzs_Show; }
            set { _CpuSbzs_Show = value; this.RaisePropertyChanged(() => CpuSbzs_Show); }
        }
        private string _CpuSbzs_Show;
        /// <summary>
        /// GpuFszs
        /// </summary>
        public string GpuFszs_Show
        {
            get { return _GpuFszs_Show; }
            set { _GpuFszs_Show = value; this.RaisePropertyChanged(() => GpuFszs_Show); }
        }
        private string _GpuFszs_Show;
        /// <summary>
        /// GpuWenDu
        /// </summary>
        public string GpuWenDu_Show
        {
            get { return _GpuWenDu_Show; }
            set { _GpuWenDu_Show = value; this.RaisePropertyChanged(() => GpuWenDu_Show); }
        }
        private string _GpuWenDu_Show;
        /// <summary>
        /// GpuSpeed
        /// </summary>
        public string GpuSpeed_Show
        {
            get { return _GpuSpeed_Show; }
            set { _GpuSpeed_Show = value; this.RaisePropertyChanged(() => GpuSpeed_Show); }
        }
        private string _GpuSpeed_Show;
        /// <summary>
        /// Gpu转速进度条
        /// </summary>
        public int GpuSpeed_Percentage
        {
            get { return _GpuSpeed_Percentage; }
            set { _GpuSpeed_Percentage = value; this.RaisePropertyChanged(() => GpuSpeed_Percentage); }
        }
        private int _GpuSpeed_Percentage;
        /// <summary>
        /// GpuFuZai
        /// </summary>
        public string GpuFuZai_Show
        {
            get { return _GpuFuZai_Show; }
            set { _GpuFuZai_Show = value; this.RaisePropertyChanged(() => GpuFuZai_Show); }
        }
        private string _GpuFuZai_Show;
        /// <summary>
        /// GpuFuZai负载进度条
        /// </summary>
        public int GpuFuZai_Percentage
        {
            get { return _GpuFuZai_Percentage; }
            // Unchecked like the CPU percentages. GpuFuZai_Show must be written separately to stay
            // in step with it.
            set { _GpuFuZai_Percentage = value; this.RaisePropertyChanged(() => GpuFuZai_Percentage); }
        }
        private int _GpuFuZai_Percentage;
        /// <summary>
        /// GpuVoltage
        /// </summary>
        public string GpuVoltage_Show
        {
            get { return _GpuVoltage_Show; }
            set { _GpuVoltage_Show = value; this.RaisePropertyChanged(() => GpuVoltage_Show); }
        }
        private string _GpuVoltage_Show;
        /// <summary>
        /// GPU功率
        /// </summary>
        public string GpuPower_Show
        {
            get { return _GpuPower_Show; }
            set { _GpuPower_Show = value; this.RaisePropertyChanged(() => GpuPower_Show); }
        }
        private string _GpuPower_Show;
        /// <summary>
        /// RamCapacity
        /// </summary>
        public string RamCapacity_Show
        {
            get { return _RamCapacity_Show; }
            // RamCapacity_Show, RamUsed_Show, RamAvailable_Show and RamUsageRate_Show are
            // independent strings. Nothing here derives one from another, so keeping them
            // consistent is up to the writer.
            set { _RamCapacity_Show = value; this.RaisePropertyChanged(() => RamCapacity_Show); }
        }
        private string _RamCapacity_Show;
        /// <summary>
        /// RamUsed
        /// </summary>
        public string RamUsed_Show
        {
            get { return _RamUsed_Show; }
            set { _RamUsed_Show = value; this.RaisePropertyChanged(() => RamUsed_Show); }
        }
        private string _RamUsed_Show;
        /// <summary>
        /// RamAvailable
        /// </summary>
        public string RamAvailable_Show
        {
            get { return _RamAvailable_Show; }
            set { _RamAvailable_Show = value; this.RaisePropertyChanged(() => RamAvailable_Show); }
        }
        private string _RamAvailable_Show;
        /// <summary>
        /// RamUsageRate
        /// </summary>
        public string RamUsageRate_Show
        {
            get { return _RamUsageRate_Show; }
            set { _RamUsageRate_Show = value; this.RaisePropertyChanged(() => RamUsageRate_Show); }
        }
        private string _RamUsageRate_Show;
        /// <summary>
        /// RamUsageRate进度条
        /// </summary>
        public int RamUsageRate_Percentage
        {
            get { return _RamUsageRate_Percentage; }
            // Holds the number for the bar, while RamUsageRate_Show holds the text. Writing one
            // does not update the other.
            set { _RamUsageRate_Percentage = value; this.RaisePropertyChanged(() => RamUsageRate_Percentage); }
        }
        private int _RamUsageRate_Percentage;
        /// <summary>
        /// HddWenDu
        /// </summary>
        public string HddWenDu_Show
        {
            get { return _HddWenDu_Show; }
            set { _HddWenDu_Show = value; this.RaisePropertyChanged(() => HddWenDu_Show); }
        }
        private string _HddWenDu_Show;
        /// <summary>
        /// HddCapacity
        /// </summary>
        public string HddCapacity_Show
        {
            get { return _HddCapacity_Show; }
            set { _HddCapacity_Show = value; this.RaisePropertyChanged(() => HddCapacity_Show); }
        }
        private string _HddCapacity_Show;

        /// <summary>
        /// HddUsedRate进度条
        /// </summary>
        public int HddUsedRate_Percentage
        {
            // Unlike the CPU, GPU and RAM pairs, this percentage has no matching used-rate _Show
            // string. HddCapacity_Show is the only other Hdd figure besides HddWenDu_Show.
            get { return _HddUsedRate_Percentage; }
            set { _HddUsedRate_Percentage = value; this.RaisePropertyChanged(() => HddUsedRate_Percentage); }
        }
        private int _HddUsedRate_Percentage;

        /// <summary>
        /// 上传速率
        /// </summary>
        public string LanUploadSpeed_Show
        {
            // The Lan speed strings carry whatever unit text the writer puts in them. No
            // conversion or formatting happens here.
            get { return _LanUploadSpeed_Show; }
            set { _LanUploadSpeed_Show = value; this.RaisePropertyChanged(() => LanUploadSpeed_Show); }
        }
        private string _LanUploadSpeed_Show;
        /// <summary>
        /// 下载速率
        /// </summary>
        public string LanDownloadSpeed_Show
        {
            get { return _LanDownloadSpeed_Show; }
            set { _LanDownloadSpeed_Show = value; this.RaisePropertyChanged(() => LanDownloadSpeed_Show); }
        }
        private string _LanDownloadSpeed_Show;
        /// <summary>
        /// 更新方式：0 手动更新，1 自动更新（SoftwareUpdateValue）
        /// </summary>
        public int UpdateIndex
        {
            get { return _UpdateIndex; }
            // The value is written to the local field and to App.mainModelData.UpdateIndex before
            // notifying, so handlers reacting to the change already see the shared copy updated.
            // If App.mainModelData is null, the assignment throws after the local field is set and
            // before any notification. The getter reads only the local field, so later changes
            // made directly on App.mainModelData are not reflected here.
            set { _UpdateIndex = value; App.mainModelData.UpdateIndex = value; this.RaisePropertyChanged(() => UpdateIndex); }
        }
        /// <summary>
        /// Starts at 0. That value reaches App.mainModelData only once the setter is called.
        /// </summary>
        private int _UpdateIndex;
        /// <summary>
        /// 是否最小化到托盘或者关闭到托盘
        /// </summary>
        public bool IsMinOrClose
        {
            get { return _IsMinOrClose; }
            // Same write-through order as UpdateIndex: local field, then
            // App.mainModelData.IsMinOrClose, then notification.
            set { _IsMinOrClose = value; App.mainModelData.IsMinOrClose = value; this.RaisePropertyChanged(() => IsMinOrClose); }
        }
        /// <summary>
        /// The initializer sets the field directly and bypasses the setter, so constructing this
        /// model does not write false into App.mainModelData.IsMinOrClose.
        /// </summary>
        private bool _IsMinOrClose = false;
        /// <summary>
        /// 是否开启开机启动
        /// </summary>
        public bool IsOpenStart
        {
            get { return _IsOpenStart; }
            // Only records the flag and mirrors it into App.mainModelData.IsOpenStart. Nothing in
            // this class acts on it.
            set { _IsOpenStart = value; App.mainModelData.IsOpenStart = value; this.RaisePropertyChanged(() => IsOpenStart); }
        }
        private bool _IsOpenStart;
        #endregion
    }
}
