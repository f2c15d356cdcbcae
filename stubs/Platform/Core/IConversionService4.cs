// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IConversionService4 : IConversionService3
    {
        string[] DeterminePublishedFunctions(string[] stInterfaceAssemblies, Guid gdAppl);
    }
}
