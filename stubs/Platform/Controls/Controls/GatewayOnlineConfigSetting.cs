// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GatewayOnlineConfigSetting
    {
        public string Value { get; set; }

        public object ConfigString { get; set; }

        public IAssociatedDefaultSetting AssociatedDefaultSetting { get; set; }
    }
}
