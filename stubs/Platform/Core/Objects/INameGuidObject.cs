// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INameGuidObject
    {
        string Name { get; set; }

        Guid Guid { get; set; }
    }
}
