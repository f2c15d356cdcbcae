// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IParentNode
    {
        Guid ObjectGuid { get; }
    }
}
