/*
 * Observable playback state: a play-type string and the file now playing. Each setter raises a
 * change notification so bound views update.
 */
using GalaSoft.MvvmLight;

namespace SoldeRo.Base
{
    /// <summary>
    /// 播放文件信息
    /// </summary>
    public class PlayFiles : ObservableObject
    {
        /// <summary>
        /// 播放类型：单个文件还是文件夹列表循环播放
        /// </summary>
        private string _PlayType;
        /// <summary>
        /// A free-form string; the code does not restrict which values are allowed.
        /// </summary>
        public string PlayType
        {
            get => _PlayType;
            set
            {
                _PlayType = value;
                RaisePropertyChanged(() => PlayType);
            }
        }

        /// <summary>
        /// 当前播放文件
        /// </summary>
        private PlayFile _CurrentFile;
        /// <summary>
        /// Assigning a new PlayFile notifies bindings, but changing FileUrl on the same instance is
        /// reported only by that PlayFile.
        /// </summary>
        public PlayFile CurrentFile
        {
            get => _CurrentFile; set { _CurrentFile = value; RaisePropertyChanged(() => CurrentFile); }
        }

    }
}
