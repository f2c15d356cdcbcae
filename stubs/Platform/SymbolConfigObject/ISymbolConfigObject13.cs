// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject13 : PELTELOR.ElreVia.SymbolConfigObject.ISymbolConfigObject12
    {
        bool GenerateAsSeparateApplication { get; }

        void GetOpcUaTargetSettings(out PELTELOR.ElreVia.Utilities.SymbolConfigOpcUaTargetSetting supportedTransports, out PELTELOR.ElreVia.Utilities.SymbolConfigOpcUaTargetSetting supportedFeatureFlags);

        void GetOpcUaTargetSettings(out PELTELOR.ElreVia.Utilities.SymbolConfigOpcUaTargetSetting symbolConfigOpcUaTargetSetting, out PELTELOR.ElreVia.Utilities.SymbolConfigOpcUaTargetSetting symbolConfigOpcUaCallTargetSetting, object arg2);
    }
}
