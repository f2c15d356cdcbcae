// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject13 : ISymbolConfigObject12
    {
        bool GenerateAsSeparateApplication { get; }

        void GetOpcUaTargetSettings(out SymbolConfigOpcUaTargetSetting supportedTransports, out SymbolConfigOpcUaTargetSetting supportedFeatureFlags);

        void GetOpcUaTargetSettings(out SymbolConfigOpcUaTargetSetting symbolConfigOpcUaTargetSetting, out SymbolConfigOpcUaTargetSetting symbolConfigOpcUaCallTargetSetting, System.Action<string> warn);
    }
}
