// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IClientSideLayoutCalculatorDescription
    {
        Guid TypeGuid { get; }

        string Name { get; }

        string Description { get; }

        Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject);
    }
}
