// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IAssociatedDefaultSetting
    {
        bool IsGlobalSetting { get; }

        string Documentation { get; }

        string HumanReadableName { get; }

        string ConfigString { get; }

        PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.GatewayConfigNodeEditorType ConfigNodeEditor { get; }
    }
}
