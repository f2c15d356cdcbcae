// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Logging
{
    public interface IObjectInformation
    {
        Guid ObjectGuid { get; }
    }
}
