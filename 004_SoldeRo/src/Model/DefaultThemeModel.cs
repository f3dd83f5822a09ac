using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace SoldeRo.Model
{
    /// <summary>
    /// Chooses how the default theme is drawn: a plain color, an image, or a theme image.
    /// Numeric values are explicit so a stored or transmitted integer maps to the same look even if
    /// members are reordered; keep them stable.
    /// </summary>
    public enum DefaultThemeDisplayType
    {
        SingleColor = 0,
        GradationColor = 1,
        Image = 2,
        Color,
        ThemeImage
    }
    /// <summary>
    /// Theme record bound to the UI. Every setter skips unchanged values, so PropertyChanged fires
    /// only on a real change and bindings do not loop or redraw needlessly.
    /// </summary>
    public class DefaultThemeModel : ViewModelBase
    {
        private string _ThemeTitle;

        /// <summary>
        /// Sets and gets the ThemeTitle property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string ThemeTitle
        {
            get
            {
                return _ThemeTitle;
            }

            set
            {
                // String comparison is by value, so assigning an equal string raises nothing; null
                // and empty are treated as different values.
                if (_ThemeTitle == value)
                {
                    return;
                }
                
                _ThemeTitle = value;
                // The lambda form names the property at compile time, so a rename keeps the
                // notification name in step.
                RaisePropertyChanged(() => ThemeTitle);
            }
        }


        private string _ThemeName;

        /// <summary>
        /// Sets and gets the ThemeName property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string ThemeName
        {
            get
            {
                return _ThemeName;
            }

            set
            {
                if (_ThemeName == value)
                {
                    return;
                }

                _ThemeName = value;
                RaisePropertyChanged(() => ThemeName);
            }
        }

        private int _Index;

        /// <summary>
        /// Sets and gets the Index property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }

            set
            {
                if (_Index == value)
                {
                    return;
                }

                _Index = value;
                RaisePropertyChanged(() => Index);
            }
        }
        /// <summary>
        /// Backing field for ThemeIndexForDevice; the field name does not match the property, so
        /// search by property when tracing device index use.
        /// </summary>
        private int _DeviceId;

        /// <summary>
        /// Sets and gets the ThemeIndexForDevice property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public int ThemeIndexForDevice
        {
            get
            {
                return _DeviceId;
            }

            set
            {
                if (_DeviceId == value)
                {
                    return;
                }

                _DeviceId = value;
                RaisePropertyChanged(() => ThemeIndexForDevice);
            }
        }


        private string _ImageFilePath;

        /// <summary>
        /// Sets and gets the ImageFilePath property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string ImageFilePath
        {
            get
            {
                return _ImageFilePath;
            }

            set
            {
                if (_ImageFilePath == value)
                {
                    return;
                }

                _ImageFilePath = value;
                RaisePropertyChanged(() => ImageFilePath);
            }
        }

        private string _ThumbImageFilePath;

        /// <summary>
        /// Sets and gets the ThumbImageFilePath property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string ThumbImageFilePath
        {
            get
            {
                return _ThumbImageFilePath;
            }

            set
            {
                if (_ThumbImageFilePath == value)
                {
                    return;
                }

                _ThumbImageFilePath = value;
                RaisePropertyChanged(() => ThumbImageFilePath);
            }
        }

        /// <summary>
        /// FontColors and BackgroundColors are plain strings; their format is decided by the code
        /// that reads and writes them, not checked here.
        /// </summary>
        private string _FontColors;

        /// <summary>
        /// Sets and gets the FontColors property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string FontColors
        {
            get
            {
                return _FontColors;
            }

            set
            {
                if (_FontColors == value)
                {
                    return;
                }

                _FontColors = value;
                RaisePropertyChanged(() => FontColors);
            }
        }


        private string _BackgroundColors;

        /// <summary>
        /// Sets and gets the BackgroundColors property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string BackgroundColors
        {
            get
            {
                return _BackgroundColors;
            }

            set
            {
                if (_BackgroundColors == value)
                {
                    return;
                }

                _BackgroundColors = value;
                RaisePropertyChanged(() => BackgroundColors);
            }
        }

        /// <summary>
        /// Angle is stored as given with no range check, so values outside 0 to 359 or negative
        /// values pass through unchanged.
        /// </summary>
        private int _Angle;

        /// <summary>
        /// Sets and gets the Angle property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public int Angle
        {
            get
            {
                return _Angle;
            }

            set
            {
                if (_Angle == value)
                {
                    return;
                }

                _Angle = value;
                RaisePropertyChanged(() => Angle);
            }
        }




        /// <summary>
        /// Defaults to SingleColor (0) until set, because an unassigned enum field holds zero.
        /// </summary>
        private DefaultThemeDisplayType _Type;

        /// <summary>
        /// Sets and gets the Type property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public DefaultThemeDisplayType Type
        {
            get
            {
                return _Type;
            }

            set
            {
                // Enum comparison is by numeric value, so casting an undefined integer into Type
                // is accepted and raises a change.
                if (_Type == value)
                {
                    return;
                }

                _Type = value;
                RaisePropertyChanged(() => Type);
            }
        }
    }
}
