// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject
    {
        IList<ISymbolConfigSignature> SelectedTypes { get; }

        IList<ISymbolConfigSignature> SelectedSignatures { get; }

        IEnumerable<ISymbolConfigSignature> GetAvailableTopLevelSignatures(bool bForceCompile);

        /// <summary>A signature to store: the name, guid and library of the template with the given variables.</summary>
        ISymbolConfigSignature CreateSignature(ISymbolConfigSignature template, IList<ISymbolConfigVariable> variables);
    }
}
