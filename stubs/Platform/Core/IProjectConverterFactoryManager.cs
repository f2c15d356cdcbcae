// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectConverterFactoryManager
    {
        IProjectConverterFactory[] Factories { get; }

        IProjectConverterFactory GetFactory(Guid factoryGuid);
    }
}
