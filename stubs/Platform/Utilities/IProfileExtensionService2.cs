// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IProfileExtensionService2 : IProfileExtensionService
    {
        IMissingTypeInformation GetMissingTypeInformation(IEnumerable<Guid> unserializableTypes);
    }
}
