/*
 * Holds one labelled reading (a number, a name, a text value and a unit) whose setters each raise
 * a property-changed notification through the MvvmLight base class, and turns the text value into
 * a scaled integer.
 */
using System;
using GalaSoft.MvvmLight;

namespace Base
{
    public class  CpuDate : ObservableObject
    {
        private int _TNumber = 0;

        public int TNumber
        {
            get { return _TNumber; }
            set
            {
                // The notification fires on every set, even when the value is unchanged.
                _TNumber = value;
                this.RaisePropertyChanged(() => TNumber);
            }
        }
        private string _DataName = null;

        public string DataName
        {
            get { return _DataName; }
            set
            {
                _DataName = value;
                this.RaisePropertyChanged(() => DataName);
            }
        }
        private string _DataValue = null;

        public string DataValue
        {
            get { return _DataValue; }
            set
            {
                _DataValue = value;
                this.RaisePropertyChanged(() => DataValue);
            }
        }
        private string _DataUnit = null;

        public string DataUnit
        {
            get { return _DataUnit; }
            set
            {
                _DataUnit = value;
                this.RaisePropertyChanged(() => DataUnit);
            }
        }

        /// <summary>
        /// 写入屏端帧的整数值：DataValue 乘以 scale 后取整，空值为 0
        /// </summary>
        public int FrameValue(double scale = 1)
        {
            double value;
            // Parsing follows the current culture. "12.5" with scale 10 gives 125, Math.Round's
            // default rounds halves to even so 2.5 gives 2, and unparsable text gives 0.
            return double.TryParse(DataValue, out value) ? (int)Math.Round(value * scale) : 0;
        }
    }
}
