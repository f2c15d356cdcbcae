// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCAttributeDescription
    {
        Guid Id { get; }

        Guid ParentCategory { get; }

        string Identifier { get; }

        string Description { get; }

        bool Hidden { get; }

        bool ReadOnly { get; }
    }
}
