// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCAttributeCategory
    {
        Guid Id { get; }

        Guid ParentCategory { get; }

        string Identifier { get; }

        string Description { get; }

        Guid Factory { get; }
    }
}
