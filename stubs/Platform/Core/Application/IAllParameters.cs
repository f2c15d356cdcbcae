// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Application
{
    public interface IAllParameters
    {
        IEnumerable<long> Select(Action<object> arg0);
    }
}
