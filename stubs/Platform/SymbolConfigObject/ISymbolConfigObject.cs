// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject
    {
        ISelectedTypes SelectedTypes { get; }

        IList<ISymbolConfigSignature> SelectedSignatures { get; }

        IEnumerable<ISymbolConfigSignature> GetAvailableTopLevelSignatures(bool bForceCompile);
    }
}
