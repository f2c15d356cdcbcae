// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface IMultipleInstancesProvider<T>
    {
        IEnumerable<T> Create();

        T CreateFirst();
    }
}
