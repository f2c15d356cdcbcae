// Stand-in for the platform's registered target setting: a path with its default value and the
// range of runtime versions it applies to. Its value for a device is read from the device's target
// settings, or is the default where the device names none; a forced value wins over both.
using System;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class RegisteredTargetSetting : IRegisteredTargetSetting
    {
        public RegisteredTargetSetting(string path, object defaultValue, object recommendedValue, string description, string component, Version minVersion, Version maxVersion, bool bDynamicSection)
        {
            Path = path;
            DefaultValue = defaultValue;
            RecommendedValue = recommendedValue;
            Description = description;
            Component = component;
            MinVersion = minVersion;
            MaxVersion = maxVersion;
            IsDynamicSection = bDynamicSection;
        }

        public string Path { get; private set; }

        /// <summary>The setting's own name: the last part of its path (parts separated by backslashes).</summary>
        public string Name
        {
            get { return Path == null ? null : Path.Substring(Path.LastIndexOf('\\') + 1); }
        }

        public object DefaultValue { get; set; }

        public object RecommendedValue { get; private set; }

        public string Description { get; private set; }

        public string Component { get; private set; }

        public Version MinVersion { get; private set; }

        public Version MaxVersion { get; private set; }

        public bool IsDynamicSection { get; private set; }

        public object ForcedValue { get; set; }

        /// <summary>A text default makes a string setting; the type name is that of the default value.</summary>
        public SettingType Type
        {
            get { return DefaultValue is string ? SettingType.String : SettingType.Identifier; }
        }

        public string TypeName
        {
            get { return DefaultValue == null ? null : DefaultValue.GetType().Name; }
        }

        public bool Forced { get; set; }

        public PELTELOR.ElreVia.TargetSettings.TargetSettingAccess Access
        {
            get { return Forced ? PELTELOR.ElreVia.TargetSettings.TargetSettingAccess.Forced : PELTELOR.ElreVia.TargetSettings.TargetSettingAccess.Default; }
        }

        public RegisteredTargetSetting Duplicate()
        {
            return (RegisteredTargetSetting)MemberwiseClone();
        }

        public bool GetBoolValue(ITargetSettings targetSettings)
        {
            bool bDefault = DefaultValue == null ? false : Convert.ToBoolean(DefaultValue);
            if (Forced)
                return Convert.ToBoolean(ForcedValue);
            return targetSettings == null ? bDefault : targetSettings.GetBoolValue(Path, bDefault);
        }

        public int GetIntValue(ITargetSettings targetSettings)
        {
            int nDefault = DefaultValue == null ? 0 : Convert.ToInt32(DefaultValue);
            if (Forced)
                return Convert.ToInt32(ForcedValue);
            return targetSettings == null ? nDefault : targetSettings.GetIntValue(Path, nDefault);
        }

        public string GetStringValue(ITargetSettings targetSettings)
        {
            string stDefault = DefaultValue == null ? string.Empty : Convert.ToString(DefaultValue);
            if (Forced)
                return Convert.ToString(ForcedValue);
            return targetSettings == null ? stDefault : targetSettings.GetStringValue(Path, stDefault);
        }

        /// <summary>A CDATA setting's text is its string value.</summary>
        public string GetCDATAValue(ITargetSettings targetSettings)
        {
            return GetStringValue(targetSettings);
        }
    }
}
