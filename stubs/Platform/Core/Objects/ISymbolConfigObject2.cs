// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISymbolConfigObject2 : ISymbolConfigObject
    {
    }
}
