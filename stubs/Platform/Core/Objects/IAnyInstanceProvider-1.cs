// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IAnyInstanceProvider<T>
    {
        T TryCreate(Guid typeGuid);

        T Create(Guid typeGuid);
    }
}
