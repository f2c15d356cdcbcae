// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public interface IAnyTypeInformation
    {
        TypeInformation GetTypeInformation(Guid typeGuid);

        Type GetType(Guid typeGuid);
    }
}
