using System;
using System.Configuration;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;


namespace PELTELOR.ElreVia.Composer.Properties
{
    [CompilerGenerated]
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("-1, -1")]
        public Point ConfigWindowPosition
        {
            get
            {
                return ((Point)(this["ConfigWindowPosition"]));
            }
            set
            {
                this["ConfigWindowPosition"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("600, 455")]
        public Size ConfigWindowSize
        {
            get
            {
                return ((Size)(this["ConfigWindowSize"]));
            }
            set
            {
                this["ConfigWindowSize"] = value;
            }
        }

        [DebuggerNonUserCode]
        [DefaultSettingValue("250")]
        [UserScopedSetting]
        public Int32 ConfigSplitSize1
        {
            get
            {
                return ((Int32)(this["ConfigSplitSize1"]));
            }
            set
            {
                this["ConfigSplitSize1"] = value;
            }
        }

        [DefaultSettingValue("150")]
        [DebuggerNonUserCode]
        [UserScopedSetting]
        public Int32 ConfigSplitSize2
        {
            get
            {
                return ((Int32)(this["ConfigSplitSize2"]));
            }
            set
            {
                this["ConfigSplitSize2"] = value;
            }
        }
    }
}
