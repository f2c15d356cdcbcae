// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface ISymbolConfigVariable2 : ISymbolConfigVariable
    {
        string TypeLibraryId { get; }

        string FullQualifiedBaseType { get; }

        string Comment { get; }

        SymbolAccess AttributeAccess { get; }

        bool ExportedViaAttribute { get; }
    }
}
