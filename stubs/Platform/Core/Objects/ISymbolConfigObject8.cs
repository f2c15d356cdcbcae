// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISymbolConfigObject8 : ISymbolConfigObject7
    {
        Guid ClientSideLayoutCalculator { get; }

        IEnumerable KnownClientSideLayoutCalculators { get; }
    }
}
