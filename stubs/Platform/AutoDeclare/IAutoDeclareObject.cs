// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareObject
    {
        Guid ObjectGuid { get; }
    }
}
