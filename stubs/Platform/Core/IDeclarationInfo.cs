// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeclarationInfo
    {
        Guid ObjectGuid { get; }

        IDerivedType DerivedType { get; }

        string Name { get; }

        object VarFlag { get; }
    }
}
