// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject
    {
        PELTELOR.ElreVia.SymbolConfigObject.ISelectedTypes SelectedTypes { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.Utilities.ISymbolConfigSignature> SelectedSignatures { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ISymbolConfigSignature> GetAvailableTopLevelSignatures(bool bForceCompile);
    }
}
