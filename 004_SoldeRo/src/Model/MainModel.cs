/*
 * Holds the application's settings as an observable object whose property setters all raise change
 * notifications for UI binding, and persists them as XML through XmlSerializer. Load either
 * deserializes the file or falls back to Init's defaults, and falls back again on any exception,
 * so callers always receive a usable instance. Members marked XmlIgnore (the theme selection
 * indexes and theme lists) are never written, so after loading they hold constructor values and
 * defaultTheme_List is refilled from InitDefaultThemeList. Save overwrites the whole file with the
 * current public, non-ignored state, including the public VideoList field.
 */
using Panuon.UI.Silver;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO;
using System.Xml.Serialization;
using SoldeRo.Base;
using SoldeRo.ViewModel;

namespace SoldeRo.Model
{
    public class MainModel : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor and runs it during Load, so
        /// every instance, deserialized ones included, starts with empty lists and CustomThemeIndex
        /// at -1.
        /// </summary>
        public MainModel()
        {
            // Init does not touch this value, so -1 is also what fresh default settings carry.
            CustomThemeIndex = -1;

            defaultTheme_List_Org = new List<DefaultThemeModel>();

            VideoList = new List<string>();
            CustomThemeItems = new List<ThemeComboxItem>();
            defaultTheme_List = new List<DefaultThemeModel>();
            CustomDefaultThemeItems = new List<DefaultThemeModel>();
        }
        /// <summary>
        /// Sets first-run defaults and appends the nine built-in themes to defaultTheme_List; it
        /// appends rather than replaces, so calling it twice on one instance doubles the list.
        /// </summary>
        public void Init()
        {
            PageIndex = 0;
            LanguageIndex = 0;

            IsMinOrClose = true;
            IsOpenStart = true;
            UpdateIndex = 0;
            PageTitle = "";

            Temperature = 1;
            ThemeIndex = 0;
            // Default brightness index 3, Temperature 1 and PlayType 关闭 are the values a missing
            // or unreadable settings file yields.
            BrightnessIndex = 3;
            PlayType = PlayTypeWay.关闭;

            InitDefaultThemeList(defaultTheme_List);
        }
        /// <summary>
        /// 读取设置文件：没有文件时用默认设置；读取失败时也用默认设置
        /// </summary>
        public static MainModel Load(string path)
        {
            // Whichever branch runs, model is assigned before use: the file path, the missing-file
            // path and the catch block each create one.
            MainModel model;
            try
            {
                // A missing file is not an error: defaults are built and nothing is logged or
                // written back here.
                if (!File.Exists(path))
                {
                    model = new MainModel();
                    model.Init();
                }
                else
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(MainModel));
                    // FileMode.Open throws if the file disappeared after the Exists check; that
                    // exception lands in the catch below and yields defaults.
                    FileStream fileStream = new FileStream(path, FileMode.Open);
                    try
                    {
                        // A malformed or incompatible XML file makes Deserialize throw, which also
                        // ends in the catch, so a bad file is replaced by defaults in memory but
                        // left untouched on disk.
                        model = (MainModel)xmlSerializer.Deserialize(fileStream);
                    }
                    finally
                    {
                        if (fileStream != null)
                        {
                            fileStream.Dispose();
                        }
                    }
                }
                // defaultTheme_List is XmlIgnore, so a deserialized model always arrives with the
                // empty list from the constructor and is filled here; on the missing-file path
                // Init already added nine entries, Count is 9, and this is skipped, avoiding
                // duplicates.
                if (model.defaultTheme_List.Count <= 0)
                {
                    model.InitDefaultThemeList(model.defaultTheme_List);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one raised while filling the theme list, discards the
                // partly loaded model and returns a fresh default one.
                model = new MainModel();
                model.Init();
                LogHelper.Error("LoadConfigDataError" + ex);
            }
            return model;
        }

        /// <summary>
        /// 保存设置文件（覆盖原文件）
        /// </summary>
        public void Save(string path)
        {
            // Serializes the runtime type, so the XML root matches whatever Load's
            // typeof(MainModel) serializer expects only while the instance is a MainModel.
            XmlSerializer xmlSerializer = new XmlSerializer(GetType());
            // FileMode.Create truncates an existing file before writing; exceptions are not caught
            // here and reach the caller, with the stream still closed by the finally block.
            FileStream fileStream = new FileStream(path, FileMode.Create);
            try
            {
                xmlSerializer.Serialize(fileStream, this);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }

        private int pageIndex;
        public int PageIndex
        {
            get { return pageIndex; }
            // Setters raise PropertyChanged on every assignment, even when the value is unchanged,
            // and XmlSerializer's property assignments during Load raise it too.
            set { pageIndex = value; RaisePropertyChanged(() => PageIndex); }
        }
        private string pageTitle;
        public string PageTitle { get { return pageTitle; } set { pageTitle = value; RaisePropertyChanged(() => PageTitle); } }
        /// <summary>
        /// 机型 用于设备主动上线
        /// </summary>
        private string sheBei;
        /// <summary>
        /// Init leaves this unset, so it is null on default settings.
        /// </summary>
        public string SheBei { get { return sheBei; } set { sheBei = value; RaisePropertyChanged(() => SheBei); } }
        /// <summary>
        /// 温度
        /// </summary>
        private int temperature;
        public int Temperature { get { return temperature; } set { temperature = value; RaisePropertyChanged(() => Temperature); } }
        /// <summary>
        /// 背拷亮度
        /// </summary>
        private int brightnessIndex;
        public int BrightnessIndex { get { return brightnessIndex; } set { brightnessIndex = value; RaisePropertyChanged(() => BrightnessIndex); } }
        /// <summary>
        /// 更新方式：0 手动更新，1 自动更新（SoftwareUpdateValue）
        /// </summary>
        private int updateIndex;
        public int UpdateIndex { get { return updateIndex; } set { updateIndex = value; RaisePropertyChanged(() => UpdateIndex); } }
        /// <summary>
        /// 关闭直接退出
        /// </summary>
        private bool isMinOrClose;
        public bool IsMinOrClose { get { return isMinOrClose; } set { isMinOrClose = value; RaisePropertyChanged(() => IsMinOrClose); } }
        /// <summary>
        /// 开机启动
        /// </summary>
        private bool isOpenStart;
        public bool IsOpenStart { get { return isOpenStart; } set { isOpenStart = value; RaisePropertyChanged(() => IsOpenStart); } }
        /// <summary>
        /// 语言
        /// </summary>
        private int languageIndex;

        public int LanguageIndex { get { return languageIndex; } set { languageIndex = value; RaisePropertyChanged(() => LanguageIndex); } }
        /// <summary>
        /// 播放方式
        /// </summary>
        private PlayTypeWay playType;
        public PlayTypeWay PlayType { get { return playType; } set { playType = value; RaisePropertyChanged(() => PlayType); } }
        /// <summary>
        /// 主题
        /// </summary>
        private int themeIndex;
        /// <summary>
        /// Not persisted: after Load it is 0 from the field default, while LastThemeIndex and
        /// LastThemeType below are saved and restored.
        /// </summary>
        [XmlIgnore]
        public int ThemeIndex { get { return themeIndex; } set { themeIndex = value; RaisePropertyChanged(() => ThemeIndex); } }
        /// <summary>
        /// 我的自定义主题
        /// </summary>
        private int customThemeIndex;
        /// <summary>
        /// Also not persisted, so it is -1 after every Load.
        /// </summary>
        [XmlIgnore]
        public int CustomThemeIndex
        {
            get { return customThemeIndex; }
            set { customThemeIndex = value; RaisePropertyChanged(() => CustomThemeIndex); }
        }
        /// <summary>
        /// 设备
        /// </summary>
        private int customDefaultThemeIndex;
        /// <summary>
        /// Not persisted and not set in the constructor or Init, so it starts at 0.
        /// </summary>
        [XmlIgnore]
        public int CustomDefaultThemeIndex
        {
            get { return customDefaultThemeIndex; }
            set { customDefaultThemeIndex = value; RaisePropertyChanged(() => CustomDefaultThemeIndex); }
        }
        /// <summary>
        /// 选择的上一个主题类型
        /// </summary>
        private int lastThemeIndex;
        public int LastThemeIndex { get { return lastThemeIndex; } set { lastThemeIndex = value; RaisePropertyChanged(() => LastThemeIndex); } }

        private ThemeType lastThemeType;
        public ThemeType LastThemeType { get { return lastThemeType; } set { lastThemeType = value; RaisePropertyChanged(() => LastThemeType); } }
        /// <summary>
        /// A public field rather than a property; as XmlIgnore it is rebuilt on each run by Load
        /// rather than read from the file.
        /// </summary>
        [XmlIgnore]
        public List<DefaultThemeModel> defaultTheme_List;
        /// <summary>
        /// Filled only by InitDefaultThemeList2; otherwise it stays the empty list created in the
        /// constructor.
        /// </summary>
        [XmlIgnore]
        public List<DefaultThemeModel> defaultTheme_List_Org;
        /// <summary>
        /// Adds the same nine themes as InitDefaultThemeList but in a different order, with Index
        /// following this order, so a device theme number maps to a different Index:
        /// ThemeIndexForDevice 30 is Index 3 here but Index 1 in InitDefaultThemeList.
        /// </summary>
        public void InitDefaultThemeList_org(List<DefaultThemeModel> list)
        {
            list.Add(new DefaultThemeModel() { ThemeName = "三合一000", Index = 0, ThemeIndexForDevice = 24, ImageFilePath = @"Resources/默认/err.jpg", ThumbImageFilePath = @"/Resources/默认/stat-5.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "三合一001", Index = 1, ThemeIndexForDevice = 25, ImageFilePath = @"Resources/默认/stat-8.jpg", ThumbImageFilePath = @"/Resources/默认/stat-8.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "温度模式000", Index = 2, ThemeIndexForDevice = 32, ImageFilePath = @"Resources/默认/some-0.jpg", ThumbImageFilePath = @"/Resources/默认/some-0.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "温度模式001", Index = 3, ThemeIndexForDevice = 30, ImageFilePath = @"Resources/默认/some-4.jpg", ThumbImageFilePath = @"/Resources/默认/some-4.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "温度模式002", Index = 4, ThemeIndexForDevice = 31, ImageFilePath = @"Resources/默认/some-5.jpg", ThumbImageFilePath = @"/Resources/默认/some-5.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "温度模式003", Index = 5, ThemeIndexForDevice = 29, ImageFilePath = @"Resources/默认/some-10.jpg", ThumbImageFilePath = @"/Resources/默认/some-10.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "输入模式000", Index = 6, ThemeIndexForDevice = 33, ImageFilePath = @"Resources/默认/some-0.jpg", ThumbImageFilePath = @"/Resources/默认/some-0.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "输入模式001", Index = 7, ThemeIndexForDevice = 34, ImageFilePath = @"Resources/默认/some-23.jpg", ThumbImageFilePath = @"/Resources/默认/some-23.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "自定义", Index = 8, ThemeIndexForDevice = 0, ImageFilePath = @"", ThumbImageFilePath = @"/Resources/默认/custom.png", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });


        }
        /// <summary>
        /// Appends nine entries whose Index equals their position when the list starts empty (for
        /// example the second entry, 温度模式001, is Index 1 and ThemeIndexForDevice 30); the last
        /// entry, 自定义, has ThemeIndexForDevice 0 and an empty ImageFilePath.
        /// </summary>
        public void InitDefaultThemeList(List<DefaultThemeModel> list)
        {
            list.Add(new DefaultThemeModel() { ThemeName = "三合一000", Index = 0, ThemeIndexForDevice = 24, ImageFilePath = @"Resources/默认/err.jpg", ThumbImageFilePath = @"/Resources/默认/stat-5.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "温度模式001", Index = 1, ThemeIndexForDevice = 30, ImageFilePath = @"Resources/默认/some-4.jpg", ThumbImageFilePath = @"/Resources/默认/some-4.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "温度模式002", Index = 2, ThemeIndexForDevice = 31, ImageFilePath = @"Resources/默认/some-5.jpg", ThumbImageFilePath = @"/Resources/默认/some-5.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "温度模式000", Index = 3, ThemeIndexForDevice = 32, ImageFilePath = @"Resources/默认/some-0.jpg", ThumbImageFilePath = @"/Resources/默认/some-0.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "三合一001", Index = 4, ThemeIndexForDevice = 25, ImageFilePath = @"Resources/默认/stat-8.jpg", ThumbImageFilePath = @"/Resources/默认/stat-8.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "温度模式003", Index = 5, ThemeIndexForDevice = 29, ImageFilePath = @"Resources/默认/some-10.jpg", ThumbImageFilePath = @"/Resources/默认/some-10.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "输入模式000", Index = 6, ThemeIndexForDevice = 33, ImageFilePath = @"Resources/默认/some-0.jpg", ThumbImageFilePath = @"/Resources/默认/some-0.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "输入模式001", Index = 7, ThemeIndexForDevice = 34, ImageFilePath = @"Resources/默认/some-23.jpg", ThumbImageFilePath = @"/Resources/默认/some-23.jpg", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });
            list.Add(new DefaultThemeModel() { ThemeName = "自定义", Index = 8, ThemeIndexForDevice = 0, ImageFilePath = @"", ThumbImageFilePath = @"/Resources/默认/custom.png", FontColors = "", BackgroundColors = "", Angle = 0, Type = DefaultThemeDisplayType.ThemeImage });


        }
        /// <summary>
        /// Fills defaultTheme_List_Org with the InitDefaultThemeList ordering, not the one from
        /// InitDefaultThemeList_org, and appends, so a second call duplicates its entries.
        /// </summary>
        public void InitDefaultThemeList2()
        {
            InitDefaultThemeList(defaultTheme_List_Org);
        }

        //声明一个存储视频文件的list
        public List<string> VideoList;

        /// <summary>
        /// Unlike the other properties, this and customDefaultThemeItems raise no change
        /// notification when replaced.
        /// </summary>
        private List<ThemeComboxItem> customThemeItems;
        /// <summary>
        /// 我的自定义主题集合
        /// </summary>
		[XmlIgnore]
        public List<ThemeComboxItem> CustomThemeItems
        {
            get
            {
                return customThemeItems;
            }
            set
            {
                customThemeItems = value;
            }
        }

        private List<DefaultThemeModel> customDefaultThemeItems;
        /// <summary>
        /// 我的 - 设备 - 我的自定义主题集合
        /// </summary>
		[XmlIgnore]
        public List<DefaultThemeModel> CustomDefaultThemeItems
        {
            get
            {
                return customDefaultThemeItems;
            }
            set
            {
                customDefaultThemeItems = value;
            }
        }
    }
}
