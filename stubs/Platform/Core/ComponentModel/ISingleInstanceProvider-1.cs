// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface ISingleInstanceProvider<T>
    {
        Guid TypeGuid { get; }

        T Create();
    }
}
