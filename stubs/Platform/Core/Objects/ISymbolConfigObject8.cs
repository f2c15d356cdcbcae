// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISymbolConfigObject8 : ISymbolConfigObject7
    {
        Guid ClientSideLayoutCalculator { get; set; }

        IEnumerable<IClientSideLayoutCalculatorDescription> KnownClientSideLayoutCalculators { get; }
    }
}
