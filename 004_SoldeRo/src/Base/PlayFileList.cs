/*
 * An observable wrapper around a list of PlayFile entries.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace SoldeRo.Base
{
    /// <summary>
    /// 播放文件信息
    /// </summary>
    public class PlayFileList : ObservableObject
    {
        /// <summary>
        /// 多个播放文件
        /// </summary>
        private List<PlayFile> _PlayList;
        /// <summary>
        /// Only replacing the whole list raises a notification. Adding to or removing from the
        /// existing List&lt;PlayFile&gt; does not notify bindings.
        /// </summary>
        public List<PlayFile> PlayList 
        { get=>_PlayList;
            set
            { _PlayList = value;
                RaisePropertyChanged(() => PlayList);
            }
        }

    }
}
