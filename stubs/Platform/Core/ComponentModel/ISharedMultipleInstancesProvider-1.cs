// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface ISharedMultipleInstancesProvider<T>
    {
        IEnumerable<T> Value { get; }
    }
}
