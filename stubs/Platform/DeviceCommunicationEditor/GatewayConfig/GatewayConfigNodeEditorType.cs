// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public enum GatewayConfigNodeEditorType
    {
        EditorNumericalUpDown,
        EditorNone,
        EditorEnum,
        EditorPlainText,
        EditorIpAddress,
        EditorCheckbox
    }
}
