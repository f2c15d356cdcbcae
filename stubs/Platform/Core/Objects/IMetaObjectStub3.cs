// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObjectStub3 : IMetaObjectStub2
    {
        int ModificationCounter { get; }
    }
}
