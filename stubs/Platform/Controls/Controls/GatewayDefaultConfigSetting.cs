// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GatewayDefaultConfigSetting
    {
        public string ConfigString { get; set; }

        public IList<string> DefaultValues { get; set; }

        public GatewayConfigNodeEditorType ConfigNodeEditor { get; set; }

        public bool IsGlobalSetting { get; set; }

        public string Documentation { get; set; }

        public string HumanReadableName { get; set; }

        public int ExplicitMaximum { get; set; }

        public int ExplicitMinimum { get; set; }

        public bool IsAdvancedSetting { get; set; }

        public GatewayConfigInterfaceType AssociatedInterface { get; set; }

        public int ExplicitDefault { get; set; }
    }
}
