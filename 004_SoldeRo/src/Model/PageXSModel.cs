/*
 * Holds page-level playback, temperature, brightness and theme settings as bindable properties,
 * each setter storing its value and raising a change notification through the base class. Two
 * setters also push their value into the shared mainModelData, and assigning PlayType derives the
 * RandomPlay and LoopPlay flags, so a bound view sees those flags update before PlayType itself is
 * notified.
 */
using System.Runtime.CompilerServices;
using static SoldeRo.App;

namespace SoldeRo.Model
{
    public class PageXSModel : Base.ShareData
    {
        bool isHuashidu = false;

        public bool IsHuaShiDu
        {
            get { return isHuashidu; }
            set {
                isHuashidu = value;
                // True maps to Temperature 0 and false to 1; the notification fires on every
                // assignment, even when the value is unchanged.
                if (value)
                {
                    mainModelData.Temperature = 0;
                }
                else
                {
                    mainModelData.Temperature = 1;
                }

                RaisePropertyChanged(() => IsHuaShiDu);
            }
        }

        bool isRandomPlay = false;

        public bool RandomPlay
        {
            get { return isRandomPlay; }
            set
            {
                isRandomPlay = value;
                RaisePropertyChanged(() => RandomPlay);
            }
        }

        bool isLoopPlay = false;

        public bool LoopPlay
        {
            get { return isLoopPlay; }
            set
            {
                isLoopPlay = value;
                RaisePropertyChanged(() => LoopPlay);
            }
        }

        /// <summary>
        /// PlayMode and PlayModeFile are plain stored strings; nothing here keeps PlayMode in step
        /// with PlayType.
        /// </summary>
        string playMode = "搜索顺序播放";

        public string PlayMode
        {
            get { return playMode; }
            set { playMode = value; RaisePropertyChanged(() => PlayMode); }
        }

        string playModeFile = "";

        public string PlayModeFile
        {
            get { return playModeFile; }
            set { playModeFile = value; RaisePropertyChanged(() => PlayModeFile); }
        }

        PlayTypeWay playType = PlayTypeWay.列表顺序播放;

        public PlayTypeWay PlayType
        {
            get { return playType; }
            set
            {
                playType = value;
                // Each case assigns both flags through their setters, so each raises its own
                // notification; assigning RandomPlay or LoopPlay directly does not update PlayType
                // back.
                switch (value)
                {
                    case PlayTypeWay.标签顺序播放:
                        RandomPlay = false;
                        LoopPlay = false;
                        break;
                    case PlayTypeWay.随机播放:
                        RandomPlay = true;
                        LoopPlay = false;
                        break;
                    case PlayTypeWay.列表顺序播放:
                    // Default shares this branch, so any enum value without its own case leaves
                    // both flags false.
                    default:
                        RandomPlay = false;
                        LoopPlay = false;
                        break;
                    case PlayTypeWay.列表顺序循环播放:
                        RandomPlay = false;
                        LoopPlay = true;
                        break;
                }

                RaisePropertyChanged(() => PlayType);
            }
        }

        int brightnessIndex = 0;

        public int BrightnessIndex
        {
            get { return brightnessIndex; }
            set 
            {
                brightnessIndex = value;
                // Copied to mainModelData as given; no range is enforced here.
                mainModelData.BrightnessIndex = value;

                RaisePropertyChanged(() => BrightnessIndex);
            }
        }

        bool isDefaultTheme = true;

        public bool IsDefaultTheme
        {
            get { return isDefaultTheme; }
            set {
                isDefaultTheme = value;
                RaisePropertyChanged(() => IsDefaultTheme);
            }
        }
    }
}
