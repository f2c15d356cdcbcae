// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IAssociatedDefaultSetting
    {
        bool IsGlobalSetting { get; }

        string Documentation { get; }

        string HumanReadableName { get; }

        string ConfigString { get; }

        GatewayConfigNodeEditorType ConfigNodeEditor { get; }
    }
}
