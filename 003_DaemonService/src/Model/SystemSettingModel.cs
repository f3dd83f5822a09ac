/*
 * Holds the user-facing settings as observable properties for data binding and can turn them into
 * an XML string. One shared instance is created lazily through Default. The constructor calls
 * Init, so every new instance starts from the same defaults. Any instance that XmlSerializer
 * builds while reading XML also starts from them, and elements absent from that XML keep the
 * defaults. Each setter stores its value and raises PropertyChanged through ViewModelBase, and
 * Serialize writes the public properties that are not marked XmlIgnore.
 */
using GalaSoft.MvvmLight;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Model
{
    [Serializable]
    public class SystemSettingModel : ViewModelBase
    {
        static SystemSettingModel _default;
        public static SystemSettingModel Default
        {
            // Created on the first read and kept in _default, so later reads return the same
            // object and a change made through it is seen by every holder of Default.
            get
            {
                if (_default == null)
                {
                    _default = new SystemSettingModel();
                }
                return _default;
            }
        }


        private bool isMinOrClose;
        /// <summary>
        /// 是否最小化 or 关闭
        /// </summary>
        [XmlElement(ElementName = "IsMinOrClose")]
        public bool IsMinOrClose
        {
            get { return isMinOrClose; }
            // There is no equality check here, so assigning the current value still raises
            // PropertyChanged; IsConnection is the only property that skips unchanged values.
            set
            {
                isMinOrClose = value;
                RaisePropertyChanged("IsMinOrClose");
            }
        }


        private bool _isConnection;
        /// <summary>
        /// Connection state is left out of the XML that Serialize produces and is not set by Init,
        /// so a new instance reports false.
        /// </summary>
        [XmlIgnore]
        public bool IsConnection
        {
            get
            {
                return _isConnection;
            }
            set
            {
                // Returning early avoids a PropertyChanged event when the state is unchanged; for
                // example, setting true twice raises the event once.
                if (_isConnection == value)
                {
                    return;

                }
                _isConnection = value;
                RaisePropertyChanged("IsConnection");
            }
        }




        private bool _isPowerBoot;
        /// <summary>
        /// 是否开机启动
        /// </summary>
        [XmlElement(ElementName = "IsPowerBoot")]
        public bool IsPowerBoot
        {
            get
            {
                return _isPowerBoot;
            }
            set
            {
                _isPowerBoot = value;
                RaisePropertyChanged("IsPowerBoot");
            }
        }




        private int _language;
        /// <summary>
        /// 语言
        /// </summary>
        [XmlElement(ElementName = "Language")]
        public int Language
        {
            get { return _language; }
            set
            {
                _language = value;
                RaisePropertyChanged("Language");
            }
        }



        /// <summary>
        /// Excluded from Serialize output, and its only source in this class is Init, which sets it
        /// to 1.
        /// </summary>
        private int _temperatureUnit;
        /// <summary>
        /// 温度单位
        /// </summary>
        [XmlIgnore]
        public int TemperatureUnit
        {
            get { return _temperatureUnit; }
            set
            {
                _temperatureUnit = value;
                RaisePropertyChanged("TemperatureUnit");
            }
        }



        /// <summary>
        /// Initialized to 50 here and set to 50 again by Init, so construction raises a change for
        /// Brightness even though the value stays the same.
        /// </summary>
        private int _brightness = 50;
        /// <summary>
        /// 屏幕亮度
        /// </summary>
        [XmlElement(ElementName = "Brightness")]
        public int Brightness
        {
            get { return _brightness; }
            set
            {
                _brightness = value;
                RaisePropertyChanged("Brightness");
            }
        }



   




        private bool wenDuHint;
        /// <summary>
        /// 异常提示
        /// </summary>
        [XmlElement(ElementName = "WenDuHint")]
        public bool WenDuHint
        {
            get { return wenDuHint; }
            set
            {
                wenDuHint = value;
                RaisePropertyChanged("WenDuHint");
            }
        }


        private int wenDuThreshold;
        /// <summary>
        /// 温度阈值
        /// </summary>
        [XmlElement(ElementName = "WenDuThreshold")]
        public int WenDuThreshold
        {
            get { return wenDuThreshold; }
            set
            {
                wenDuThreshold = value;
                RaisePropertyChanged("WenDuThreshold");
            }

        }

        [XmlIgnore]
        private string softWareVersion;
        /// <summary>
        /// Written to XML as the SoftWareVersion element. Init sets all three version strings, so
        /// an instance built without stored values reports V1.0.6, V1.0 and V1.0.
        /// </summary>
        [XmlElement(ElementName = "SoftWareVersion")]
        public string SoftWareVersion
        {
            get { return softWareVersion; }
            set
            {
                softWareVersion = value;
                RaisePropertyChanged("SoftWareVersion");
            }
        }

        private string guJianVersion;
        [XmlElement(ElementName = "GuJianVersion")]
        public string GuJianVersion
        {
            get { return guJianVersion; }
            set
            {
                guJianVersion = value;
                RaisePropertyChanged("GuJianVersion");
            }
        }
        private string terminalVersion;
        [XmlElement(ElementName = "TerminalVersion")]
        public string TerminalVersion
        {
            get { return terminalVersion; }
            set
            {
                terminalVersion = value;
                RaisePropertyChanged("TerminalVersion");
            }
        }




        /// <summary>
        /// Calling Init here makes each setter fire PropertyChanged during construction, before any
        /// handler can be attached, so those events reach no listener.
        /// </summary>
        public SystemSettingModel()
        {
            Init();
        }




        /// <summary>
        /// 默认参数
        /// </summary>
        public void Init()
        {
            Brightness = 50;
            IsPowerBoot = true;
            IsMinOrClose = true;
            Language = 0;
            TemperatureUnit = 1;
            WenDuHint = true;
            WenDuThreshold = 100;
            SoftWareVersion = "V1.0.6";
            GuJianVersion = "V1.0";
            TerminalVersion = "V1.0";

        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {

            // s先序列化成xml
            var xml = new StringBuilder();
            // GetType() uses the runtime type, so a subclass instance is written with its own
            // public members as well.
            var serializer = new XmlSerializer(GetType());
            // StringWriter reports UTF-16 as its encoding, so the XML declaration at the top of
            // the returned string names utf-16.
            using (var writer = new StringWriter(xml))
            {
                serializer.Serialize(writer, this);
            }
            // Disposing the writer leaves the StringBuilder intact, so its text is complete here.
            return xml.ToString();
        }

    }

}
