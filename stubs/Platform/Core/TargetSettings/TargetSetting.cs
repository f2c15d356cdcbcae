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
    }
}
