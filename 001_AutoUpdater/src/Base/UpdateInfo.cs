/*
 * Holds the details of one update as settable properties: an application name, four Version
 * values, a Guid, a file name and a description. Every property stores and returns its value
 * unchanged except Desc, whose setter rewrites line breaks before storing.
 */
using System;

namespace AutoUpdater.Base
{
    public class UpdateInfo
    {
        /// <summary>
        /// Backs Desc; once set, it holds only the line-normalized text built by the Desc setter.
        /// </summary>
        private string description;
        private string appName;
        private Version appVersion;
        private Version fanVersion;
        private Version otaVersion;
        private Version requiredMinVersion;
        private Guid id;

        public string AppName
        {
            get
            {
                return appName;
            }
            set
            {
                appName = value;
            }
        }

        public Version AppVersion
        {
            get
            {
                return appVersion;
            }
            set
            {
                appVersion = value;
            }
        }

        public Version FanVersion
        {
            get
            {
                return fanVersion;
            }
            set
            {
                fanVersion = value;
            }
        }

        public Version OtaVersion
        {
            get
            {
                return otaVersion;
            }
            set
            {
                otaVersion = value;
            }
        }

        /// <summary>
        /// Stored as given; nothing in this class compares it with AppVersion or the other
        /// versions.
        /// </summary>
        public Version RequiredMinVersion
        {
            get
            {
                return requiredMinVersion;
            }
            set
            {
                requiredMinVersion = value;
            }
        }

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// File name of the updater program in the startup folder.
        /// </summary>
        public string FileName { get; set; }

        public String Desc
        {
            get
            {
                return description;
            }
            set
            {
                // Splitting on both '\r' and '\n' and dropping empty pieces removes blank lines
                // and mixed endings, so "a\r\n\r\nb\n" is stored as "a", Environment.NewLine, "b";
                // an empty string stays empty.
                description = string.Join(Environment.NewLine,
                    value.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }
}
