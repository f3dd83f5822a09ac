/*
 * Holds one row of displayed values (a number, a name, display text, an integer from the device
 * and a unit) as a bindable object; each setter stores its value and then notifies listeners
 * through MvvmLight's ObservableObject so bound views refresh.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace SoldeRo.Model
{
    /// <summary>
    /// HOME画面の表示部分
    /// </summary>
    public class DisplayDataItem : ObservableObject
    {
        /// <summary>
        /// Fields are set directly rather than through the properties, so construction raises no
        /// PropertyChanged; strings start empty instead of null, so bound text shows blank.
        /// </summary>
        public DisplayDataItem()
        {
            _AgreementNumber = 0;
            _Name = "";
            _Data = "";
            _Unit = "";
            _DeviceData = 0;
        }

        /// <summary>
        /// Id
        /// </summary>
        private int _AgreementNumber;

        public int AgreementNumber
        {
            get
            {
                return _AgreementNumber;
            }
            set
            {
                // There is no equality check in these setters, so assigning the same value again
                // still raises PropertyChanged.
                _AgreementNumber = value;
                RaisePropertyChanged(() => AgreementNumber);
            }
        }

        /// <summary>
        /// 項目名
        /// </summary>
        private string _Name;

        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// 表示データ
        /// </summary>
        private string _Data;
        public string Data
        {
            get
            {
                return _Data;
            }
            set
            {
                _Data = value;
                RaisePropertyChanged(() => Data);
            }
        }

        /// <summary>
        /// Deviceからのデータ
        /// </summary>
        private int _DeviceData;
        public int DeviceData
        {
            get
            {
                return _DeviceData;
            }
            set
            {
                // Setting DeviceData leaves Data unchanged; the display text must be assigned
                // separately.
                _DeviceData = value;
                RaisePropertyChanged(() => DeviceData);
            }
        }

        /// <summary>
        /// 単位
        /// </summary>
        private string _Unit;
        public string Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                _Unit = value;
                RaisePropertyChanged(() => Unit);
            }
        }
    }
}
