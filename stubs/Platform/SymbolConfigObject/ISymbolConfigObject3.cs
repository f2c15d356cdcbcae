// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject3 : ISymbolConfigObject2
    {
        bool SymbolConfigWithinApplication { get; }
    }
}
