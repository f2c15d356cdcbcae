// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject5 : ISymbolConfigObject4
    {
        bool ExportCommentsInXML { get; set; }
    }
}
