// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject9 : PELTELOR.ElreVia.Core.Objects.ISymbolConfigObject8
    {
        bool EnableDirectIoAccessSetting { get; }

        object CheckEffectiveDirectIoAccess();

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ISymbolConfigSignature> GetAvailableTopLevelSignatures(bool bForceCompile, ref PELTELOR.ElreVia.Core.Objects.ICompileContext17 comCon);

        PELTELOR.ElreVia.Core.VariableUsingOrMappingState CalculateVariableUsageAndMappingState(PELTELOR.ElreVia.Core.LanguageModel.IVariable4 compilerVariable, object compilerSignature, object lastSeenCompileContext);
    }
}
