using System.Configuration;

namespace ConnectionNetworkingTrafficGenerator.Properties
{
    /// <summary>
    /// User-scoped program settings, kept in the user's config file between runs.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        #region Fields

        private static readonly Settings _defaultInstance = (Settings)Synchronized(new Settings());

        #endregion

        /// <summary>
        /// The single, thread-safe settings instance.
        /// </summary>
        public static Settings Default
        {
            get { return _defaultInstance; }
        }

        /// <summary>
        /// Mono's settings provider writes a setting that still holds its default as an empty
        /// value, which reads back as "" on the next start. Every setting is therefore assigned its
        /// current value first, so all of them are written out.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsProperty property in Properties)
            {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }

        #region Window Geometry

        /// <summary>
        /// Left edge of the main window; 0 leaves the designer's position.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int PosX
        {
            get { return (int)this["PosX"]; }
            set { this["PosX"] = value; }
        }

        /// <summary>
        /// Top edge of the main window; 0 leaves the designer's position.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int PosY
        {
            get { return (int)this["PosY"]; }
            set { this["PosY"] = value; }
        }

        /// <summary>
        /// Width of the main window; 0 leaves the designer's size.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SizeW
        {
            get { return (int)this["SizeW"]; }
            set { this["SizeW"] = value; }
        }

        /// <summary>
        /// Height of the main window; 0 leaves the designer's size.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SizeH
        {
            get { return (int)this["SizeH"]; }
            set { this["SizeH"] = value; }
        }

        #endregion

        #region Program Options

        /// <summary>
        /// Performance snapshot period in milliseconds; 0 means never.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int PerformanceSnapshotTimer
        {
            get { return (int)this["PerformanceSnapshotTimer"]; }
            set { this["PerformanceSnapshotTimer"] = value; }
        }

        /// <summary>
        /// Page beside the program that announces the current version, used by the update check.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Help/Version.htm")]
        public string AppHomePage
        {
            get { return (string)this["AppHomePage"]; }
            set { this["AppHomePage"] = value; }
        }

        /// <summary>
        /// Order of the load details groups, as lowercase group keys joined by ';'.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("users;lists;contacts;vpimcontacts;partitions;searchspaces;messages")]
        public string LoadDetailsDisplayOrder
        {
            get { return (string)this["LoadDetailsDisplayOrder"]; }
            set { this["LoadDetailsDisplayOrder"] = value; }
        }

        /// <summary>
        /// Column sets shown in the server grid, as lowercase group keys joined by ';'.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("users;lists;contacts;vpimcontacts;partitions;searchspaces;messages")]
        public string ColumnSetsToDisplay
        {
            get { return (string)this["ColumnSetsToDisplay"]; }
            set { this["ColumnSetsToDisplay"] = value; }
        }

        #endregion
    }
}
