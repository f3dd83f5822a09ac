/*
 * An observable holder for one playable file's location.
 */
using GalaSoft.MvvmLight;

namespace SoldeRo.Base
{
    /// <summary>
    /// 播放文件信息
    /// </summary>
    public class PlayFile : ObservableObject
    {
        private string _FileUrl;
        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value is the
        /// same.
        /// </summary>
        public string FileUrl { get => _FileUrl; set { _FileUrl = value; RaisePropertyChanged(() => FileUrl); } }
    }
}
