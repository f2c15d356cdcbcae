// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject9 : ISymbolConfigObject8
    {
        bool EnableDirectIoAccessSetting { get; set; }

        DirectIoAccessObstacles CheckEffectiveDirectIoAccess();

        IEnumerable<ISymbolConfigSignature> GetAvailableTopLevelSignatures(bool bForceCompile, ref ICompileContext17 comCon);

        VariableUsingOrMappingState CalculateVariableUsageAndMappingState(IVariable4 compilerVariable, object compilerSignature, ICompileContext17 lastSeenCompileContext);
    }
}
