using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace SensorExpertGUI.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.11.0.0")]
    public sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Themes/Brushes/NewDarkTheme.xaml")]
        public string ApplicationThemeFile
        {
            get { return (string)this["ApplicationThemeFile"]; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("tools.json")]
        public string ApplicationToolsFile
        {
            get { return (string)this["ApplicationToolsFile"]; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("SensorPal")]
        public string ApplicationName
        {
            get { return (string)this["ApplicationName"]; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool ShowFirmwareLoad
        {
            get { return (bool)this["ShowFirmwareLoad"]; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Measurement Dashboard")]
        public string ApplicationMenuText
        {
            get { return (string)this["ApplicationMenuText"]; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Nothing")]
        public string ApplicationMenuImage
        {
            get { return (string)this["ApplicationMenuImage"]; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool AutomaticallyCheckForUpdates
        {
            get { return (bool)this["AutomaticallyCheckForUpdates"]; }
            set { this["AutomaticallyCheckForUpdates"] = value; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("SoftwareUpdater")]
        public string SoftwareUpdaterRelativePath
        {
            get { return (string)this["SoftwareUpdaterRelativePath"]; }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("SensorPal.Launcher.exe")]
        public string SoftwareUpdaterFileName
        {
            get { return (string)this["SoftwareUpdaterFileName"]; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool NeverShowGettingStarted
        {
            get { return (bool)this["NeverShowGettingStarted"]; }
            set { this["NeverShowGettingStarted"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool AutoCheckFirmwareUpdate
        {
            get { return (bool)this["AutoCheckFirmwareUpdate"]; }
            set { this["AutoCheckFirmwareUpdate"] = value; }
        }
    }
}
