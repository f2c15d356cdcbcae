// Stand-in for the platform's target settings: one value of a device's target settings.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class TargetSetting : ITargetSetting
    {
        public TargetSetting(string value)
        {
            DefaultValue = value;
        }

        public object DefaultValue { get; private set; }

        public SettingType Type
        {
            get { return SettingType.String; }
        }

        public string TypeName
        {
            get { return "string"; }
        }

        /// <summary>The value as a boolean; it is the device's own, whatever settings are given.</summary>
        public bool GetBoolValue(ITargetSettings targetSettings)
        {
            bool bValue;
            return bool.TryParse((string)DefaultValue, out bValue) && bValue;
        }

        public TargetSetting(string value, string stName)
            : this(value)
        {
            Name = stName;
        }

        public string Name { get; private set; }

        /// <summary>As the device's description gives it: forced or disabled settings keep the device's value.</summary>
        public PELTELOR.ElreVia.TargetSettings.TargetSettingAccess Access { get; set; }
    }
}
