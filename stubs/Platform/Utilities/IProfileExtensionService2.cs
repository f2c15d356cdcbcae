// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IProfileExtensionService2 : IProfileExtensionService
    {
        IEnumerable<PELTELOR.ElreVia.Core.MissingTypeInformation2> GetMissingTypeInformation(IEnumerable<Guid> unserializableTypes);
    }
}
