// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IXValues : IEnumerable<object>
    {
        TimeSpan First();

        TimeSpan Last();
    }
}
